/// <summary>
/// The names of a unit's battle sprite sheets, one an animation.
/// </summary>
public class SpriteSheet
{
    public string Idle;
    public string Atk;
    public string Charge;
    public string Dash;
    public string Hit;
    public string Lose;
    public string Win;
}
