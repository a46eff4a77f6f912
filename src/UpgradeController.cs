using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using GlobalEnum;

/// <summary>
/// UI component for handling disable status of base unit, material unit, favorite unit and unit in team.
/// </summary>
public class UpgradeController : MonoBehaviour
{
	#region field
	public UILabel ExpNeedLabel;
	public UILabel ExpAddLabel;
	public UILabel CostLabel;
	public UIProgressBar ExpBar;
	public UIButton UpgradeButton;

    public GameObject MissionCursor;

	public JSONArray UpgradeUnits; // array of material units (don't use List<string> since json object cannot be serialized properly)

	// private local variables
	private int ExpNeed = 0;
	private int ExpAdd = 0;
	private int Cost = 0;
	private int LevelBefore = 0;
	private int BaseCost = 0;
	private int FusedLevel = 0;
	private int EnhanceLevel = 0;
	private bool LevelMax = false;
	#endregion

	#region method
	/// <summary>
	/// Choose the base unit in unit_upgrade scene.
	/// </summary>
	public void Upgrade()
	{
		// Resets the material list; index 0 is filled by the base unit in UpgradeBase, and every
		// later entry is a material.
		UpgradeUnits = new JSONArray();
		UnitPanel.instance.InitChecker();
		// Experience and cost start from zero for each new selection, since Add and AddCharacter
		// only ever add to them.
		ExpAdd = 0;
		Cost = 0; 
	}

    /// <summary>
    /// Calculates the VIP discount.
    /// </summary>
    /// <returns>The VIP discount.</returns>
    /// <param name="cost">Original cost.</param>
    private int CalVIPDiscount(float cost)
    {
        // The discount is a fraction taken off the cost and floored, so a cost of 1250 with a 0.1
        // discount gives 1125.
        return Mathf.FloorToInt(Cost * (1 - GameManager.instance.UserObj.VIPEffect("upgrade_evo_discount")));
    }

	/// <summary>
	/// Render the label in gacha panel
	/// </summary>
	public void Paint()
	{
        // The cost label shows the discounted cost, while the stored Cost stays undiscounted so
        // adding and removing a unit can use plain sums.
        ExpAddLabel.text = "+" + Utils.NumberFormat(ExpAdd) + " XP";
		CostLabel.text = Utils.NumberFormat(CalVIPDiscount(Cost));
		ExpNeedLabel.text = Utils.NumberFormat(ExpNeed);

		if (EnhanceLevel > 0)
		{
			Utils.Show(transform.Find("Enhance").gameObject);
			transform.Find("Enhance/Label").GetComponent<UILabel>().text = string.Format("Enhance +{0}", EnhanceLevel);
		}
		else
		{
			Utils.Hide(transform.Find("Enhance").gameObject);
		}

		// The level row is shown only while the base can still level and the added experience
		// would raise its level.
		if (LevelMax || LevelBefore == FusedLevel)
		{
			Utils.Hide(transform.Find("Level").gameObject);
		}
		else
		{
			Utils.Show(transform.Find("Level").gameObject);
			// The colour tag makes the target level stand out, for example "Lv.12 > 15".
			transform.Find("Level/Label").GetComponent<UILabel>().text = string.Format("Lv.{0} > [22E027FF]{1}", LevelBefore, FusedLevel);
		}
	}

