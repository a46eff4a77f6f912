using UnityEngine;

/// <summary>
/// One row of a reward list (prefab Main/Arena/ArenaRewardRow): a damage-contest reward, or a
/// special event's milestone reward with the points it needs.
/// </summary>
public class ArenaRewardRow : MonoBehaviour
{
    // SKELETON
    public void SetDamageContest(DamageContestReward reward, bool unlocked, bool completed, bool seen)
    {
    }

    /// <summary>
    /// A milestone reward, the points that unlock it and the player's score so far.
    /// </summary>
    // SKELETON
    public void SetInfo(Reward reward, int point, int score)
    {
    }
}
