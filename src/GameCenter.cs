using GooglePlayGames;

/// <summary>
/// The game services sign-in (Google Play Games), asked for from the home screen when the player
/// is not signed in.
/// </summary>
public class GameCenter
{
    public static readonly GameCenter instance = new GameCenter();

    /// <summary>
    /// The platform's sign-in; the small loader stays up until it answers.
    /// </summary>
    public void Login()
    {
        LoadingPanel.instance.ShowSmall(false);
        PlayGamesPlatform.Instance.Authenticate(delegate(bool success)
        {
            LoadingPanel.instance.Hide();
        });
    }
}
