/*
 * Fills one stage bar from one of four sources and, on a tap, opens battle preparation with what
 * the bar stored. Every Render method sets DungeonType before anything reads it: SetBossImage uses
 * it to pick the boss's depth, and OnClick uses it to choose a path. Unit quests keep the unit id
 * in PlayerPrefs "unit_quest_id" and read the AP back from APLabel. Event-style bars push the
 * navigation, save "event_enter_id" and pass BarData.AP. Bonus sprites mostly come from
 * GetBonusSpriteName, whose throw on an unknown type the event renderers catch, log and report to
 * the server.
 */
using UnityEngine;
using SimpleJSON;
using System;

/// <summary>
/// One selectable stage bar of the quest lists (prefab Quest/QuestBarGlobal): an event stage, a
/// unit quest, a damage contest or a special event stage. The Render methods store the ID,
/// dungeon type and bar data that OnClick passes to battle preparation.
/// </summary>
public class QuestBarGlobal : MonoBehaviour {

	public UI2DSprite Boss;
	public GameObject IconNew;
	public GameObject IconClear;
	public UILabel APLabel;
	public UILabel AP;
	public UILabel NameLabel;
	public UILabel BattleCountLabel;
	public UISprite BonusImage;
	public UISprite Star;
	public Transform Tier;
	
	public EventBarData BarData;
	
	/// <summary>
	/// Set by whichever Render method ran last; if none ran, it stays QUEST, the enum's first
	/// value.
	/// </summary>
	private PreparePanel.DungeonType DungeonType;
	/// <summary>
	/// For damage contest and special event bars this is parsed from the GameObject's name, so
	/// those bars must be named by their number or int.Parse throws.
	/// </summary>
	private int ID;
	private string UnitID;

	public void RenderByEventID(int id, EventBarData Data){
		ID = id;
		BarData = Data;
		DungeonType = PreparePanel.DungeonType.EVENT;
		// A stage counts as cleared when its id, as text, is in the vortex data's "complete"
		// array; cleared bars never show a bonus.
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
	/// Item bonuses use that item's own BonusIcon looked up by "id"; other types map through
	/// GetBonusSpriteName. A failure is logged and reported rather than rethrown, so the bar still
	/// renders, with the image left as it was and still shown.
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
	/// Maps a bonus type to its sprite, for example "karma" to "stardust". Any type not listed
	/// throws, and the calling renderers catch it.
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
		ID = int.Parse(gameObject.name);
		NameLabel.text = data["name"].AsString;
		DungeonType = PreparePanel.DungeonType.DAMAGE_CONTEST;
		BarData = new EventBarData(data);
		BattleCountLabel.text = Localization.Get("battle") + " " + data["battle_count"].AsString;
		SetBossImage(IconManager.instance.Get(GameManager.instance.UnitData.get(data["boss_ref_id"].AsInt).CodeName, "unit"));
		SetAPColor(data["ap"].AsInt);
		
		if (complete) {
			Utils.Show(IconClear);
			Utils.Hide(IconNew);
			Utils.Hide(BonusImage.gameObject);
		}else {
			Utils.Hide(IconClear);
			Utils.Show(IconNew);
			// The bonus image is shown only when the stage's bonus has a sprite.
			try {
  				BonusImage.spriteName = GetBonusSpriteName(data["bonus"]["type"].AsString);
				Utils.Show(BonusImage.gameObject);
  			} catch (Exception ex) {
				Utils.Hide(BonusImage.gameObject);
  				Debug.LogException(ex);
  				Utils.SendErrorToServer(ex.Message, null, null, "", null, "");
  			}
		}
	}

	public void SetDamageContestScore(JSONNode data) {
		Utils.Show(transform.FindChild("DamageContestContainer").gameObject);
		// Highest and total are written with thousands separators ("n0"), or as "-" when the value
		// is zero or less.
		transform.FindChild("DamageContestContainer/Detail").GetComponent<UILabel>().text = Localization.Get("dmg_contest_quest_var_var", data["highest"].AsInt > 0 ? data["highest"].AsInt.ToString("n0") : "-", data["total"].AsInt > 0 ? data["total"].AsInt.ToString("n0") : "-");
		return;
	}

