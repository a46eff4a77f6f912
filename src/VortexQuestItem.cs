using UnityEngine;
using SimpleJSON;
using System;
using Respond = SimpleJSON.JSONClass;

/// <summary>
/// One selectable stage bar; Render methods store the ID, dungeon type and bar data that OnClick
/// passes to battle preparation.
/// </summary>
public class VortexQuestItem : MonoBehaviour {

	public UI2DSprite BossImage;
	public GameObject IconNew;
	public GameObject IconClear;
	public UILabel APLabel;
	public UILabel AP;
	public UILabel NameLabel;
	public UILabel BattleCountLabel;
	public UISprite BonusImage;
	
	public EventBarData BarData;
	public string GroupName;
	
	private PreparePanel.DungeonType DungeonType;
	private int ID;

	public void Render(int id, EventBarData Data, string group){
		ID = id;
		BarData = Data;
		GroupName = group;
		DungeonType = PreparePanel.DungeonType.EVENT;
		// Cleared stages hide the new badge and bonus; uncleared ones show the bonus only when a
		// bonus type exists.
		if (VortexPanel.instance.vortexContainer.Data["complete"].AsArray.Contain(id.ToString())) {
			Utils.Show(IconClear);
			Utils.Hide(IconNew);
			Utils.Hide(BonusImage.gameObject);
		}else {
			Utils.Hide(IconClear);
			Utils.Show(IconNew);
			if (Data.Bonus != null && Data.Bonus["type"] != null) {
				SetBonusImage(BonusImage, Data.Bonus);
				Utils.Show(BonusImage.gameObject);
			}else {
				Utils.Hide(BonusImage.gameObject);
			}
		}
		APLabel.text = Data.AP.ToString();
		NameLabel.text = Localization.Get("data_event_name_"+id.ToString());
		BattleCountLabel.text = Localization.Get("battle") + " " + Data.BattleCount;
	}

	/// <summary>
	/// A lookup failure is logged and reported, leaving the sprite as it was instead of breaking
	/// the bar.
	/// </summary>
	void SetBonusImage(UISprite img, JSONClass data) {
  		try {
  			if (data["type"].AsString == "item") {
  				BonusImage.spriteName = GameManager.instance.ItemData.get(data["id"].AsInt).BonusIcon;
  			} else {
  				BonusImage.spriteName = GetBonusSpriteName(data["type"].AsString);
  			}
  		} catch (Exception ex) {
  			Debug.LogException(ex);
  			Utils.SendErrorToServer(ex.Message, null, null, "", null, "");
  		}
  		
	}

	/// <summary>
	/// Unknown bonus types throw, which every caller catches and reports.
	/// </summary>
	string GetBonusSpriteName(string type) {
		switch(type){
			case "point": 
				return "gem";
			case "money":
				return "zeny";
			case "pearl":
				return "pearl";
			case "karma":
				return "stardust";
			case "unit":
				return "icon_unit";
		}

		throw new Exception("Cannot find bonusType: " + type);
	}
	
	public void RenderDamageContest(JSONNode data, bool complete) {
		// Expects the game object to already be named with the numeric stage id.
		ID = int.Parse(gameObject.name);
		NameLabel.text = data["name"].AsString;
		DungeonType = PreparePanel.DungeonType.DAMAGE_CONTEST;
		BarData = new EventBarData(data);
		BattleCountLabel.text = Localization.Get("battle") + " " + data["battle_count"].AsString;
		SetImage(IconManager.instance.Get(GameManager.instance.UnitData.get(data["boss_ref_id"].AsInt).CodeName, "unit"));
		SetAPColor(data["ap"].AsInt);
		
		if (complete) {
			Utils.Show(IconClear);
			Utils.Hide(IconNew);
			Utils.Hide(BonusImage.gameObject);
		}else {
			Utils.Hide(IconClear);
			Utils.Show(IconNew);
			try {
  				BonusImage.spriteName = GetBonusSpriteName(data["bonus"]["type"].AsString);
  			} catch (Exception ex) {
  				Debug.LogException(ex);
  				Utils.SendErrorToServer(ex.Message, null, null, "", null, "");
  			}
			
			// The bonus image is shown even if the sprite lookup failed.
			Utils.Show(BonusImage.gameObject);
		}
	}

	public void SetDamageContestScore(JSONNode data) {
		Utils.Show(transform.FindChild("DamageContestContainer").gameObject);
		// Zero or negative scores show "-"; others use thousand separators, e.g. 1234567 becomes
		// "1,234,567".
		transform.FindChild("DamageContestContainer/Detail").GetComponent<UILabel>().text = Localization.Get("dmg_contest_quest_var_var", data["highest"].AsInt > 0 ? data["highest"].AsInt.ToString("n0") : "-", data["total"].AsInt > 0 ? data["total"].AsInt.ToString("n0") : "-");
		return;
	}

	public void RenderEventSP(JSONNode data, bool complete) {
		ID = int.Parse(gameObject.name);
		NameLabel.text = data["name"].AsString;
		DungeonType = PreparePanel.DungeonType.EVENT_SP;
		BarData = new EventBarData(data);
		BattleCountLabel.text = Localization.Get("battle") + " " + data["battle_count"].AsString;
		SetImage(IconManager.instance.Get(GameManager.instance.UnitData.get(data["boss_ref_id"].AsInt).CodeName, "unit"));
		SetAPColor(data["ap"].AsInt);
		
		if (complete) {
			Utils.Show(IconClear);
			Utils.Hide(IconNew);
			Utils.Hide(BonusImage.gameObject);
		}else {
			Utils.Hide(IconClear);
			Utils.Show(IconNew);
			try {
  				BonusImage.spriteName = GetBonusSpriteName(data["bonus"]["type"].AsString);
  			} catch (Exception ex) {
  				Debug.LogException(ex);
  				Utils.SendErrorToServer(ex.Message, null, null, "", null, "");
  			}
			
			Utils.Show(BonusImage.gameObject);
		}
	}
	
	public void SetImage(Sprite img) {
		BossImage.sprite2D = img;
		// One below the clear icon's depth, so the clear stamp draws over the boss image.
		BossImage.depth = IconClear.GetComponent<UISprite>().depth - 1;
		BossImage.SetDimensions(120, 120);
	}
	
	public void SetAPColor(int NeedAP){
		// Red when the cost exceeds the user's maximum AP, since such a stage can never be
		// afforded.
		if (GameManager.instance.UserObj.Ap.Max < NeedAP) {
			AP.color = Color.red;
			APLabel.color = Color.red;
		}
		else {
			AP.color = Utils.color(252, 209, 65);
			APLabel.color = Utils.color(252, 209, 65);
		}
		APLabel.text = NeedAP.ToString();
	}
	
	void OnClick() {

		SoundManager.SFX.Play(SoundManager.SFX.Menu);

		Navigation.instance.GoTo();
		VortexPanel.instance.currentState = VortexPanel.VortexState.Prepare;
		
		Loader.preparePanel(VortexPanel.instance.vortexQuestContainer.QuestScrollView.gameObject, 
			() => {
					// Stored before entering preparation so the container's NPC lookup can find
					// this stage.
					PlayerPrefs.SetString("event_enter_id", "" + ID);
					
					PreparePanel.instance.Enter(DungeonType, BarData.AP);
					MenuBarController.instance.Hide(false);
			});
	}
}