	/// <summary>
	/// set the base unit (the first one chosen) and bases on it, update the label
	/// </summary>
	/// <param name="StorageID">unit storage ID</param>
	public void UpgradeBase(int StorageID)
	{
		Unit baseUnit = GameManager.instance.UserObj.OUnit.Units[StorageID.ToString()];
		// The base unit goes into the checker first, so its StorageID sits at index 0 of both the
		// checker and UpgradeUnits.
		UnitPanel.instance.Checker.Add(StorageID);
		// Grid child 0 is the character icon; it is marked so the character cannot be picked while
		// a unit is the base.
		UnitPanel.instance.UnitController.UnitGrid.GetChild(0).GetComponent<CharacterIcon>().SetWarning("warning_character");
		UpgradeUnits.Add(StorageID.ToString());

		ExpNeed = baseUnit.ExpNeed;
		baseUnit.setExp(ExpBar); // show the current unit exp

		LevelBefore = baseUnit.Level;
		FusedLevel = LevelBefore;
		// The base cost per material is 100 per base level, so a level 12 base adds 1200 for each
		// material before the material's own level.
		BaseCost = baseUnit.Level * 100;

		//skill add
		EnhanceUnit();
		LevelMax = baseUnit.LevelMax;

		Paint();

		// The button is enabled only after a material is added, so an upgrade always has at least
		// two units.
		UpgradeButton.isEnabled = false; // have to set at least a material unit to enable upgrade button to make sure there is at least 2 units
	}

	/// <summary>
	/// Character base.
	/// </summary>
	public void CharacterBase()
	{
		Character character = GameManager.instance.UserObj.Character;

		ExpNeed = character.CurrentJob.ExpNeed;
		character.CurrentJob.SetJobExpBar(ExpBar);

		LevelBefore = character.CurrentJob.Level;
		FusedLevel = LevelBefore;
		// The same 100 per level rule applies, using the current job level of the character.
		BaseCost = LevelBefore * 100;

		//skill add
		EnhanceCharacter();
		LevelMax = GameManager.instance.UserObj.Character.ReachLevelMax;

		Paint();

		// Same rule as for a unit base: the button stays off until a material is added.
		UpgradeButton.isEnabled = false; // have to set at least a material unit to enable upgrade button to make sure there is at least 2 units

        // mission cursor
        if (MissionCursor.activeSelf)
        {
            Utils.Hide(MissionCursor);
        }
	}

	/// <summary>
	/// Unit upgrade first step - disable the unit which can not be the base unit
	/// </summary>
	public void UpgradeDisable()
	{
		GameObject[] UnitIcon = UnitPanel.instance.UnitController.UnitIcon;
		OUnit OU = GameManager.instance.UserObj.OUnit;

		// calculate the unit cards have same family id in your inventory
		Dictionary<int, int> count = new Dictionary<int, int>();
		// One wide enhance unit anywhere in the inventory lets any maxed unit still be enhanced.
		bool hasWideEnhance = false;

		foreach (Unit unit in OU.Units.Values)
		{
			if (unit.WideEnhance)
			{
				hasWideEnhance = true;
			}

			UnitData data = unit.Data;
			int FamilyID = data.FamilyID;
			if (!count.ContainsKey(FamilyID))
			{
				count.Add(FamilyID, 0);
			}
			// Counts units per family; a count of 1 means the unit is the only member of its
			// family and has no same family material.
			count[FamilyID]++;
		}

		// 處理所有UnitIcon
		for (int i = 0; i < UnitIcon.Length; i++)
		{
			UnitIcon current = UnitIcon[i].GetComponent<UnitIcon>();
			UnitData unitData = current.Data;

			// first reset every icon's warning status
			current.unsetWarning();
			current.unsetBase();
			Utils.Hide(current.RedCircleNumber); // float text, risk for spawning at wrong position

			if (unitData.Type == UnitType.NPC) // exclude NPC - sparklers
			{
				current.setWarning("warning_material_unit"); // set the warning image
			}
			else if (OU.Units[current.StorageID.ToString()].Level == unitData.LevelMax) // level reached max
			{
				// An enhance level of 10 or more counts as fully enhanced, so the unit gains
				// nothing as a base.
				if (OU.Units[current.StorageID.ToString()].EnhanceLevel >= 10) // can't enhance
				{
					current.setWarning("warning_level_maxed"); // set the warning image
				}
				else if (!hasWideEnhance && count[unitData.FamilyID] == 1) // can't enhance at all
				{
					current.setWarning("error_not_enough_material"); // set the error image
				}
			}
		}

		CharacterIcon Character = UnitPanel.instance.UnitController.UnitGrid.GetChild(0).GetComponent<CharacterIcon>();
		Character.UnSetWarning();
		Utils.Hide(Character.BaseLogo);

		// The character follows the same rules, but it can only be enhanced by wide enhance units
		// because it has no family.
		if (GameManager.instance.UserObj.Character.ReachLevelMax && GameManager.instance.UserObj.Character.CurrentJob.EnhanceLevel >= 10)
		{
			Character.SetWarning("warning_level_maxed"); // set the warning image
		}
		else if (!hasWideEnhance && GameManager.instance.UserObj.Character.ReachLevelMax)
		{
			Character.SetWarning("error_not_enough_material"); // set the error image
		}
	}

