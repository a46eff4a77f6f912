/*
 * Runs the unit evolution screen. Evolve picks the selected unit and the form it evolves into.
 * Render draws the base unit, a dimmed preview of the new form and the material slots. Paint fills
 * the stat labels and runs Check, which enables the evolve button only when level, materials and
 * zeny all pass. Prepare checks the materials again against mounted units before switching to the
 * fuse stage. Commit sends the evolve request and stores the response once the result image has
 * loaded. Evolve must run first, since the other methods read BaseUnit and NewUnit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;
using Firebase.Analytics;

public class EvolveController : MonoBehaviour {
	public UILabel NameLabel;
	public UILabel LevelLabel;
	public UILabel HPLabel;
	public UILabel ATKLabel;
	public UILabel DEFLabel;
	public UILabel RECLabel;
	public UILabel CurrentCostLabel;
	public UILabel NextCostLabel;
	public UILabel ConditionLabel;
	public UILabel CostLabel;
	public UISprite UnitStar;
	public UIButton ButtonEvo;
	public GameObject[] MaterialList;
	public ImageHelper BaseUnitImage;
	public GameObject NewUnitImage;
	
	[HideInInspector]
	public string OldName;
	[HideInInspector]
	public Unit BaseUnit;
	[HideInInspector]
	public UnitData NewUnit;
	/// <summary>
	/// Render fills these from the first five MaterialList entries, and GetSuggestMaterialDrop
	/// reads them back by slot index.
	/// </summary>
	private MaterialIcon[] MaterialIconScript = new MaterialIcon[5];
	
	public void Evolve () {
		// Set Data
		BaseUnit = GameManager.instance.UserObj.OUnit.Unit(UnitPanel.instance.UnitSelecting);
		NewUnit = GameManager.instance.UnitData.get(BaseUnit.Data.EvolveTo.Value);
		// The button starts disabled, and only the last branch of Check turns it on, so any failed
		// condition leaves it off.
		ButtonEvo.isEnabled = false;
		
		Render();
		Paint();
	}
	
	private void Render() {
		// Reset
		Utils.Hide(MaterialList);
		
		// Render Base Unit
		UnitIcon unitIconScript = BaseUnitImage.GetComponent<UnitIcon>();
		unitIconScript.setBorder(BaseUnit.Element);
		UnitStar.spriteName = "star_" + BaseUnit.Data.Rarity;
		UI2DSprite baseUnitSprite = BaseUnitImage.GetComponent<UI2DSprite>();
		baseUnitSprite.depth = 9;
		baseUnitSprite.sprite2D = IconManager.instance.Get(BaseUnit.Data.CodeName, "unit");
		
		// Render New Unit
		Utils.Hide(NewUnitImage);
		// The load is asynchronous, so NewUnitImage stays hidden until the callback runs
		// LoadUnitNewCompleted.
		gameObject.GetComponent<ImageHelper>().Load("unit/" + NewUnit.CodeName + ".unity3d", new List<string> {"info"}, NewUnitImage,
			(Dictionary<string, Sprite> sprites) => {
				LoadUnitNewCompleted();
			}
		);
		
		// Render Meterials
		UnitPanel.instance.InitChecker();
		for (int i = 0; i < 5; i++) {
			MaterialIconScript[i] = MaterialList[i].GetComponent<MaterialIcon>();
			MaterialIconScript[i].HideAll();
		}
		// k is the slot index in material order, so a non-UNIT material still uses up a slot but
		// its icon stays hidden.
		int k = 0;
		foreach (MaterialData m in NewUnit.EvolveMaterial) {
			MaterialIcon icon = MaterialIconScript[k];
			if (m.Type == GlobalEnum.MaterialType.UNIT) {
				// The last argument tells the icon that the base unit shares this ID, because
				// CountID includes the base unit itself.
				icon.Found(
					m.ID,
					GameManager.instance.UserObj.OUnit.CountID(m.ID),
					NewUnit.TotalEvoMaterial[m.ID],
					BaseUnit.ID == m.ID
				);
				UnitPanel.instance.Checker.Add(m.ID);
				UnitData material = GameManager.instance.UnitData.ByID[m.ID.ToString()];
				GameObject unitMaterialImage = MaterialList[k].transform.GetChild(0).gameObject;
				UI2DSprite materialSprite = unitMaterialImage.GetComponent<UI2DSprite>();
				materialSprite.depth = 3;
				materialSprite.sprite2D = IconManager.instance.Get(material.CodeName, "unit");
				Utils.Show(unitMaterialImage);
			}
			k++;
		}
		Utils.Show(MaterialList);
	}
	
	private void LoadUnitNewCompleted() {
		Utils.Show(NewUnitImage);
		NewUnitImage.transform.localPosition = new Vector3(0,50,0);
		NewUnitImage.transform.localScale = Vector3.one * 0.66f;
		// Shows the new form as a translucent dark silhouette instead of its full colours.
		NewUnitImage.GetComponent<UI2DSprite>().color = new Color(0,0,0,0.63523f);
	}
	
	/// <summary>
	/// Conditions are checked in order and only the first failure's message is shown. A null
	/// EvolveMaterial skips the material check.
	/// </summary>
	private void Check(Unit baseUnit, UILabel condition) {
		if (!baseUnit.LevelMax) {
			condition.text = Localization.Get("must_be_level_max");
			condition.color = Color.red;
			
		} else if (NewUnit.EvolveMaterial != null && !MaterialCheck(NewUnit.EvolveMaterial)) {
			condition.text = Localization.Get("error_not_enough_material");
			condition.color = Color.red;
			
		} else if (GameManager.instance.UserObj.Money.Zeny < CalVIPDiscount(baseUnit.Data.EvolveCost)) {
			condition.text = Localization.Get("error_not_enough_zeny");
			condition.color = Color.red;
			
		} else {
			ButtonEvo.isEnabled = true;
			condition.text = Localization.Get("ready_to_evolve");
			condition.color = Color.green;
		}
	}
	
	private bool MaterialCheck(MaterialData[] Materials) {
		for (int i = 0;i < Materials.Length;i++) {
			switch(Materials[i].Type) {
			case GlobalEnum.MaterialType.UNIT :
				
				// Requir Units
				int MaterialUserCount = GameManager.instance.UserObj.OUnit.CountID(Materials[i].ID);
				// The base unit is consumed by evolving, so it can't count as its own material.
				// For example, owning 3 of ID 10 with the base unit also ID 10 gives 2, which
				// fails if 3 are required.
				if (Materials[i].ID == BaseUnit.ID) {
					MaterialUserCount -= 1;
				}
				if (MaterialUserCount < NewUnit.TotalEvoMaterial[Materials[i].ID]) {
					return false;
				}
				break;
			// Any type other than UNIT is reported to the server and fails the whole check.
			default :
				Utils.SendErrorToServer("Unknown Material Type: " + Materials[i].Type.ToString());
				return false;
			}
		}
		return true;
	}
	
	private void Paint() {
		NameLabel.text = BaseUnit.Name;
		LevelLabel.text = BaseUnit.LabelLevel;
		HPLabel.text = BaseUnit.LabelHP;
		ATKLabel.text = BaseUnit.LabelATK;
		DEFLabel.text = BaseUnit.LabelDEF;
		RECLabel.text = BaseUnit.LabelREC;
		CurrentCostLabel.text = Localization.Get("cost_bp") + ": " + BaseUnit.Cost;
		NextCostLabel.text =  Localization.Get("cost_bp") + ": " + NewUnit.Cost;
		// The cost is formatted with group separators, and that separator character is replaced
		// with a comma so the label reads the same in every locale.
		CostLabel.text = this.CalVIPDiscount(BaseUnit.Data.EvolveCost).ToString("n0").Replace("٬", ",");
		Check(this.BaseUnit,ConditionLabel);
	}
	
	private int CalVIPDiscount(int cost) {
		// The VIP effect is a fraction taken off the cost. For example, a cost of 1000 with an
		// effect of 0.15 gives floor(850) = 850.
		return Mathf.FloorToInt(cost * (1-GameManager.instance.UserObj.VIPEffect("upgrade_evo_discount")));
	}
	
	public void DisableUnit() {
		UnitPanel.instance.UnitController.UnitGrid.GetChild(0).GetComponent<CharacterIcon>().SetWarning("warning_character");
		GameObject[] unitList = UnitPanel.instance.UnitController.UnitIcon;
		OUnit userUnit = GameManager.instance.UserObj.OUnit;
		for (int i = 0;i < unitList.Length;i++) {
			UnitIcon unitScript = unitList[i].GetComponent<UnitIcon>();
			unitScript.unsetWarning();
			// The warnings are set one after another for each icon, so a unit with no evolution
			// target gets warning_cannot_evolve and then warning_max_form, unless its FamilyID is
			// 0.
			if (userUnit.Unit(unitScript.StorageID).Data.EvolveTo != null) {
				if (GameManager.instance.UnitData.get(userUnit.Unit(unitScript.StorageID).Data.EvolveTo.Value).EvolveMaterial == null) {
					unitScript.setWarning("warning_cannot_evolve");
				}
			} else {
				unitScript.setWarning("warning_cannot_evolve");
			}
			if (userUnit.Unit(unitScript.StorageID).Data.FamilyID == 0) {
				unitScript.setWarning("warning_cannot_evolve");
			} else if (userUnit.Unit(unitScript.StorageID).Data.EvolveTo == null) {
				unitScript.setWarning("warning_max_form");
			}
		}
	}
	
	public void Prepare() {
		SoundManager.SFX.Play(SoundManager.SFX.Menu);
		// Owning too many units blocks evolution before any material check runs.
		if (GameManager.instance.UserObj.OUnit.OverCap) {
			OverCapPanel.instance.Show(OverCapPanel.Type.UNIT);
			return;
		}
		
		List<int> mountedUnit;
		foreach (MaterialData m in NewUnit.EvolveMaterial) {
			// The base unit's storage ID is added to the excluded list so CountExclude never
			// offers the base unit as its own material.
			mountedUnit = GameManager.instance.UserObj.OUnit.UnitsMounted;
			if (!mountedUnit.Contains(BaseUnit.StorageID)) {
				mountedUnit.Add(BaseUnit.StorageID);
			}
			// If any material needs more copies than remain outside the excluded units, a message
			// is shown and the stage doesn't change.
			if (NewUnit.TotalEvoMaterial[m.ID] > GameManager.instance.UserObj.OUnit.CountExclude(m.ID, mountedUnit)) {
				MessageBoxPanel.instance.Show(
					Localization.Get("error_cannot_evolve_now"),Localization.Get("some_meterail_is_fatorited_or_being_in_team")
				);
				return;
			}
		}
		
		UnitPanel.instance.Show(UnitPanel.UnitStage.UNIT_EVOLVE_PREPARE);
		UnitPanel.instance.UnitFuse.PrepareEvolve();
		Navigation.instance.Hide();
		Utils.Hide(this.gameObject);
	}
	
	public void Commit() {
		// The base name is saved before the request, while BaseUnit still describes the old form.
		OldName = BaseUnit.Name + " LV.MAX";
		RequestHelper.sendRequest(ConfigUrl.UnitEvolve(BaseUnit.StorageID),(JSONNode data) => {
				FirebaseAnalytics.LogEvent("unit_earn",new Parameter[] {
					new Parameter("how","upgrade"),
					new Parameter("rarity",(long)GameManager.instance.UnitData.get(data["id"].AsInt).Rarity)
				});
				this.SendRequestUnitEvolveComplete(data);
			}
		);
		// EvoResult runs right after the request is sent, not in its callback, so ResultData is
		// only set later in LoadUnitFuseCompleted.
		UnitPanel.instance.UnitFuse.EvoResult();
	}
	
	private void SendRequestUnitEvolveComplete(JSONNode data) {
		UnitPanel.instance.UnitFuse.TargetImage.GetComponent<ImageHelper>().Load(
			"unit/" + GameManager.instance.UnitData.get(data["id"].AsInt).CodeName + ".unity3d",
			"info",(Dictionary<string, Sprite> aSprite) => {
				LoadUnitFuseCompleted(data);
			}
		);
	}
	
	private void LoadUnitFuseCompleted(JSONNode data) {
		UnitPanel.instance.UnitFuse.ResultData = data;
		// If the evolved unit was in a team, the flag tells the unit panel to refresh team data.
		if (GameManager.instance.UserObj.OUnit.mountedToTeam(BaseUnit.StorageID)) {
			UnitPanel.instance.TeamRefresh = true;
		}
	}
	
	public void GetSuggestMaterialDrop (GameObject materialObj) {
		// The slot index comes from the clicked object's name, which must parse as an integer.
		if (MaterialIconScript[int.Parse(materialObj.name)].CurrentState == MaterialIcon.MaterialState.KNOWN
			&& NewUnit.EvolveMaterial[int.Parse(materialObj.name)].Type == GlobalEnum.MaterialType.UNIT) {
			
			UnitData material = NewUnit.EvolveMaterial[int.Parse(materialObj.name)].Data;
			// When the base unit's rarity is above 2, a hint is given only if the material's ID is
			// in Unlocks.
			if (this.BaseUnit.Data.Rarity > 2 && !GameManager.instance.UserObj.OUnit.Unlocks.ContainsKey(material.ID.ToString())) {
				return;
			}
			string dungeonDrop		= GameManager.instance.UserObj.SuggestDungeonDropUnit(material);
			string eventDrop		= GameManager.instance.UserObj.SuggestEventDropUnit(material);
			// Builds colour-tagged markup, with the dungeon source and the event source in
			// different colours. The newline is added only when both are present, and the text is
			// empty when neither is.
			string suggestWay 		= (
				dungeonDrop == string.Empty ? string.Empty : 
				"[ef4623][b]" + dungeonDrop + "[/b][-]")
				+ (dungeonDrop != string.Empty && eventDrop != string.Empty ? "\n" : string.Empty) +
				(eventDrop == string.Empty ? string.Empty : 
				"[5bc3fc][b]" + eventDrop + "[/b][-]")
			;
			MessageBoxPanel.instance.Show(Localization.Get("you_can_find_this_material_from"), suggestWay, MessageBoxPanel.Type.OK, null, null, true);
		}
	}

	public void Clean() {
		NewUnitImage.GetComponent<UI2DSprite>().sprite2D = null;
		// The preview sprite reference is cleared first so that UnloadUnusedAssets can release it.
		Resources.UnloadUnusedAssets();
	}
}
