/*
 * Runs the damage contest screens: a home view plus reward, detail and ranking sub-pages, with
 * HideAll leaving one container visible at a time. RenderHome must run before the reward page
 * opens, because it stores the contest JSON in Data, and RenderReward reads unlock, completion,
 * version and seen state from it. Opening the ranking page sends one request and caches the reply
 * in rankingData. The friend and world tabs then re-render from that cache without a new request.
 * Row prefabs load asynchronously in coroutines and are placed into grids that are cleared first.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System.Collections;

public class DamageContestController : MonoBehaviour
{
    #region attribute
    public GameObject rewardContainer;
    public GameObject detailContainer;
    public GameObject homeContainer;
    public GameObject parentScrollView;
    public GameObject rankingContainer;
    public UIScrollView rankingScrollView;
    public UIGrid rewardGrid;
    /// <summary>
    /// Set by RenderHome. RenderReward reads its "user_data", "version" and "reward" entries.
    /// </summary>
    public JSONNode Data;
	private JSONNode rankingData;
	public UIButton rankingFriendButton;
	public UIButton rankingWorldButton;
	public UILabel rankingFriendButtonLabel;
	public UILabel rankingWorldButtonLabel;
	public UIGrid rankingGrid;
    /// <summary>
    /// Reward keys the player had seen before this render. Each row gets a flag for whether its key
    /// is in this list.
    /// </summary>
    public List<string> SeenReward;
	/// <summary>
	/// The last chosen ranking tab. It starts as Friend, the enum's first member, so the first
	/// opening of the ranking page shows friends.
	/// </summary>
	private PlayerType currentPlayerType;
    #endregion
    #region method
    public void RenderHome(JSONNode data)
    {
        VortexPanel.instance.currentState = VortexPanel.VortexState.DamageContestHome;
        HideAll(homeContainer);
        Data = data;
    }
    public void ButtonRewardClick()
    {
        HideAll(rewardContainer, true);
        PageController.instance.AnimateSubPageForword(homeContainer, rewardContainer);
        StartCoroutine(RenderReward());
    }
    /// <summary>
    /// The exception is shown after the bulk hide, so it ends up visible even though it is also one
    /// of the four containers being hidden.
    /// </summary>
    private void HideAll(GameObject exception, bool hideParent = false)
    {
		parentScrollView.SetActive(!hideParent);
		Utils.Hide(homeContainer, detailContainer, rewardContainer, rankingContainer);
        Utils.Show(exception);
    }

    private IEnumerator RenderReward()
    {
        VortexPanel.instance.currentState = VortexPanel.VortexState.DamageContestReward;
        ResourceRequest requestRow = Resources.LoadAsync<GameObject>("Main/Arena/ArenaRewardRow");
        yield return requestRow;

        ResourceRequest requestEmptyQuestBar = Resources.LoadAsync<GameObject>("Quest/EmptyQuestBar");
        yield return requestEmptyQuestBar;

        // Each comma-separated string becomes a list of keys. An empty string gives a single empty
        // entry, which matches no reward key.
        List<string> Unlocked = new List<string>(Data["user_data"]["reward"]["unlock"].AsString.Split(',')); // json object to string array
        List<string> Completed = new List<string>(Data["user_data"]["reward"]["complete"].AsString.Split(',')); // json object to string array

        // The stored seen list is used only if it was saved under the same contest version.
        // Otherwise the "init" list is used, and the new version is recorded.
        if (PlayerPrefs.GetInt("DamageContestSeenVersion", 0) == Data["version"].AsInt)
        {
            SeenReward = new List<string>(PlayerPrefs.GetString("DamageContestSeen").Split(','));
        }
        else
        {
            SeenReward = new List<string>(Data["reward"]["init"].AsString.Split(',')); // json object to string array
            PlayerPrefs.SetInt("DamageContestSeenVersion", Data["version"].AsInt);
        }

        // Saved after the lists are read, so keys unlocked now count as seen on the next visit but
        // not on this one. For example, with seen "a,b" and unlocked "a,b,c", row c gets
        // seen=false now and true next time.
        PlayerPrefs.SetString("DamageContestSeen", Data["user_data"]["reward"]["unlock"].AsString);

        Utils.ClearGrid(rewardGrid);
        foreach (string key in Data["reward"].AsObject.Keys)
        {
            // The "init" entry holds the starting seen list rather than a reward, so it gets no
            // row.
            if (key == "init")
            {
                // when the user hasn't yet play this mode, only the first two reward are shown, the others will be display if one is unlocked
                // there're no rewards which defined "init" so "init" is pretest to all users unlocked
            }
            else
            {
                GameObject row = (GameObject)Instantiate(requestRow.asset);
                DamageContestReward reward = new DamageContestReward(Data["reward"][key]);
                rewardGrid.AddChild(row.transform);
                row.GetComponent<ArenaRewardRow>().SetDamageContest(reward, Unlocked.Contains(key), Completed.Contains(key), SeenReward.Contains(key));
            }
        }
        // add empty quest bar ending
        // get one instance
        GameObject Empty = (GameObject)Instantiate(requestEmptyQuestBar.asset);

        // add empty quest bar ending
        rewardGrid.AddChild(Empty.transform);
    }
    public void ButtonDetailClick()
    {
        VortexPanel.instance.currentState = VortexPanel.VortexState.DamageContestDetail;
        HideAll(detailContainer, true);
        PageController.instance.AnimateSubPageForword(homeContainer, detailContainer);
    }
	/// <summary>
	/// ranking tab1 friend button click
	/// </summary>
	public void ButtonRankingFriend()
	{
		// RenderRanking runs as the animation callback and reuses rankingData from the last
		// ButtonRankingClick.
		PageController.instance.AnimateInnerPage(rankingScrollView.gameObject, () => {
			RenderRanking(PlayerType.Friend);
		}
		);
	}

	/// <summary>
	/// ranking tab2 world button click
	/// </summary>
	public void ButtonRankingWorld()
	{
		PageController.instance.AnimateInnerPage(rankingScrollView.gameObject, () => {
			RenderRanking(PlayerType.World);
		}
		);
	}

	/// <summary>
	/// ranking tab button click
	/// </summary>
	public void ButtonRankingClick()
	{
        LoadingPanel.instance.ShowSmall(false);
		HideAll(rankingContainer, true);
		PageController.instance.AnimateSubPageForword(homeContainer, rankingContainer);
		// The reply is cached first, then the last used tab is rendered, and only then is the
		// loading panel shown earlier hidden.
		RequestHelper.sendRequest(ConfigUrl.DamageContestRanking, (JSONNode data) => {
			rankingData = data;
			RenderRanking(currentPlayerType);
            LoadingPanel.instance.Hide();
		});
	}

	public enum PlayerType
	{
		Friend,
		World
	}

	private void RenderRanking(PlayerType playerType)
	{
		VortexPanel.instance.currentState = VortexPanel.VortexState.DamageContestRanking;
		currentPlayerType = playerType;
		// The selected tab's button is disabled and its collider turned off so it cannot be
		// pressed again. The other tab is restored to normal and made clickable.
		switch (playerType)
		{
			case PlayerType.Friend:
				rankingFriendButton.SetState(UIButtonColor.State.Disabled, true);
				rankingFriendButton.GetComponent<BoxCollider>().enabled = false;
				rankingFriendButtonLabel.color = Color.white;
				rankingFriendButtonLabel.BBCodeBold = true;
				rankingFriendButtonLabel.text = rankingFriendButtonLabel.text;

				rankingWorldButton.SetState(UIButtonColor.State.Normal, true);
				rankingWorldButton.GetComponent<BoxCollider>().enabled = true;
				rankingWorldButtonLabel.color = Color.black;
				rankingWorldButtonLabel.BBCodeBold = false;
				// Removes the bold tags so the inactive tab's label is shown unbolded.
				rankingWorldButtonLabel.text = rankingWorldButtonLabel.text.Replace("[b]", string.Empty).Replace("[/b]", string.Empty);

				RenderRankingCallback(rankingData["friend"]);
				break;
			case PlayerType.World:
				rankingWorldButton.SetState(UIButtonColor.State.Disabled, true);
				rankingWorldButton.GetComponent<BoxCollider>().enabled = false;
				rankingWorldButtonLabel.color = Color.white;
				rankingWorldButtonLabel.BBCodeBold = true;
				rankingWorldButtonLabel.text = rankingWorldButtonLabel.text;

				rankingFriendButton.SetState(UIButtonColor.State.Normal, true);
				rankingFriendButton.GetComponent<BoxCollider>().enabled = true;
				rankingFriendButtonLabel.color = Color.black;
				rankingFriendButtonLabel.BBCodeBold = false;
				rankingFriendButtonLabel.text = rankingFriendButtonLabel.text.Replace("[b]", string.Empty).Replace("[/b]", string.Empty);

				RenderRankingCallback(rankingData["world"]);
				break;
		}
	}

	/// <summary>
	/// Renders the ranking callback.
	/// </summary>
	/// <param name="data">Data.</param>
	private void RenderRankingCallback(JSONNode data)
	{
		StartCoroutine(renderRankingCallback(data));
	}

	/// <summary>
	/// Renders the ranking callback callback.
	/// </summary>
	/// <returns>The ranking callback callback.</returns>
	/// <param name="data">Data.</param>
	private IEnumerator renderRankingCallback(JSONNode data)
	{
		// If the node is not an array, ranks is null and the grid stays empty after clearing.
		JSONArray ranks = data.AsArray;

		ResourceRequest requestRankingRow = Resources.LoadAsync<GameObject>("Main/Arena/RankingRow");
		yield return requestRankingRow;

		// The grid is cleared only after the prefab finishes loading, so the old rows stay visible
		// while it loads.
		Utils.ClearGrid(rankingGrid);

		if (ranks != null)
		{
			for (int i = 0; i < ranks.Count; i++)
			{
				GameObject Row = ((GameObject)Instantiate(requestRankingRow.asset));
				rankingGrid.AddChild(Row.transform);
				RankingRow rankingRow = Row.GetComponent<RankingRow>();

				// The rank is i + 1, so the first array entry is shown as rank 1.
				rankingRow.SetInfo(ranks[i], "damage_contest", i + 1);

				// A Character is built from the avatar's gender, race and job. Its border style is
				// applied to the row, and its CodeName selects the job icon.
				Character character = new Character(GlobalEnum.GenderExtensions.Parse(ranks[i]["avatar"]["gender"]), ranks[i]["avatar"]["race_id"].AsInt, ranks[i]["avatar"]["job_id"].AsInt);
				character.SetBorder(rankingRow.Border);
				
				rankingRow.CharacterLevelLabel.text = Localization.Get("lv") + ranks[i]["avatar"]["level"].AsInt.ToString();
				rankingRow.Image.sprite2D = IconManager.instance.Get(character.CodeName, "job");
			}
		}

		// Runs once after all rows are added, so the grid lays them out in one pass before the
		// scroll view resets its position.
		rankingGrid.Reposition();
		rankingScrollView.ResetPosition();
	}
    #endregion
}