	/// <summary>
	/// hide all cursors when page = 0
	/// </summary>
	public void HideAllCursor()
	{
		// 處理所有UnitIcon
		GameObject[] UnitIcon = UnitPanel.instance.UnitController.UnitIcon;
		for (int i = 0; i < UnitIcon.Length; i++)
		{
			UnitIcon current = UnitIcon[i].GetComponent<UnitIcon>();
			Utils.Hide(current.Cursor);
		}
	}

	/// <summary>
	/// Unit upgrade second step - disable the unit which can not be the material unit
	/// </summary>
	/// <param name="BaseIsUnit">whether the base is a unit rather than the character</param>
	public void UpgradeAddDisable(bool BaseIsUnit)
	{
		GameObject[] UnitIcon = UnitPanel.instance.UnitController.UnitIcon;
		OUnit OU = GameManager.instance.UserObj.OUnit;

        bool isMission = false;

        // The cursor hint applies only while exactly one beginner mission is active and it is
        // mission 7.
        if (GameManager.instance.UserObj.Mission.HasKey("beginner") && GameManager.instance.UserObj.Mission["beginner"].AsObject.Count == 1)
        {
            JSONClass mission = GameManager.instance.UserObj.Mission["beginner"].AsObject.FirstValue.AsObject;
            isMission = (mission["codename"].AsString == "mission_beginner_7" ? true : false);
        }

		// 處理所有UnitIcon materials
		for (int i = 0; i < UnitIcon.Length; i++)
		{
			UnitIcon current = UnitIcon[i].GetComponent<UnitIcon>();

            // The cursor points at unit ID 24 as the material only during the character upgrade
            // and only until that unit is picked.
            if (isMission && current.UnitID == 24 && !UpgradeUnits.Contain(current.StorageID.ToString()) && UnitPanel.instance.currentState == UnitPanel.UnitStage.CHARACTER_UPGRADE)
            {
                Utils.Show(current.Cursor);
            }
            else
            {                
                Utils.Hide(current.Cursor);
            }

            // With a unit base, UpgradeUnits[0] is the base and is skipped; with the character
            // base, every entry is a material.
            if (BaseIsUnit && current.StorageID == UpgradeUnits[0].AsInt) // exclude base unit
            {
                continue;
            }
            // Units already chosen keep their selected state and get no warning.
            if (UpgradeUnits.Contain(current.StorageID.ToString())) // exclude unit materials in the checker
            {
                continue;
            }

            Unit matUnit = OU.Unit(current.StorageID);

            if (current.Data.Type == UnitType.NPC) // exclude NPC - sparklers
            {
                current.setWarning("warning_npc_unit"); // set the warning image
            }
            else if (OU.mountedToTeam(current.StorageID)) // exclude teams (which were set teammate)
            {
                current.setWarning("warning_unit_in_team"); // set the warning image
            }
			else if (matUnit.IsFavorite) // can't upgrade favorite unit
			{
				current.setWarning("warning_favorite_unit"); // set the warning image
			}
            else // other units
            {
                bool enable = true;

                // Below max level any material may be used; at max level only materials that raise
                // enhancement pass.
                if (LevelMax) // max level, only enhance left
                {
                    if (BaseIsUnit) // choose 1st base unit
                    {
						// A material of the same family as the base always adds enhancement, so it
						// passes this check even when its own enhance level is 0.
						if (OU.Unit(UpgradeUnits[0].AsInt).Data.FamilyID != matUnit.Data.FamilyID) // same unit type, can be used to enhance even it's max
                        {
							if (matUnit.EnhanceLevel <= 0 || !matUnit.WideEnhance) // special unit can be used to enhance
                            {
                                enable = false;
                            }
                        }

						// Once the base's enhance level plus the pending enhance reaches 10, no
						// more materials can be added.
						if (OU.Unit(UpgradeUnits[0].AsInt).EnhanceLevel + EnhanceLevel >= 10)
						{
							enable = false;
						}
                    }
                    else // choose 2nd character
                    {
						// The character has no family, so only wide enhance units with an enhance
						// level above 0 count.
						if (matUnit.EnhanceLevel <= 0 || !matUnit.WideEnhance) // other unit cannot be used to enhance character
						{
							enable = false;
						}
						else if (GameManager.instance.UserObj.Character.CurrentJob.EnhanceLevel + EnhanceLevel >= 10)
						{
							enable = false;
						}
                    }
                }

                if (enable)
                {
                    current.unsetWarning();
                }
                else
                {
                    current.setWarning("warning_cannot_use"); // set the warning image
                }
            }
		}
	}