	/// <summary>
	/// Works like RenderDamageContest; only the dungeon type differs.
	/// </summary>
	public void RenderEventSP(JSONNode data, bool complete) {
		ID = int.Parse(gameObject.name);
		NameLabel.text = data["name"].AsString;
		DungeonType = PreparePanel.DungeonType.EVENT_SP;
		BarData = new EventBarData(data);
		BattleCountLabel.text = Localization.Get("battle") + " " + data["battle_count"].AsString;
		SetBossImage(IconManager.instance.Get(GameManager.instance.UnitData.get(data["boss_ref_id"].AsInt).CodeName, "unit"));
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
				Utils.Show(BonusImage.gameObject);
  			} catch (Exception ex) {
				Utils.Hide(BonusImage.gameObject);
  				Debug.LogException(ex);
  				Utils.SendErrorToServer(ex.Message, null, null, "", null, "");
  			}
		}
	}
	
	public void SetBossImage(Sprite img) {
		Boss.sprite2D = img;
		// Unit quest bars draw the boss one below IconNew's depth and keep its size. Other bars
		// draw it under IconClear and size it to 120x120.
		if (DungeonType == PreparePanel.DungeonType.UNIT_QUEST) {
			Boss.depth = IconNew.GetComponent<UISprite>().depth - 1;
			return;
		}
		Boss.depth = IconClear.GetComponent<UISprite>().depth - 1;
		Boss.SetDimensions(120, 120);
	}
	
	public void SetAPColor(int NeedAP){
		// Red means the stage costs more than the player's maximum AP, so it can never be paid;
		// otherwise the label is gold. The label text written here is what OnClick reads.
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
	
	public void RenderByUnitID (string id, bool isNew) {
		UnitID = id;
		DungeonType = PreparePanel.DungeonType.UNIT_QUEST;
		UnitData Unit = GameManager.instance.UnitData.get(id);
		// The config is looked up by rarity as text, for example rarity 4 by "4".
		ConfigUnitQuest Config = GameManager.instance.GameData.Unit.UnitQuest[Unit.Rarity.ToString()];
		NameLabel.text = Unit.Name;
		APLabel.text = Config.AP.ToString();
		BattleCountLabel.text = "Battle " + Config.Battle.ToString();
		IconNew.SetActive(isNew);
		SetStar(Unit.Rarity);
		// Tier children are named by number. With Config.Tier 3 and CurrentTier 1, child 1 shows
		// "Done", children 2 and 3 show without it, and 4 and up are hidden.
		foreach(Transform Child in Tier) {
			if(int.Parse(Child.gameObject.name) > Config.Tier) {
				Utils.Hide(Child.gameObject);
			}
			else {
				Utils.Show(Child.gameObject);
				// Quests must hold this unit id, or the lookup throws.
				if(int.Parse(Child.gameObject.name) > GameManager.instance.UserObj.OUnit.Quests[id].CurrentTier) {
					Utils.Hide(Child.FindChild("Done").gameObject);
				}
				else {
					Utils.Show(Child.FindChild("Done").gameObject);
				}
			}
		}

		// The reward of the quest step the player is currently on picks the bonus sprite.
		SimpleJSON.JSONClass Reward = Unit.Quest[GameManager.instance.UserObj.OUnit.Quests[id].Current].Reward;
		switch ((string)Reward["type"]) {
			case "point":
			case "gem":
				BonusImage.spriteName = "gem_75x75";
				break;
			case "karma":
				BonusImage.spriteName = "stardust_75x75";
				break;
			case "money":
				BonusImage.spriteName = "zeny_75x75";
				break;
			case "skill":
				BonusImage.spriteName = "skill_75x75";
				break;
			case "race":
				BonusImage.spriteName = "race_75x75";
				break;
			case "item":
				BonusImage.spriteName = "item_75x75";
				break;
			case "unit":
				// A unit reward of rarity 4 or more gets the SSR sprite; rarity 3 or less gets the
				// R sprite.
				if(GameManager.instance.UnitData.get(Reward["id"]).Rarity > 3) {
					BonusImage.spriteName = "unit_ssr_75x75";
				}
				else {
					BonusImage.spriteName = "unit_r_75x75";
				}
				break;
			case "enhance_equip":
				BonusImage.spriteName = "enhance_75x75";
				break;
			case "secret_shop":
				BonusImage.spriteName = "secretshop_75x75";
				break;
			default:
				// Unlike the event bars, an unknown reward type here is not caught.
				throw new UnityException("Unknown Bonus Type:" + Unit.Quest[GameManager.instance.UserObj.OUnit.Quests[id].Current].Reward["type"]);
		}
	}

	public void SetStar (int count) {
		Star.gameObject.SetActive(true);
		Star.spriteName = "star_" + count;
	}

	void OnClick() {

		SoundManager.SFX.Play(SoundManager.SFX.Menu);

		if (DungeonType == PreparePanel.DungeonType.UNIT_QUEST) {
			PlayerPrefs.SetString("unit_quest_id", UnitID);
		} else {
			Navigation.instance.GoTo();
		}
		VortexPanel.instance.currentState = VortexPanel.VortexState.Prepare;
		
		// The callback uses PreparePanel.instance, so it relies on the loaded panel's Awake having
		// run.
		Loader.preparePanel(VortexPanel.instance.vortexQuestContainer.QuestScrollView.gameObject, 
			() => {
					if (DungeonType == PreparePanel.DungeonType.UNIT_QUEST) {
						// The unit quest AP comes back from the label text, which RenderByUnitID
						// set from Config.AP.
						PreparePanel.instance.Enter(DungeonType, int.Parse(APLabel.text));
						MenuBarController.instance.Hide(false);
						return;
					}
					PlayerPrefs.SetString("event_enter_id", "" + ID);
					
					PreparePanel.instance.Enter(DungeonType, BarData.AP);
					MenuBarController.instance.Hide(false);
			});
	}
}
