using UnityEngine;

/// <summary>
/// A unit bar on the damage contest screen with no behaviour of its own.
/// </summary>
public class DamageContestBar : MonoBehaviour {
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
