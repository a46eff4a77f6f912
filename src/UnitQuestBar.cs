using UnityEngine;
using System;
#region Firebase
using Firebase.Messaging;
using Firebase.Analytics;
#endregion


/// <summary>
/// One unit's quest entry: cost, battle count, tiers, reward icon and boss; a tap opens battle
/// preparation.
/// </summary>
public class UnitQuestBar : MonoBehaviour {
    public UILabel NameLabel;
    public UILabel APLabel;
    public UILabel BattleCountLabel;
    public UISprite BonusImage;
    public UISprite Star;
    public Transform Tier;
    public UI2DSprite BossImage;
    public GameObject NewQuestLogo;

    private string UnitID;

    public void RenderByUnitID (string id, bool isNew) {
        UnitID = id;
        UnitData Unit = GameManager.instance.UnitData.@get(id);
        // Quest cost, battle count and tier limit come from the config row keyed by the unit's
        // rarity.
        ConfigUnitQuest Config = GameManager.instance.GameData.Unit.UnitQuest[Unit.Rarity.ToString()];
        NameLabel.text = Unit.Name;
        APLabel.text = Config.AP.ToString();
        BattleCountLabel.text = "Battle " + Config.Battle.ToString();
        NewQuestLogo.SetActive(isNew);
        SetStar(Unit.Rarity);
        // Tier children must be named by their number. Tiers above the config limit are hidden,
        // and those up to the player's current tier show as done. Example: limit 3, current 1
        // shows tiers 1 to 3, with only tier 1 marked done.
        foreach(Transform Child in Tier) {
			if(int.Parse(Child.gameObject.name) > Config.Tier) {
				Utils.Hide(Child.gameObject);
			}
			else {
				Utils.Show(Child.gameObject);
				if(int.Parse(Child.gameObject.name) > GameManager.instance.UserObj.OUnit.Quests[id].CurrentTier) {
            	    Utils.Hide(Child.FindChild("Done").gameObject);
            	}
            	else {
            	    Utils.Show(Child.FindChild("Done").gameObject);
            	}
			}
        }

        SimpleJSON.JSONClass Reward = Unit.Quest[GameManager.instance.UserObj.OUnit.Quests[id].Current].Reward;
        // Point and gem rewards share one icon. Any type not listed here throws rather than
        // showing a wrong icon.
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
                // Unit rewards with rarity above 3 get the SSR icon.
                if(GameManager.instance.UnitData.@get(Reward["id"]).Rarity > 3) {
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
                throw new UnityException("Unknown Bonus Type:" + Unit.Quest[GameManager.instance.UserObj.OUnit.Quests[id].Current].Reward["type"]);
        }
    }

    public void SetBossImage (Sprite img) {
        BossImage.sprite2D = img;
        // The boss image is drawn one depth below the new-quest logo so the logo stays on top.
        BossImage.depth = NewQuestLogo.GetComponent<UISprite>().depth - 1;
    }

    public void SetStar (int count) {
        Star.gameObject.SetActive(true);
        Star.spriteName = "star_" + count;
    }

    void OnClick () {
        SoundManager.SFX.Play(SoundManager.SFX.Menu);
        PlayerPrefs.SetString("unit_quest_id", UnitID);
        VortexPanel.instance.currentState = VortexPanel.VortexState.Prepare;
        Loader.preparePanel(VortexPanel.instance.vortexQuestContainer.QuestScrollView.gameObject, delegate () {			
            // The AP cost is read back from the label set in RenderByUnitID, so that label must
            // hold only the number.
            PreparePanel.instance.Enter(PreparePanel.DungeonType.UNIT_QUEST, int.Parse(APLabel.text));
            MenuBarController.instance.Hide(false);
        });
    }
}
