/*
 * Flips CheckIcon between shown and hidden each time OnClick fires.
 */
using UnityEngine;

public class ToggleArea : MonoBehaviour {
	public GameObject CheckIcon;

	void OnClick()
	{
		if (CheckIcon.activeSelf) 
		{
			Utils.Hide (CheckIcon);
		}
		else
		{
			Utils.Show (CheckIcon);
		}
	}

}