	/// <summary>
	/// Upgrade third step - check the unit (pop up the number prompt)
	/// </summary>
	/// <param name="current">current is the unit chosen</param>
	public void Check(UnitIcon current)
	{
		// 規則限制
		if (UnitPanel.instance.Checker.Contains(current.StorageID)) // 取消
		{
			// Picking a unit that is already selected removes it.
			SoundManager.SFX.Play(SoundManager.SFX.Cancel);
			current.UpgradeRemove();
		}
		else if (UnitPanel.instance.Checker.size > GameManager.instance.GameData.Unit.UpgradeLimitSubUnit) // 超過upgrade_limit-1個unit
		{
			SoundManager.SFX.Play(SoundManager.SFX.Cancel);
			// 不做任何事
		}
		else // 選取
		{
			SoundManager.SFX.Play(SoundManager.SFX.Select);
			current.UpgradeAdd();
		}
	}

	/// <summary>
	/// Upgrade third step - check the unit (pop up the number prompt)
	/// </summary>
	/// <param name="current">current is the unit chosen</param>
	public void CheckCharacter(UnitIcon current)
	{
		// 規則限制
		if (UnitPanel.instance.Checker.Contains(current.StorageID)) // 取消
		{
			SoundManager.SFX.Play(SoundManager.SFX.Cancel);
			current.UpgradeRemove();
		}
		else if (UnitPanel.instance.Checker.size > GameManager.instance.GameData.Unit.UpgradeLimitSubUnit-1) // 超過upgrade_limit-1個unit
		{
			SoundManager.SFX.Play(SoundManager.SFX.Cancel);
			// 不做任何事
		}
		else // 選取
		{
			SoundManager.SFX.Play(SoundManager.SFX.Select);
			current.UpgradeAdd();
		}
	}

	/// <summary>
	/// Calculate the enhance by selected units when querying character
	/// </summary>
	private void EnhanceCharacter()
	{
		OUnit OU = GameManager.instance.UserObj.OUnit;
		EnhanceLevel = 0;
        // A character already at MaxEnhanceLevel gains no enhancement, so EnhanceLevel stays 0.
        if (GameManager.instance.UserObj.Character.CurrentJob.EnhanceLevel < GameManager.instance.GameData.Unit.MaxEnhanceLevel)
		{
			foreach (JSONNode id in UpgradeUnits)
			{
				Unit unit = OU.Unit(id);
				if (unit.WideEnhance)
				{
					EnhanceLevel += unit.EnhanceLevel;
				}
			}

            // The sum is capped at what is left to the cap: with a cap of 10 and a current level
            // of 8, the pending gain is at most 2.
            if (EnhanceLevel > GameManager.instance.GameData.Unit.MaxEnhanceLevel - GameManager.instance.UserObj.Character.CurrentJob.EnhanceLevel)
			{
                EnhanceLevel = GameManager.instance.GameData.Unit.MaxEnhanceLevel - GameManager.instance.UserObj.Character.CurrentJob.EnhanceLevel;
			}
		}
	}

