/*
 * Rebuilds the grid each time the container is enabled, with one icon per acquired unit copy.
 */
using UnityEngine;

public class UnitAcquiredContainer : MonoBehaviour {

	public UIGrid Grid;

	void OnEnable () {
		GameObject iconPrototype = Resources.Load<GameObject>("Battle/Unit");
		Utils.ClearGrid(Grid);
		
		foreach (var item in BattleManager.instance.CurrentUnits.List) {
			// An entry with Count 3 adds three icons, each marked with the rarity looked up by its
			// ID.
			for (int i = 0; i < item.Count; i++) {
				Transform t = Instantiate(iconPrototype).transform;
				int rarity = GameManager.instance.UnitData.get(item.ID).Rarity;
				t.GetComponent<UnitIcon>().setUnknowStar(rarity);
				Grid.AddChild(t);
				t.localScale = Vector3.one;
			}
		}

		Grid.Reposition();
	}
}
