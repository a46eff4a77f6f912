/*
 * Handles a click on the result screen background by offering to add the guest partner as a friend
 * when possible. Otherwise it shows one pending follow-up panel and loads the Main scene with the
 * current battle mode.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ResultPanelBackground : MonoBehaviour {

	public static ResultPanelBackground instance;

	void Awake () {
		instance = this;
	}

	public void OnClick () {
		// The friend offer needs all four: a guest partner, a known partner ID, a free friend
		// slot, and hasInvited false for that ID.
		if (GameManager.instance.PartnerIsGuest &&
		    GameManager.instance.PartnerID.HasValue &&
		    GameManager.instance.UserObj.OFriend.Friends.Count < GameManager.instance.UserObj.OFriend.SlotMax && 
		    !GameManager.instance.UserObj.OFriend.hasInvited(GameManager.instance.PartnerID.Value)
		) {
			// The event_sp mode has its own result panel.
			switch (GameManager.instance.BattleMode) {
			case "event_sp":
				SpecialEventResultPanel.instance.ShowGuestAdd();
				break;
			default:
				ResultPanel.instance.ShowGuestAdd();
				break;
			}
		} else {
			// Only the first panel that exists of these three is shown.
			if (NewUnitPanel.instance != null) {
				NewUnitPanel.instance.RenderFirst();
			} else if (LevelUpPanel.instance != null) {
				LevelUpPanel.instance.Show();
			} else if (UnitQuestClearPanel.instance != null) {
				UnitQuestClearPanel.instance.Show();
			}
			SceneController.instance.LoadLevel ("Main", GameManager.instance.BattleMode);
		}
	}

	void OnDestroy () {
		instance = null;
	}
}
