/*
 * Flags which units in the unit panel can't be awakened by putting a warning on each ineligible
 * icon and on the character icon. It works through the GameManager and UnitPanel singletons, so
 * GameManager.instance must exist before Awake runs.
 */
using UnityEngine;
using System;

public class AwakeController : MonoBehaviour {
	[HideInInspector] public Unit BaseUnit;
	private GameStruct Config;

	// Use this for initialization
	void Awake () {
		Config = GameManager.instance.GameData;
	}

	void Hide() {
		Utils.Hide(gameObject);
	}

	public void Prepare() {
		Debug.LogError ("TODO: Prepare");
	}

	public void DisableUnit() {
		var units = UnitPanel.instance.UnitController.UnitIcon;
		for (int i = 0; i < units.Length; i++) {
			UnitIcon icon = units[i].GetComponent<UnitIcon>();
			// Clearing first keeps a warning from an earlier pass off an icon that is now
			// eligible.
			icon.unsetWarning();
			// Only the first matching check sets a warning: a rarity-3 material unit shows
			// warning_material_unit, and a rarity-5 unit at awake level 5 shows
			// warning_awake_maxed.
			if (GameManager.instance.UserObj.OUnit.Unit(icon.StorageID).Data.Type == GlobalEnum.UnitType.MATERIAL) {
				icon.setWarning("warning_material_unit");
			} else if (GameManager.instance.UserObj.OUnit.Unit(icon.StorageID).Rarity < 5) {
				icon.setWarning("warning_cannot_awake");
			} else if (GameManager.instance.UserObj.OUnit.Unit(icon.StorageID).AwakeLevel >= 5) {
				icon.setWarning("warning_awake_maxed");
			}
		}

		// The grid's first child is read as the character icon, which always gets a warning.
		CharacterIcon characterIcon = UnitPanel.instance.UnitController.UnitGrid.GetChild(0).GetComponent<CharacterIcon>();
		characterIcon.UnSetWarning();
		characterIcon.SetWarning("warning_character");
	}
}
