/*
 * Shows a scrollable grid with one character icon followed by one icon per owned unit, and keeps
 * it in sync with the user's units and the chosen sort order. Two icon prefabs load in the
 * background when the component wakes, and every render waits until both have arrived. A render
 * either rebuilds the whole grid or only rewrites the existing icons, depending on MustRender and
 * the panel's team-refresh flag, and both flags are cleared after a rebuild. After a render, the
 * optional callback runs, the panel's scroll view is updated, and the beginner-mission cursors are
 * set. The command buttons are enabled and disabled as a group.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UnitController : MonoBehaviour {

	public UIScrollView ScrollView;
	public UIGrid		UnitGrid;
	public UILabel		TopText;
	public UILabel		BottomText;
	public GameObject[] Command;
	public GameObject   MissionCursor1;
	public GameObject   MissionCursor2;

	[HideInInspector]
	public GameObject[] UnitIcon;

	[HideInInspector]
	public bool	MustRender;
	GameObject CharacterIconPrototype;
	GameObject UnitIconPrototype;

	CharacterIcon CharIcon;
	/// <summary>
	/// Passed as the callback when none is given, so that cb.Invoke at the end of a render needs no
	/// null check.
	/// </summary>
	System.Action EmptyDelegate = delegate() { return; };
	
	IEnumerator LoadResources() {
		// Both loads start before either is awaited, so they overlap.
		var requestCharacter = Resources.LoadAsync<GameObject>("Character");
		var requestUnit = Resources.LoadAsync<GameObject>("Unit");

		yield return requestCharacter;	
		yield return requestUnit;
		
		CharacterIconPrototype = requestCharacter.asset as GameObject;
		UnitIconPrototype = requestUnit.asset as GameObject;
	}

	void Awake() {
		MustRender = true;
		// Coroutines run on GameManager rather than on this component, so they are tied to that
		// object's lifetime.
		GameManager.instance.StartCoroutine(LoadResources());
	}

	public void Show() {
		Show(EmptyDelegate);
	}

	/// <summary>
	/// Paint runs here straight away, and again once the render coroutine starts.
	/// </summary>
	public void Show(Action cb) {
		Utils.Show(gameObject);
		Paint();
		Render(cb);
	}

	public void Hide() {
		Utils.Hide(gameObject);
	}
	
	void Paint(){
		TopText.text = GameManager.instance.UserObj.OUnit.LabelUnitSlot;
		if (GameManager.instance.UserObj.OUnit.Units.Count < GameManager.instance.UserObj.OUnit.SlotMax)
			TopText.color = new Color (255, 255, 255);
		else
			TopText.color = new Color (100, 0, 0);
		BottomText.text = GlobalEnum.UnitSortExtensions.Label (GameManager.instance.SortBy);
	}

	public void Render() {
		Render (EmptyDelegate);
	}

	public void Render(Action cb) {
		GameManager.instance.StartCoroutine(_render(cb));
	}
	
	IEnumerator _render(Action cb) {
		// Render may be called before LoadResources has finished, so it polls once per frame until
		// both prototypes exist.
		while (CharacterIconPrototype == null || UnitIconPrototype == null) {
			yield return null;
		}
		Paint();
		if (MustRender || UnitPanel.instance.TeamRefresh) {
			#region MustRender : instantiate unit icons
			// 지우고 생성
			// 두가지 조건이 있다. 렌더해야 되는 경우 / 팀 정보 갱신으로 인한 렌더
			Utils.ClearGrid(UnitGrid);
			yield return null;
			List<Unit> UnitList = GameManager.instance.UserObj.OUnit.Sorted;
			// 아이콘 생성
			UnitIcon = new GameObject[ GameManager.instance.UserObj.OUnit.Units.Count ];
			GameObject Character = GameObject.Instantiate(CharacterIconPrototype);
			CharIcon = Character.GetComponent<CharacterIcon>();
			CharIcon.CanClick = true;
			CharIcon.SetBorder();
			CharIcon.setInfo();
			CharIcon.SetImage ();
			CharIcon.SetEnahnce (GameManager.instance.UserObj.Character.CurrentJob);
			UnitGrid.AddChild(Character.transform);
			Character.transform.localScale = Vector3.one;

			for(int i = 0; i < GameManager.instance.UserObj.OUnit.Units.Count; i++) {
				UnitIcon[i] = GameObject.Instantiate(UnitIconPrototype);
				UnitIcon Info = UnitIcon[i].GetComponent<UnitIcon>();
				Info.setBorder(UnitList[i].Element);
				Info.setInfo(UnitList[i]);
				Info.StorageID = UnitList[i].StorageID;
				Info.UnitID = UnitList[i].ID;
				Info.Index = i;
				Info.setEnhance (UnitList[i]);
				Info.SetInParty();
				Info.SetFavorite ();
				// The image is looked up in the Units dictionary, keyed by the icon's StorageID as
				// a string, not read from the sorted entry.
				Info.setImage(IconManager.instance.Get(GameManager.instance.UserObj.OUnit.Units[Info.StorageID.ToString()].Data.CodeName, "unit"));
				UnitGrid.AddChild(UnitIcon[i].transform);
				UnitIcon[i].transform.localScale = Vector3.one;
				// Yields at i = 0, 20, 40 and so on, spreading the work over several frames; for
				// example, 45 units pause three times.
				if ( i % 20 == 0 )
					yield return null;
			}
			MustRender = false;
			UnitPanel.instance.TeamRefresh = false;
			#endregion
		} else{
			//렌더 할 필요 없는 경우는, 이미 생성되어 있으니, 내용만 변경해주면 된다
			Utils.Hide (CharIcon.BaseLogo);
			CharIcon.UnSetWarning ();
			CharIcon.setInfo();
			List<Unit> UnitList = GameManager.instance.UserObj.OUnit.Sorted;
			for(int i = 0; i < UnitIcon.Length; i++) {
				if(UnitList.Count > i) {
					UnitIcon Info = UnitIcon[i].GetComponent<UnitIcon>();
					Info.setLabel(UnitList[i].Name + " Lv." + UnitList[i].Level);
					Info.setBorder(UnitList[i].Element);
					Info.setInfo(UnitList[i]);
					Info.StorageID = UnitList[i].StorageID;
					Info.UnitID = UnitList[i].ID;
					Info.Index = i;
					Info.setEnhance (UnitList[i]);
					Info.SetInParty();
					Info.SetFavorite ();
					Utils.Hide(Info.RedCircleNumber.gameObject);
					Info.unsetWarning();
					Info.unsetBase();
					Info.setImage(IconManager.instance.Get(UnitList[i].Data.CodeName, "unit"));
				}
				else
					Utils.Hide(UnitIcon[i]);
				if ( i % 20 == 0 )
					yield return null;
			}
		}
		
		// Runs only after every icon is updated; ChangeSort uses this to hide its loading
		// indicator.
		cb.Invoke();
		UnitPanel.instance.UpdateUnitListScrollView();
		//beginner mission
		if(GameManager.instance.UserObj.Mission.HasKey("beginner") && GameManager.instance.UserObj.Mission["beginner"].Count == 1)
		{
			var mission = GameManager.instance.UserObj.Mission["beginner"].AsObject.FirstValue.AsObject;
			if(mission["codename"].AsString == "mission_beginner_7")
			{
				Utils.Show(MissionCursor1);
				Utils.Hide(MenuBarController.instance.UnitCursor);
			}else{
				Utils.Hide (MissionCursor1);
			}
			if(mission["codename"].AsString == "mission_beginner_11")
			{
				Utils.Show (MissionCursor2);
				Utils.Hide (MenuBarController.instance.UnitCursor);
			}else{
				Utils.Hide (MissionCursor2);
			}
		}
	}

	public void DisableAllButton() {
		DisableAllButton(string.Empty);
	}

	/// <summary>
	/// Buttons are matched by GameObject name; the parameterless overload passes an empty string,
	/// so every button is disabled.
	/// </summary>
	public void DisableAllButton(string except) {
		for (int i = 0; i < Command.Length; i++)
			if(Command[i].name != except) {
				Command[i].GetComponent<UIButton>().isEnabled = false;
			}
	}

	public void EnableAllButton() {
		for (int i = 0; i < Command.Length; i++) {
			Command[i].GetComponent<UIButton>().isEnabled = true;
		}
		// Fixed positions map to actions, so Command needs at least five entries in this order.
		Command [0].GetComponent<UnitMenuBarButton> ().BackToNormal ("upgrade");
		Command [1].GetComponent<UnitMenuBarButton> ().BackToNormal ("evolve");
		Command [2].GetComponent<UnitMenuBarButton> ().BackToNormal ("level_up_skill");
		Command [3].GetComponent<UnitMenuBarButton> ().BackToNormal ("awake");
		Command [4].GetComponent<UnitMenuBarButton> ().BackToNormal ("sell");
	}

	public void ChangeSort() {

		LoadingPanel.instance.ShowSmall(false);
		// Cycles to the next sort mode and shows its label before the grid is rebuilt in the new
		// order.
		GameManager.instance.SortBy = GlobalEnum.UnitSortExtensions.Next (GameManager.instance.SortBy);
		BottomText.text = GlobalEnum.UnitSortExtensions.Label (GameManager.instance.SortBy);
		Render (LoadingPanel.instance.Hide);
	}

	void OnDestroy() {
		CharacterIconPrototype = null;
		UnitIconPrototype = null;
	}

}
