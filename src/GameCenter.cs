/// <summary>
/// The iOS Game Center sign-in.
/// </summary>
public class GameCenter
{
    public static readonly GameCenter instance = new GameCenter();

    // SKELETON
    public void Login()
    {
    }
}