	/// <summary>
	/// Calculate the enhance by selected units when querying unit
	/// </summary>
	private void EnhanceUnit()
	{
		OUnit OU = GameManager.instance.UserObj.OUnit;
		Unit baseUnit = OU.Unit(UpgradeUnits[0]);

		EnhanceLevel = 0;
		if (baseUnit.EnhanceLevel < GameManager.instance.GameData.Unit.MaxEnhanceLevel)
		{
			// Starts at 1 because UpgradeUnits[0] is the base unit.
			for (int i = 1; i < UpgradeUnits.Count; i++)
			{
				Unit unit = OU.Unit(UpgradeUnits[i]);
				
				// plus 1 if the unit is the same species
				if (baseUnit.Data.FamilyID == unit.Data.FamilyID)
				{
					// A same family material gives its own enhance level plus 1, so a material at
					// +2 adds 3.
					EnhanceLevel += unit.EnhanceLevel + 1;
				}
				else if (unit.WideEnhance)
				{
					EnhanceLevel += unit.EnhanceLevel;
				}
			}
            // The sum is capped so the base never passes MaxEnhanceLevel.
            if (EnhanceLevel > GameManager.instance.GameData.Unit.MaxEnhanceLevel - baseUnit.EnhanceLevel)
			{
                EnhanceLevel = GameManager.instance.GameData.Unit.MaxEnhanceLevel - baseUnit.EnhanceLevel;
			}

		}
	}

	/// <summary>
	/// Upgrade last step - add it into the checker and upgrade unit
	/// </summary>
	/// <param name="current">current is the unit chosen</param>
	public void Add(UnitIcon current)
	{
		UnitPanel.instance.Checker.Add(current.StorageID);
		UpgradeUnits.Add(new JSONData(current.StorageID));
		UnitPanel.instance.Index.Add(current.Index);

		OUnit OU = GameManager.instance.UserObj.OUnit;
		Unit baseUnit = OU.Unit(UpgradeUnits[0].AsInt);

		int give = OU.Unit(current.StorageID).ExpGive(baseUnit.Element);

        // At max level materials give no experience; they only add enhancement and cost.
        if (!LevelMax)
        {
		    ExpAdd += give;
        }
		ExpNeed = baseUnit.ExpNeedIfAddExp(ExpAdd);

        // The third day event takes 20% off each material cost, rounded, before the VIP discount:
        // (1200 + 500) * 0.8 = 1360.
        if (GameManager.instance.GameData.Event.ThreeDayEventID == 3)
        {
            Cost += Mathf.RoundToInt((BaseCost + current.Level * 100) * 0.8f); // day3 event
        }
        else
        {
            Cost += BaseCost + current.Level * 100;
        }

		baseUnit.setExp(ExpBar, ExpAdd);
		// The button needs enough money for the discounted total, the same figure the cost label
		// shows.
		UpgradeButton.isEnabled = GameManager.instance.UserObj.Money.Zeny >= CalVIPDiscount(Cost);
		FusedLevel = GameManager.instance.UserObj.OUnit.Unit(UpgradeUnits[0]).FusedLevel(ExpAdd);

		// Skill add
		EnhanceUnit();

		Paint();

		// update on checking
		UpgradeAddDisable(true);
	}

