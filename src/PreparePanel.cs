using UnityEngine;

/// <summary>
/// The battle preparation screen.
/// </summary>
public class PreparePanel : MonoBehaviour
{
    public static PreparePanel instance;

    void Awake()
    {
        instance = this;
    }

    // SKELETON
    public void Enter(DungeonType type, int ap)
    {
    }

    public void Hide()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// The kind of dungeon being entered; it picks the enter, win, lose and revive paths.
    /// </summary>
    public enum DungeonType
    {
        QUEST,
        EVENT,
        EVENT_SP,
        DAMAGE_CONTEST,
        UNIT_QUEST
    }
}
