/*
 * Fills one scrolling quest table with quest bars for four kinds of content: an event group, unit
 * duels, a damage contest and a special event. Each public Show method hides or shows the two
 * event sub-controllers, then asks PageController to slide from the vortex container to this page.
 * The slide's completion callback sets the scroll anchor and table padding and starts a coroutine.
 * Each coroutine sets the vortex state and navigation, loads the quest-bar and empty-bar prefabs
 * asynchronously, clears and rebuilds the table, and repositions it a frame later. CurrentGroupID
 * and CurrentKey record the event group last built, so the event path can skip rebuilding; the
 * other paths set CurrentGroupID to -1 so the next event visit rebuilds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class VortexQuestContainer : MonoBehaviour {

	public UIScrollView QuestScrollView;
	public UITable QuestTable;
	public SpecialEventController SpecialEvent;
	public DamageContestController DamageContest;

	/// <summary>
	/// Group ID and event key of the table last built by the event path; the NPC property reads
	/// them too.
	/// </summary>
	[HideInInspector]
	public int	CurrentGroupID;
	[HideInInspector]
	public string	CurrentKey;
	
	public void Show(int ID){
		Utils.Hide(SpecialEvent.gameObject, DamageContest.gameObject);
		Utils.Show(gameObject);
		// Clears any background sprite left from the damage contest or special event pages, which
		// load one through ImageHelper.
		transform.FindChild("Background").GetComponent<UI2DSprite>().sprite2D = null;

		PageController.instance.AnimateSubPageForword(
			VortexPanel.instance.vortexContainer.gameObject,
			this.gameObject,
			() => this.AnimateEventVortexCompleted(ID)
		, LoadingPanel.instance.Hide);
	}

	private void AnimateEventVortexCompleted(int ID){
		// Anchors the scroll panel's top at relative 1 with offset 0; the damage contest and
		// special event paths use 0.906791 instead.
		QuestScrollView.GetComponent<UIPanel>().topAnchor.Set(1.0f, 0.0f);
		// Half the table width, by integer division, becomes the horizontal padding; a width of
		// 801 gives padding.x 400.
		QuestTable.padding.x = QuestTable.GetComponent<UIWidget>().width / 2;
		StartCoroutine(animateEventVortexCompleted(ID));
	}

	IEnumerator animateEventVortexCompleted(int ID){

		VortexPanel.instance.currentState = VortexPanel.VortexState.VortexQuest;
		Navigation.instance.GoTo();
		Navigation.instance.Show();
		Navigation.instance.setLabel();

		// Rebuilds only when the group or the current event key differs from the last build;
		// otherwise the existing bars stay and only the navigation is updated.
		if (CurrentGroupID != ID || CurrentKey != GameManager.instance.lastEventKey) {
			ResourceRequest requestVortexQuestItem = Resources.LoadAsync<GameObject>("Quest/QuestBarGlobal");
			ResourceRequest requestEmptyQuestBar = Resources.LoadAsync<GameObject>("Quest/EmptyQuestBar");
			
			// Both loads start before either wait, so they progress together.
			yield return requestVortexQuestItem;
			yield return requestEmptyQuestBar;

			// Clearing waits until the loads finish, so the old bars stay visible while the
			// prefabs load.
			Utils.ClearTable(QuestTable);
			// Recorded here, so a later call with the same ID and key skips the rebuild.
			CurrentGroupID = ID;
			CurrentKey = GameManager.instance.lastEventKey;

			EventGroupData eventGroupData = GameManager.instance.EventGroupData.get(ID);

			List<string> ListEventGroupData = new List<string>();
			foreach (var EventBarID in eventGroupData.Data[GameManager.instance.lastEventKey].Keys ) {
				ListEventGroupData.Add(EventBarID);
			}

			// Bars are listed in reverse of the key enumeration order; keys 1, 2, 3 show as 3, 2,
			// 1.
			ListEventGroupData.Reverse();

			foreach (string eventBarID in ListEventGroupData) {
				// Only unlocked event bars get a bar; locked ones are skipped.
				if (GameManager.instance.UserObj.Event.Unlock.Contain(eventBarID)) {
					GameObject Item = Instantiate(requestVortexQuestItem.asset as GameObject);
					QuestTable.AddChild(Item.transform);
					QuestBarGlobal vortexQuestItem = Item.GetComponent<QuestBarGlobal>();
					// The key string is parsed as the numeric event ID; a non-numeric key would
					// throw FormatException.
					vortexQuestItem.RenderByEventID(int.Parse(eventBarID),eventGroupData.Data[GameManager.instance.lastEventKey][eventBarID]);
					vortexQuestItem.SetAPColor(eventGroupData.Data[GameManager.instance.lastEventKey][eventBarID].AP);
					vortexQuestItem.SetBossImage(IconManager.instance.Get(GameManager.instance.UnitData.get(eventGroupData.Data[GameManager.instance.lastEventKey][eventBarID].BossRefID).CodeName, "unit"));
				}
			}
			
			// An empty bar is appended after the real bars.
			GameObject Empty = Instantiate(requestEmptyQuestBar.asset as GameObject);
			QuestTable.AddChild(Empty.transform);
			
			// Reposition and scroll reset are deferred to the next frame, after the new children
			// were added.
			Utils.DoNextFrame(()=>{
				QuestTable.Reposition();
				QuestScrollView.ResetPosition();
			});
		}
		
		
	}

	/// <summary>
	/// Looks up NPC partners for the last built group and key plus the event_enter_id string saved
	/// in PlayerPrefs; after a non-event page, CurrentGroupID is -1.
	/// </summary>
	public DungeonData.NPCPartner[] NPC {
		get{
			return GameManager.instance.EventGroupData.getNPC(CurrentGroupID, CurrentKey, PlayerPrefs.GetString("event_enter_id"));
		}
		
	}

	/// <summary>
	/// UnitDuel maps unit IDs to a flag that is passed to each bar's RenderByUnitID.
	/// </summary>
	public void ShowUnitQuest(JSONClass UnitDuel) {
		// Makes the next Show(ID) rebuild, since this page overwrites the shared table.
		CurrentGroupID = -1;
		Utils.Hide(SpecialEvent.gameObject, DamageContest.gameObject);
		Utils.Show(gameObject);
		transform.FindChild("Background").GetComponent<UI2DSprite>().sprite2D = null;
		
		PageController.instance.AnimateSubPageForword(
			VortexPanel.instance.vortexContainer.gameObject,
			this.gameObject,
			() => AnimateUnitQuestComplete(UnitDuel),
			delegate {
				if (UnitAndCharacterInfoPanel.instance != null)
				{
					GameManager.instance.HideAllMainPanel("vortex");
					MenuBarController.instance.Hide();
				}
				 
			});
	}
	
	private void AnimateUnitQuestComplete(JSONClass UnitDuel) {
		QuestScrollView.GetComponent<UIPanel>().topAnchor.Set(1.0f, 0.0f);
		QuestTable.padding.x = QuestTable.GetComponent<UIWidget>().width / 2;
		StartCoroutine(animateUnitQuestComplete(UnitDuel));
	}

	IEnumerator animateUnitQuestComplete(JSONClass UnitDuel){
		VortexPanel.instance.currentState = VortexPanel.VortexState.VortexQuest;
		Navigation.instance.GoTo();
		Navigation.instance.Show();
		Navigation.instance.setLabel();

		// Unlike the event path, this path rebuilds on every call.
		ResourceRequest requestUnitQuestBar = Resources.LoadAsync<GameObject>("Quest/QuestBarGlobal");
		ResourceRequest requestEmptyQuestBar = Resources.LoadAsync<GameObject>("Quest/EmptyQuestBar");
		
		yield return requestUnitQuestBar;
		yield return requestEmptyQuestBar;
		QuestBarGlobal lowestAPQuest = null;

		Utils.ClearTable(QuestTable);
		// Groups bars by the player's current tier for each unit, highest tier first from 5 down
		// to 0, so a unit with a tier outside 0 to 5 gets no bar. Within a tier, the order follows
		// UnitDuel.Keys.
		for (int i = 5; i >= 0; i--) {
			foreach (string unitID in UnitDuel.Keys) {
				if (GameManager.instance.UserObj.OUnit.Quests[unitID].CurrentTier == i)
				{
					GameObject Bar = Instantiate(requestUnitQuestBar.asset as GameObject);
					QuestTable.AddChild(Bar.transform);
					QuestBarGlobal unitQuestBar = Bar.GetComponent<QuestBarGlobal>();
					unitQuestBar.RenderByUnitID(unitID, UnitDuel[unitID].AsBool);
					unitQuestBar.SetBossImage(IconManager.instance.Get(GameManager.instance.UnitData.get(unitID).CodeName, "unit"));

					// Keeps the bar with the smallest AP label value, and on a tie the first one
					// found, which is the higher tier; AP labels 12, 8, 8 keep the first 8.
					if (lowestAPQuest == null) lowestAPQuest = unitQuestBar;
					else if (int.Parse(unitQuestBar.APLabel.text) < int.Parse(lowestAPQuest.APLabel.text)) lowestAPQuest = unitQuestBar;
				}
			}
		}
		// The tutorial cursor appears only while exactly one beginner mission remains and it is
		// the incomplete mission_beginner_12, and only over a listed duel.
		if (lowestAPQuest != null && GameManager.instance.UserObj.Mission.HasKey("beginner") && GameManager.instance.UserObj.Mission["beginner"].Count == 1)
		{
			// Reads the single remaining beginner mission.
			JSONClass mission = GameManager.instance.UserObj.Mission["beginner"].AsObject.FirstValue.AsObject;
			if (mission["codename"].AsString == "mission_beginner_12" && !mission["complete"].AsBool)
			{
				// The cursor is added through DoNextFrame with a count of 3.
				Utils.DoNextFrame(3, () =>
				{
					Utils.InstantiateEasy(lowestAPQuest.Boss.gameObject, "TutorialCursor", (GameObject cursor) =>
					 {
						 // Depth 99 draws the cursor on top, and disabling its collider lets input
						 // reach the bar beneath; it sits 60 right of and 60 below the boss
						 // image's origin.
						 cursor.GetComponent<UISprite>().depth = 99;
						 cursor.GetComponent<BoxCollider>().enabled = false;
						 cursor.transform.localPosition = new Vector3(60, -60, 0);
					 });
				});
			}
		}
		
		GameObject Empty = Instantiate(requestEmptyQuestBar.asset as GameObject);
		QuestTable.AddChild(Empty.transform);
		
		Utils.DoNextFrame(()=>{
			QuestTable.Reposition();
			QuestScrollView.ResetPosition();
		});
	}

	/// <summary>
	/// Uses the forward slide.
	/// </summary>
	public void ShowDamageContest(JSONNode data) {
		ShowDamageContest(data, false);
	}

	/// <summary>
	/// Reverse selects the backward slide; both directions finish in AnimateDamageContestComplete.
	/// </summary>
	public void ShowDamageContest(JSONNode data, bool Reverse) {
		CurrentGroupID = -1;
		// DamageContest is shown because its home view is rendered in the coroutine.
		Utils.Hide(SpecialEvent.gameObject);
		Utils.Show(DamageContest.gameObject);
		Utils.Show(gameObject);

		if (Reverse)
		{
			PageController.instance.AnimateSubPageBackword(
			VortexPanel.instance.vortexContainer.gameObject,
			this.gameObject,
			() => AnimateDamageContestComplete(data),
			LoadingPanel.instance.Hide);
		}
		else
		{
			PageController.instance.AnimateSubPageForword(
			VortexPanel.instance.vortexContainer.gameObject,
			this.gameObject,
			() => AnimateDamageContestComplete(data),
			LoadingPanel.instance.Hide);
		}
	}

	public void ShowSpecialEvent(JSONNode data) {
		ShowSpecialEvent(data, false);
	}

	/// <summary>
	/// Same flow as ShowDamageContest, but shows SpecialEvent and finishes in
	/// AnimateSpecialEventComplete.
	/// </summary>
	public void ShowSpecialEvent(JSONNode data, bool Reverse) {
		CurrentGroupID = -1;
		Utils.Hide(DamageContest.gameObject);
		Utils.Show(SpecialEvent.gameObject);
		Utils.Show(gameObject);

		if (Reverse)
		{
			PageController.instance.AnimateSubPageBackword(
			VortexPanel.instance.vortexContainer.gameObject,
			this.gameObject,
			() => AnimateSpecialEventComplete(data),
			LoadingPanel.instance.Hide);
		}
		else
		{
			PageController.instance.AnimateSubPageForword(
			VortexPanel.instance.vortexContainer.gameObject,
			this.gameObject,
			() => AnimateSpecialEventComplete(data),
			LoadingPanel.instance.Hide);
		}
	}

	private void AnimateDamageContestComplete(JSONNode data) {
		QuestScrollView.GetComponent<UIPanel>().topAnchor.Set(0.906791f, 0.0f);
		QuestTable.padding.x = QuestTable.GetComponent<UIWidget>().width / 2;
		StartCoroutine(animateDamageContestComplete(data));
	}

	IEnumerator animateDamageContestComplete(JSONNode data){
		// Uses DamageContestHome, whereas the special event path uses VortexQuest.
		VortexPanel.instance.currentState = VortexPanel.VortexState.DamageContestHome;
		Navigation.instance.GoTo();
		Navigation.instance.Show();
		Navigation.instance.setLabel(data["name"].AsString);

		// Loads the blur_quest asset from a bundle path built from data's bg value; bg "x" loads
		// background/x.unity3d.
		ImageHelper imageHelper = transform.FindChild("Background").gameObject.AddComponent<ImageHelper>();
		imageHelper.MakePixelPerfect = false;
		imageHelper.Load("background/"+ data["bg"].AsString +".unity3d", "blur_quest");
    	
		ResourceRequest requestVortexQuestItemPrototype = Resources.LoadAsync<GameObject>("Quest/QuestBarGlobal");
		ResourceRequest requestEmptyQuestBar = Resources.LoadAsync<GameObject>("Quest/EmptyQuestBar");
		
		yield return requestVortexQuestItemPrototype;
		yield return requestEmptyQuestBar;

		DamageContest.RenderHome(data);

		Utils.ClearTable(QuestTable);
		// Both lists come from comma-separated strings, so "3,1,2" gives three IDs; an empty
		// string gives one empty entry.
		List<string> Unlock = new List<string>(data["user_data"]["dungeon"]["unlock"].AsString.Split(','));
		List<string> Complete = new List<string>(data["user_data"]["dungeon"]["complete"].AsString.Split(','));

		// Sorting is by string, not by number, then reversed: IDs 2, 10, 9 sort to 10, 2, 9 and
		// show as 9, 2, 10.
		Unlock.Sort();
		Unlock.Reverse();
		Unlock.ForEach((x) => {
			GameObject Item = Instantiate(requestVortexQuestItemPrototype.asset as GameObject);
			// Each bar is named after its dungeon ID.
			Item.name = x;
			QuestBarGlobal vortexQuestItem = Item.GetComponent<QuestBarGlobal>();
			// A bar is marked complete when its ID appears in the complete list.
			vortexQuestItem.RenderDamageContest(data["dungeon"]["data"][x], Complete.Contains(x));
			vortexQuestItem.SetDamageContestScore(data["user_data"]["dungeon"]["data"][x]);

			QuestTable.AddChild(Item.transform);
		});

		GameObject Empty = Instantiate(requestEmptyQuestBar.asset as GameObject);
		QuestTable.AddChild(Empty.transform);

		Utils.DoNextFrame(() => {
			QuestTable.Reposition();
			QuestScrollView.ResetPosition();
		});
	}

	private void AnimateSpecialEventComplete(JSONNode data) {
		QuestScrollView.GetComponent<UIPanel>().topAnchor.Set(0.906791f, 0.0f);
		QuestTable.padding.x = QuestTable.GetComponent<UIWidget>().width / 2;
		StartCoroutine(animateSpecialEventComplete(data));
	}

	IEnumerator animateSpecialEventComplete(JSONNode data){
		// This path keeps the VortexQuest state, unlike the damage contest's DamageContestHome.
		VortexPanel.instance.currentState = VortexPanel.VortexState.VortexQuest;
		Navigation.instance.GoTo();
		Navigation.instance.Show();
		Navigation.instance.setLabel(data["name"].AsString);

		ImageHelper imageHelper = transform.FindChild("Background").gameObject.AddComponent<ImageHelper>();
		imageHelper.MakePixelPerfect = false;
		imageHelper.Load("background/"+ data["bg"].AsString +".unity3d", "blur_quest");
    	
		ResourceRequest requestVortexQuestItemPrototype = Resources.LoadAsync<GameObject>("Quest/QuestBarGlobal");
		ResourceRequest requestEmptyQuestBar = Resources.LoadAsync<GameObject>("Quest/EmptyQuestBar");
		
		yield return requestVortexQuestItemPrototype;
		yield return requestEmptyQuestBar;

		SpecialEvent.RenderHome(data);

		Utils.ClearTable(QuestTable);
		List<string> Unlock = new List<string>(data["user_data"]["unlock"].AsString.Split(','));
		List<string> Complete = new List<string>(data["user_data"]["complete"].AsString.Split(','));
		
		// Not sorted, unlike the damage contest: bars appear in reverse of the unlock string's
		// order.
		Unlock.Reverse();
		Unlock.ForEach((x) => {
			GameObject Item = Instantiate(requestVortexQuestItemPrototype.asset as GameObject);
			Item.name = x;
			QuestBarGlobal vortexQuestItem = Item.GetComponent<QuestBarGlobal>();
			vortexQuestItem.RenderEventSP(data["dungeon"]["data"][x], Complete.Contains(x));

			QuestTable.AddChild(Item.transform);
		});

		// An empty bar is appended after the event bars, as on every other path.
		GameObject Empty = Instantiate(requestEmptyQuestBar.asset as GameObject);
		QuestTable.AddChild(Empty.transform);

		Utils.DoNextFrame(() => {
			QuestTable.Reposition();
			QuestScrollView.ResetPosition();
		});
	}
	
}
