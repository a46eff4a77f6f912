using UnityEngine;

/// <summary>
/// The arena page: the arena orbs with the time until they are all back, and the exchange list of
/// the rewards that arena gems buy.
/// </summary>
public class ArenaPanel : MonoBehaviour
{
    public static ArenaPanel instance;

    public ExchangeContainer exchangeContainer;
    public UILabel OrbLabel;
    public UILabel OrbTimeLabel;

    void Awake()
    {
        instance = this;
    }

    public void Show()
    {
        Navigation.instance.setLabel(Localization.Get("arena"));
        exchangeContainer.ReRender();
        InvokeRepeating("PaintOrb", 0f, 1f);
    }

    // Counts down each second.
    void PaintOrb()
    {
        ArenaOrb orb = GameManager.instance.UserObj.ArenaOrb;
        OrbLabel.text = orb.Current + "/" + orb.Max;
        OrbTimeLabel.text = Utils.timeToLongString(orb.FullTime, true, true);
    }

    /// <summary>
    /// The fight button: a fight costs an arena orb. With none left a message says so and nothing
    /// is sent; otherwise arena/enter_tournament/ (the server spends the orb, its reply's user
    /// holds those left), then the battle in "arena" mode, which ends on the arena result.
    /// </summary>
    public void Fight()
    {
        if (GameManager.instance.UserObj.ArenaOrb.Current <= 0)
        {
            MessageBoxPanel.instance.Show(Localization.Get("error_not_enough_arena_orb"));
            return;
        }
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        LoadingPanel.instance.ShowSmall(false);
        RequestHelper.sendRequest(ConfigUrl.ArenaEnter, data =>
        {
            GameManager.instance.BattleMode = "arena";
            GameManager.instance.LoadBattle();
        });
    }

    public void Hide()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// The exchange list of the arena page, with the player's arena gems.
    /// </summary>
    public class ExchangeContainer : MonoBehaviour
    {
        public UIGrid Grid;
        public UILabel GemLabel;

        /// <summary>
        /// Draws the whole list again from the player's gems and buy counts (after a purchase
        /// changed them); offers past their end are left out.
        /// </summary>
        public void ReRender()
        {
            GemLabel.text = Utils.NumberFormat(GameManager.instance.UserObj.Arena.Gem);
            Utils.ClearGrid(Grid);
            GameObject prototype = Resources.Load<GameObject>("ArenaExchangeRow");
            foreach (ArenaShopData data in GameManager.instance.GameData.Arena.Shop)
            {
                if (data.EndTimestamp > 0 && data.EndTimestamp <= Utils.Timestamp())
                    continue;
                GameObject row = Instantiate(prototype);
                Grid.AddChild(row.transform);
                row.transform.localScale = Vector3.one;
                row.GetComponent<ArenaExchangeRow>().SetInfo(data);
            }
            Grid.Reposition();
        }
    }
}
