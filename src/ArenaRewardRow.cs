using UnityEngine;
using GlobalEnum;

/// <summary>
/// One row of a reward list (prefab Main/Arena/ArenaRewardRow): a damage-contest reward, or a
/// special event's milestone reward with the points it needs.
/// </summary>
public class ArenaRewardRow : MonoBehaviour
{
    public UISprite RewardImage;
    public UILabel RewardLabel;
    public UILabel PointLabel;
    /// <summary>Marks a reward reached (or received).</summary>
    public GameObject IconClear;
    /// <summary>Marks a reward unlocked since the list was last seen.</summary>
    public GameObject IconNew;
    /// <summary>Covers a reward not unlocked yet.</summary>
    public GameObject Lock;

    /// <summary>
    /// A contest reward shows only once unlocked or seen before; new when unlocked and not seen.
    /// </summary>
    public void SetDamageContest(DamageContestReward reward, bool unlocked, bool completed, bool seen)
    {
        Render(reward.RewardData, reward.Point);
        Utils.SetActive(gameObject, unlocked || seen);
        Utils.SetActive(IconClear, completed);
        Utils.SetActive(IconNew, unlocked && !seen);
        Utils.SetActive(Lock, !unlocked);
    }

    /// <summary>
    /// A milestone reward, the points that unlock it and the player's score so far.
    /// </summary>
    public void SetInfo(Reward reward, int point, int score)
    {
        Render(reward, point);
        Utils.SetActive(IconClear, score >= point);
        Utils.Hide(IconNew, Lock);
    }

    void Render(Reward reward, int point)
    {
        PointLabel.text = point.ToString("n0");
        RewardImage.spriteName = "reward_" + reward.Type.ToString().ToLower();
        string count = reward.Count.ToString("n0");
        switch (reward.Type)
        {
            case RewardType.UNIT:
                RewardLabel.text = GameManager.instance.UnitData.get(reward.ID.Value).Name;
                break;
            case RewardType.INVENTORY:
                RewardLabel.text = GameManager.instance.ItemData.get(reward.ID.Value).Name + " x" + reward.Count;
                break;
            case RewardType.MONEY:
                RewardLabel.text = count + " Zeny";
                break;
            case RewardType.STARDUST:
                RewardLabel.text = count + " Stardust";
                break;
            case RewardType.POINT:
                RewardLabel.text = count + " Gem" + (reward.Count > 1 ? "s" : "");
                break;
            case RewardType.PEARL:
                RewardLabel.text = count + " Pearl";
                break;
            case RewardType.HONOR_POINT:
                RewardLabel.text = count + " Honor Points";
                break;
        }
    }
}