	/// <summary>
	/// Upgrade last step - add it into the checker and upgrade unit
	/// </summary>
	/// <param name="current">current is the unit chosen</param>
	public void AddCharacter(UnitIcon current)
	{
		Character character = GameManager.instance.UserObj.Character;

		UnitPanel.instance.Checker.Add(current.StorageID);
		UpgradeUnits.Add(new JSONData(current.StorageID));
		UnitPanel.instance.Index.Add(current.Index);

		OUnit OU = GameManager.instance.UserObj.OUnit;
        if (!LevelMax)
        {
		    // Character experience comes from ExpGiveCharacter, which does not depend on the base
		    // element.
		    ExpAdd += OU.Unit(current.StorageID).ExpGiveCharacter;
        }
		character.CurrentJob.SetJobExpBar(ExpBar, ExpAdd);
		ExpNeed = character.CurrentJob.ExpNeedIfAddExp(ExpAdd, character.CurrentJob.Data.Incline);

        if (GameManager.instance.GameData.Event.ThreeDayEventID == 3)
        {
            Cost += Mathf.RoundToInt((BaseCost + current.Level * 100) * 0.8f); // day3 event
        }
        else
        {
            Cost += BaseCost + current.Level * 100;
        }

		UpgradeButton.isEnabled = GameManager.instance.UserObj.Money.Zeny >= CalVIPDiscount(Cost);
		FusedLevel = character.CurrentJob.FusedLevel(ExpAdd);

		// Skill add
		EnhanceCharacter();

		Paint();

		// update on checking
		UpgradeAddDisable(false);
	}

	/// <summary>
	/// Remove the unit which is already in the checker
	/// </summary>
	/// <param name="number">The number of prompt in the middle of unit</param>
	public void Remove(int number)
	{
		OUnit OU = GameManager.instance.UserObj.OUnit;
		Unit baseUnit = OU.Unit(UpgradeUnits[0].AsInt);

		switch (UnitPanel.instance.currentState)
		{
			case UnitPanel.UnitStage.UNIT_UPGRADE_ADD:
            // Subtraction must use the same formula as Add so ExpAdd and Cost return to their
            // values before the unit was added.
            if (!LevelMax)
            {
				ExpAdd -= OU.Units[UnitPanel.instance.Checker[number].ToString()].ExpGive(OU.Unit(UpgradeUnits[0].AsInt).Element);
				baseUnit.setExp(ExpBar, ExpAdd);
				ExpNeed = baseUnit.ExpNeedIfAddExp(ExpAdd);
            }

            if (GameManager.instance.GameData.Event.ThreeDayEventID == 3)
            {
                Cost -= Mathf.RoundToInt((BaseCost + OU.Units[UnitPanel.instance.Checker[number].ToString()].Level * 100) * 0.8f); // day3 event
            }
            else
            {
                Cost -= BaseCost + OU.Units[UnitPanel.instance.Checker[number].ToString()].Level * 100;
            }

				// The checker and UpgradeUnits are trimmed together so their indices stay matched.
				UnitPanel.instance.Checker.RemoveAt(number);
				UpgradeUnits.Remove(number);

				// Checker index 0 is the base, so more than one entry means at least one material
				// remains.
				if (UnitPanel.instance.Checker.size > 1)
				{
					UpgradeButton.isEnabled = GameManager.instance.UserObj.Money.Zeny >= CalVIPDiscount(Cost);
				}
				else
				{
					UpgradeButton.isEnabled = false;
				}
				
				// Skill add
				EnhanceUnit();
				FusedLevel = GameManager.instance.UserObj.OUnit.Unit(UpgradeUnits[0]).FusedLevel(ExpAdd);

				// update on checking
				UpgradeAddDisable(true);
				break;
			case UnitPanel.UnitStage.CHARACTER_UPGRADE:
				Character character = GameManager.instance.UserObj.Character;

                if (!LevelMax)
                {
    				// In this state the checker has no base, so the entry is at number - 1.
    				ExpAdd -= OU.Unit(UnitPanel.instance.Checker[number - 1]).ExpGiveCharacter;
    				character.CurrentJob.SetJobExpBar(ExpBar, ExpAdd);
    				ExpNeed = character.CurrentJob.ExpNeedIfAddExp(ExpAdd, character.CurrentJob.Data.Incline);
                }

                if (GameManager.instance.GameData.Event.ThreeDayEventID == 3)
                {
                    Cost -= Mathf.RoundToInt((BaseCost + OU.Units[UnitPanel.instance.Checker[number - 1].ToString()].Level * 100) * 0.8f); // day3 event
                }
                else
                {
                    Cost -= BaseCost + OU.Units[UnitPanel.instance.Checker[number - 1].ToString()].Level * 100;
                }

				UnitPanel.instance.Checker.RemoveAt(number - 1);
				UpgradeUnits.Remove(number - 1);

				// With the character base any entry is a material, so one entry is enough to
				// enable the button.
				if (UnitPanel.instance.Checker.size > 0)
				{
					UpgradeButton.isEnabled = GameManager.instance.UserObj.Money.Zeny >= CalVIPDiscount(Cost);
				}
				else
				{
					UpgradeButton.isEnabled = false;
				}

				// Skill add
				EnhanceCharacter();
				FusedLevel = character.CurrentJob.FusedLevel(ExpAdd);

				// update on checking
				UpgradeAddDisable(false);
				break;
		}
		Paint();

		// Counter counts the selected icons plus one, so size is the number of selected materials.
		int size = UnitPanel.instance.Counter - 1; // the unselected icon
		GameObject[] UnitIcon = UnitPanel.instance.UnitController.UnitIcon;

		if (number < size)
		{
			// Icons after the removed one are numbered again so the numbers on the icons stay in a
			// row with no gap.
			for (int i = number; i < size; i++)
			{
				UnitIcon[UnitPanel.instance.Index[i]].GetComponent<UnitIcon>().setNumber(i);
			}
		}
		UnitPanel.instance.Index.RemoveAt(number - 1);
		UnitPanel.instance.Counter--;
	}

