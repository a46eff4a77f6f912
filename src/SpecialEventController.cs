/*
 * Drives a special-event screen whose home, detail, reward and ranking pages share one parent
 * scroll view. RenderHome must run first, because it stores the event JSON in Data, which the
 * reward page, Cutscene and NPC all read later. Each page switch sets the VortexPanel state, shows
 * only the target container through HideAll and animates forward from home. Opening the ranking
 * page fetches ranking data once, and the friend and world tabs then redraw from that cached node
 * through a coroutine that loads the row prefab asynchronously.
 */
using UnityEngine;
using System.Collections;
using System;
#region Firebase
using Firebase.Messaging;
using Firebase.Analytics;
#endregion


public class SpecialEventController : MonoBehaviour {

	public enum PlayerType
	{
		Friend,
		World
	}
	public GameObject parentScrollView;
	public GameObject homeContainer;
	public UILabel Score;
	public GameObject detailContainer;
	public GameObject rewardContainer;
	public UIScrollView rewardScrollView;
	public UIGrid rewardGrid;

	public GameObject rankingContainer;
	public UIButton rankingFriendButton;
	public UILabel rankingFriendButtonLabel;
	public UIButton rankingWorldButton;
	public UILabel rankingWorldButtonLabel;
	public UIScrollView rankingScrollView;
	public UIGrid rankingGrid;

	/// <summary>
	/// Set only by RenderHome; RenderReward, Cutscene and NPC index into it, so they need
	/// RenderHome to have run first.
	/// </summary>
	private SimpleJSON.JSONClass Data;
	private SimpleJSON.JSONNode rankingData;
	/// <summary>
	/// Defaults to Friend, the first enum member, so the first ranking open shows friends; later
	/// opens reuse whichever tab was last rendered.
	/// </summary>
	private PlayerType currentPlayerType;

	public void RenderHome( SimpleJSON.JSONNode data )
	{
		VortexPanel.instance.currentState = VortexPanel.VortexState.SpecialEventHome;
		// Home keeps the parent scroll view visible (false), while the detail, reward and ranking
		// pages pass true to hide it.
		HideAll(homeContainer, false);
		Data = data.AsObject;
		Score.text = Localization.Get("var_event_sp_score", data["user_data"]["score"].AsString);
		Score.alignment = NGUIText.Alignment.Right;
	}

	public void ButtonDetailClick()
	{
		VortexPanel.instance.currentState = VortexPanel.VortexState.SpecialEventDetail;
		HideAll(detailContainer, true);
		PageController.instance.AnimateSubPageForword(homeContainer, detailContainer);
	}

	public void ButtonRewardClick()
	{
		HideAll(rewardContainer, true);
		PageController.instance.AnimateSubPageForword(homeContainer, rewardContainer);
		StartCoroutine(RenderReward());
	}

	public void ButtonRankingFriend()
	{
		// Tabs do not request anything; they redraw from rankingData cached by ButtonRankingClick
		// once the inner-page animation calls back.
		PageController.instance.AnimateInnerPage(rankingScrollView.gameObject, delegate() {
			RenderRanking(PlayerType.Friend);
		});
	}

	public void ButtonRankingWorld()
	{
		PageController.instance.AnimateInnerPage(rankingScrollView.gameObject, delegate() {
			RenderRanking(PlayerType.World);
		});
	}
	
	public void ButtonRankingClick()
	{
		LoadingPanel.instance.ShowSmall(false);
		HideAll(rankingContainer, true);
		PageController.instance.AnimateSubPageForword(homeContainer, rankingContainer);
		
		// The response is cached before rendering because RenderRanking reads its "friend" and
		// "world" children; the loader shown above is hidden only inside this callback.
		RequestHelper.sendRequest(ConfigUrl.EventSPRanking, delegate (SimpleJSON.JSONNode data) {
			rankingData = data;
			RenderRanking(currentPlayerType);
			LoadingPanel.instance.Hide();
		});
	}

	IEnumerator RenderReward() {
		VortexPanel.instance.currentState = VortexPanel.VortexState.SpecialEventReward;

		ResourceRequest requestRow = Resources.LoadAsync<GameObject>("Main/Arena/ArenaRewardRow");
		// Yielding on each request waits for the prefab to finish loading before its asset is
		// instantiated below.
		yield return requestRow;
		
		ResourceRequest requestEmptyQuestBar = Resources.LoadAsync<GameObject>("Quest/EmptyQuestBar");
		yield return requestEmptyQuestBar;

		Utils.ClearGrid(rewardGrid);
		
		// One row per key under "reward", each given its reward data, its point value and the
		// user's current score.
		foreach (string Key in Data["reward"].AsObject.Keys)
		{
			GameObject row = Instantiate(requestRow.asset as GameObject);
			MileReward reward = new MileReward(Data["reward"][Key]);
			rewardGrid.AddChild(row.transform);
			row.GetComponent<ArenaRewardRow>().SetInfo(reward.RewardData, reward.Point, Data["user_data"]["score"].AsInt);
		}

		// The empty bar is added after every reward row, so it sits last in the grid.
		GameObject Empty = Instantiate(requestEmptyQuestBar.asset as GameObject);
		rewardGrid.AddChild(Empty.transform);
		
		rewardGrid.Reposition();
	}

