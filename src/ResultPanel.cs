/*
 * Registers itself as the static instance and hides its container at start.
 */
using UnityEngine;

public class ResultPanel : ParentResultPanel {

	public static ResultPanel instance;

	void Awake () {
		instance = this;
	}

	void Start () {
		Utils.Hide(Container);
	}

	void OnDestroy () {
		instance = null;
	}
}
