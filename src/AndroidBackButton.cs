/*
 * Sends the Escape key only to the most recently enabled instance, kept first in a shared
 * GameManager list, and runs onEsc after copying Parameters into it; timed blocks drop presses
 * just after enabling or after each press.
 */
using UnityEngine;
using System.Collections;

public class AndroidBackButton : MonoBehaviour {
	public EventDelegate onEsc;
	public Object[] Parameters;

	bool canPress;
	bool blocking = true;

	void OnEnable(){
		GameManager.instance.AndroidBackButtonList.Insert(0,this);
		StartCoroutine(block(0.4f));
	}
	IEnumerator block(float time){
		blocking = true;
		yield return new WaitForSeconds(time);
		blocking = false;
	}
	void OnDisable(){
		GameManager.instance.AndroidBackButtonList.Remove(this);
	}

	public void OnEsc(){
		// When Parameters is shorter than onEsc's parameter list, the remaining slots get null
		// parameters.
		if (onEsc.parameters != null) {
			for(int i = 0 ; i < onEsc.parameters.Length ; i++){
				if(Parameters.Length > i){
					onEsc.parameters[i] = new EventDelegate.Parameter(Parameters[i]);
				}else{
					onEsc.parameters[i] = new EventDelegate.Parameter(null);
				}
			}
		}
		onEsc.Execute();
	}

	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape) && GameManager.instance.AndroidBackButtonList.IndexOf(this) == 0 && !LoadingPanel.instance.isShowing && !LoadingPanel.instance.isBlocking && !blocking){
			StartCoroutine(block(0.2f));
			OnEsc();
		}
	}
}