	void RenderRanking(PlayerType playerType)
	{
		VortexPanel.instance.currentState = VortexPanel.VortexState.SpecialEventRanking;
		currentPlayerType = playerType;
		// The chosen tab is disabled with its collider off so it can't be pressed again, and the
		// other tab is re-enabled with its "[b]" tags stripped from the label text.
		switch (playerType) {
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


	void RenderRankingCallback (SimpleJSON.JSONNode data) {
		StartCoroutine(renderRankingCallback(data));

	}

	IEnumerator renderRankingCallback (SimpleJSON.JSONNode data) {
		SimpleJSON.JSONArray ranks = data.AsArray;


		ResourceRequest requestRankingRow = Resources.LoadAsync<GameObject>("Main/Arena/RankingRow");
		yield return requestRankingRow;

		Utils.ClearGrid(rankingGrid);
		// When the node is not an array, ranks is null and the grid stays cleared. Ranks are
		// 1-based, so index 0 is shown as rank 1.
		if(ranks != null) {
			for (int i = 0; i < ranks.Count; i++) {
				GameObject Row = Instantiate(requestRankingRow.asset as GameObject);

				rankingGrid.AddChild(Row.transform);
				RankingRow rankingRow = Row.GetComponent<RankingRow>();
				rankingRow.SetInfo(ranks[i], "event_sp", i+1);
				// A Character built from the avatar's gender, race and job supplies the row border
				// and the CodeName used to look up the job icon.
				Character character = new Character(GlobalEnum.GenderExtensions.Parse(ranks[i]["avatar"]["gender"]), ranks[i]["avatar"]["race_id"].AsInt, ranks[i]["avatar"]["job_id"].AsInt);
				character.SetBorder(rankingRow.Border);
				rankingRow.CharacterLevelLabel.text = Localization.Get("lv")  + ranks[i]["avatar"]["level"].AsInt.ToString();
				rankingRow.Image.sprite2D = IconManager.instance.Get(character.CodeName, "job");
			}
		}
		rankingGrid.Reposition();
		rankingScrollView.ResetPosition();
	}

	private void HideAll(GameObject exception, bool hideParent)
	{
		// Hiding the parent is undone by OnDisable, which shows it again, so the scroll view is
		// visible the next time the panel is enabled.
		parentScrollView.SetActive(!hideParent);
		Utils.Hide(homeContainer, detailContainer, rewardContainer, rankingContainer);
		Utils.Show(exception);
	}

	void OnDisable()
	{
		Utils.Show(parentScrollView);
	}

	public bool Cutscene() {
		// The dungeon entry comes from the "event_enter_id" preference.
		string enterId = PlayerPrefs.GetString("event_enter_id");
		int PreCutsceneID = Data["dungeon"]["data"][enterId]["pre_cutscene_id"].AsInt;
		int PostCutsceneID = Data["dungeon"]["data"][enterId]["post_cutscene_id"].AsInt;
		
		// The post-cutscene preference is reset on every call and set again only for a positive id
		// the user hasn't completed. For example, pre 0 and an uncompleted post 5 store 5 and
		// return false.
		PlayerPrefs.SetInt("event_post_cutscene_id", 0);
		if (PostCutsceneID > 0 && !GameManager.instance.UserObj.CompleteCutsceneEvent.Contains(PostCutsceneID)) {
			PlayerPrefs.SetInt("event_post_cutscene_id", PostCutsceneID);
		}
		
		// True means a pending pre-cutscene was handed to the plot panel; false means there is
		// none or it is already complete.
		if (PreCutsceneID > 0 && !GameManager.instance.UserObj.CompleteCutsceneEvent.Contains(PreCutsceneID)) {
			Loader.plotPanel(HeaderFooterPanel.instance.gameObject, delegate () {				
				PreparePanel.instance.Hide();
				PlotPanel.instance.InitEvent(PreCutsceneID);
			});
			return true;
		} else {
			return false;
		}
	}

	public DungeonData.NPCPartner[] NPC {
		get {
			string enterId = PlayerPrefs.GetString("event_enter_id");
			// Each get builds a new array, sized to the "npc" list of the entered dungeon.
			DungeonData.NPCPartner[] NPC = new DungeonData.NPCPartner[Data["dungeon"]["data"][enterId]["npc"].AsArray.Count];
			for(int i = 0; i < NPC.Length; i++) {
				NPC[i] = new DungeonData.NPCPartner(Data["dungeon"]["data"][enterId]["npc"][i]);
			}
			return NPC;
		}
	}
}
