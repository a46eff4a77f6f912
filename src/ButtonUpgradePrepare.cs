/*
 * Handles the upgrade-prepare button. It plays a menu sound, then moves the unit panel from an
 * upgrade stage to its matching prepare stage, going through a rarity check first when rare units
 * or characters are selected.
 */
using UnityEngine;

public class ButtonUpgradePrepare : MonoBehaviour {

	public void OnClick() {
		SoundManager.SFX.Play (SoundManager.SFX.Menu);

		// Any other stage only plays the sound.
		switch (UnitPanel.instance.currentState) {
		case UnitPanel.UnitStage.UNIT_UPGRADE_ADD:
			if (UnitPanel.instance.UnitUpgrade.FoundRareUnit) {
				// The stage change is handed to the message box as a callback instead of being run
				// here.
				MessageBoxPanel.instance.CheckRarity(UnitUpgradeConfirm);
			} else {
				UnitUpgradeConfirm();
			}
			break;

		case UnitPanel.UnitStage.CHARACTER_UPGRADE:
			if (UnitPanel.instance.UnitUpgrade.FoundRareCharacter) {
				MessageBoxPanel.instance.CheckRarity(CharacterUpgradeConfirm);
			} else {
				CharacterUpgradeConfirm();
			}
			break;
		}
	}

	void UnitUpgradeConfirm() {
		UnitPanel.instance.Show(UnitPanel.UnitStage.UNIT_UPGRADE_PREPARE);
	}

	void CharacterUpgradeConfirm() {
		UnitPanel.instance.Show(UnitPanel.UnitStage.CHARACTER_UPGRADE_PREPARE);
	}
}
