using UnityEngine;
using SimpleJSON;

/// <summary>
/// The battle's turns: starting and resetting the battle, the data from the server, the commence
/// of a turn, and the screen's containers and menu button.
/// </summary>
public partial class BattleManager
{
    public enum TurnState
    {
        turnstate_wait,
        READY
    }

    /// <summary>
    /// Colour values of the label themes are 0 to 255; dividing by this gives Unity's 0 to 1.
    /// </summary>
    public const float ColorFraction = 255f;

    /// <summary>
    /// Starts the battle over: asks the IOProxy for the battle data.
    /// </summary>
    // SKELETON
    public void Reset()
    {
    }

    /// <summary>
    /// Sets the battle up from the server's data; the flag is false when a test resets the battle.
    /// </summary>
    // SKELETON
    public void BattleInitUpdate(JSONNode data, bool flag)
    {
    }

    /// <summary>
    /// Plays the turn the player has set up; it moves CurrentTurnState off turnstate_wait.
    /// </summary>
    // SKELETON
    public void OnCommence()
    {
    }

    public void ShowItemContainer()
    {
        itemContainer.Show();
    }

    /// <summary>
    /// Hides the named containers of the battle screen (at the end of an arena fight).
    /// </summary>
    // SKELETON
    public void HideChildsByName(string[] names)
    {
    }

    public void ShowMenuButton()
    {
        Utils.Show(MenuButton.gameObject);
    }

    public void HideMenuButton()
    {
        Utils.Hide(MenuButton.gameObject);
    }

    /// <summary>
    /// The Resources path of a battle particle, by its name.
    /// </summary>
    public string getParticlePath(string name)
    {
        return "Battle/Particles/" + name;
    }
}