	/// <summary>
	/// report, whether there's any rare unit(exclude base unit)
	/// </summary>
	/// <value><c>true</c> if found rare unit; otherwise, <c>false</c>.</value>
	public bool FoundRareUnit
	{
		get
		{
			bool found = false;
			
			//Skill add
			for (int i = 1; i < UpgradeUnits.Count; i++)
			{
				// Rarity 3 and above counts as rare; lower rarities are skipped.
				if (GameManager.instance.UserObj.OUnit.Unit(UpgradeUnits[i].AsInt).Rarity < 3) // ur
				{
					continue;
				}
                found = true;
			}
			return found;
		}
	}

	/// <summary>
	/// report, whether there's any rare unit(exclude character)
	/// </summary>
	/// <value><c>true</c> if found rare character; otherwise, <c>false</c>.</value>
	public bool FoundRareCharacter
	{
		get
		{
			bool found = false;

			//Skill add
			for (int i = 0; i < UpgradeUnits.Count; i++)
			{
				if (GameManager.instance.UserObj.OUnit.Unit(UpgradeUnits[i].AsInt).Rarity < 3) // ur
				{
					continue;
				}
				found = true;
			}
			return found;
		}
	}

	/// <summary>
	/// Upgrade using confirmation - send the upgrade request, send the checker unit IDs when confirm
	/// </summary>
	public void Commit()
	{
		// The whole list, base first when a unit is the base, is sent as one JSON string.
		RequestHelper.sendRequest(ConfigUrl.UnitUpgrade, (JSONNode data) => {
			UnitPanel.instance.UnitFuse.ResultData = data;
		},
		                          new JSONClass() {
			{"json", UpgradeUnits.ToString()}
		});
		// The result screen is called right after the request is sent, so it may run before
		// ResultData is set.
		UnitPanel.instance.UnitFuse.UpgradeResult();
	}

	/// <summary>
	/// Characters the upgrade commit.
	/// </summary>
	public void CommitCharacter()
	{
		RequestHelper.sendRequest(ConfigUrl.CharacterUpgrade, (JSONNode data) => {
			UnitPanel.instance.UnitFuse.ResultData = data;
		},
		                          new JSONClass() {
			{"json", UpgradeUnits.ToString()}
		});
		UnitPanel.instance.UnitFuse.CharacterUpgradeResult();
	}
	#endregion
}
