/*
 * Shows battle results for the event_sp mode, with its own unit and item row overrides. It also
 * fills a score breakdown from a JSON node into labels under EventPoint, split across a left and a
 * right table.
 */
using UnityEngine;
using SimpleJSON;

public class SpecialEventResultPanel : ParentResultPanel {

	public static SpecialEventResultPanel instance;

	void Awake () {
		instance = this;
		OverRideUnitRow = 1f;
		OverRideItemRow = 2f;
	}

	void Start () {
		Utils.Hide(Container);
	}

	void OnDestroy () {
		instance = null;
	}

	/// <summary>
	/// Expects data["score"] with a total and a condition object. Each value is read with AsString
	/// and appended after a colour tag, so that only the number is coloured. For
	/// kill_boss_in_var_turn, its turn value is passed into the localized text and its point value
	/// is shown.
	/// </summary>
	public void RenderEventPoint (JSONNode data) {
		Debug.Log(data.ToString());
		// 獲得スコア
		EventPoint.transform.Find("TotalLabel").GetComponent<UILabel>().text = 
			Localization.Get("event_sp_total_point") + ":[85CE25FF]" + 
			data["score"]["total"].AsString;
		
		// クリア報酬
		EventPoint.transform.Find("LeftContainer/Table/QuestClearLabel").GetComponent<UILabel>().text = 
			Localization.Get("event_sp_quest_clear") + ":[85CE25FF]" +
			data["score"]["condition"]["quest_clear"].AsString;
		
		// 被害0ボーナス
		EventPoint.transform.Find("LeftContainer/Table/NoMemberKOLabel").GetComponent<UILabel>().text = 
			Localization.Get("event_sp_no_member_ko") + ":[85CE25FF]" +
			data["score"]["condition"]["no_member_ko"].AsString;
		
		// 指定ターン内討伐ボーナス
		EventPoint.transform.Find("LeftContainer/Table/KillBossInTurnLabel").GetComponent<UILabel>().text = 
			Localization.Get("event_sp_kill_boss_in_var_turn",data["score"]["condition"]["kill_boss_in_var_turn"]["turn"].AsString) + ":[85CE25FF]" +
			data["score"]["condition"]["kill_boss_in_var_turn"]["point"].AsString;
		
		// EXスキルボーナス
		EventPoint.transform.Find("RightContainer/Table/KillBossSkillLabel").GetComponent<UILabel>().text = 
			Localization.Get("event_sp_kill_boss_with_skill") + ":[85CE25FF]" +
			data["score"]["condition"]["kill_boss_with_skill"].AsString;
		
		// オーバーキルボーナス
		EventPoint.transform.Find("RightContainer/Table/BossOverKillLabel").GetComponent<UILabel>().text = 
			Localization.Get("event_sp_boss_overkill") + ":[85CE25FF]" +
			data["score"]["condition"]["boss_overkill"].AsString;
		
		// メガキルボーナス
		EventPoint.transform.Find("RightContainer/Table/BossMegaKillLabel").GetComponent<UILabel>().text = 
			Localization.Get("event_sp_boss_megakill") + ":[85CE25FF]" +
			data["score"]["condition"]["boss_megakill"].AsString;
		
		// Deferred to the next frame so each table lays out the labels after their new texts have
		// been applied.
		Utils.DoNextFrame(()=>{
			EventPoint.transform.Find("LeftContainer/Table").GetComponent<UITable>().Reposition();
			EventPoint.transform.Find("RightContainer/Table").GetComponent<UITable>().Reposition();
		});
	}
}
