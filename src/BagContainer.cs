using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Provides all the functionality with the panel in the home bag/item
/// set area.
///
/// It allows user to manage the 10-bag they have configured, providing 
/// the functions such as quick refill if an amount was taken from a bag,
/// clear all, etc.
/// 
/// It also allows navigation in between different page of bag
/// </summary>
public class BagContainer : MonoBehaviour
{
	public UIScrollView ScrollView;
	public Transform Grid;
	public UILabel BagNumberLabel;
	public Transform DotContainer;

	/// <summary>
	/// List of bags in the container
	/// </summary>
	/// <remarks>
	/// Each child is a bag
	/// </remarks>
	[HideInInspector]
	public List<List<Transform>> Bags = new List<List<Transform>>();

	public void Show()
	{
		SoundManager.SFX.Play(SoundManager.SFX.Menu, false);
		Utils.Show(gameObject);
		TownPanel.instance.CurrentState = TownPanel.TownState.HOME_BAG;
		Navigation.instance.setLabel();
		if(BagSelectItemContainer.instance != null)
			BagSelectItemContainer.instance.Hide();
		
	}

	public void Hide()
	{
		Utils.Hide(gameObject);
	}

	/// <summary>
	/// Whenever the bag container is opened, render the bag
	/// </summary>
	void OnEnable()
	{
		StartCoroutine(AfterEnable());
	}

	/// <summary>
	/// Runs from OnEnable, so every reopening of the panel re-reads the sets.
	/// </summary>
	IEnumerator AfterEnable()
	{
		// required to wait so that BagItemContainer hides if it was opened.
		// if it was, the close and refresh procedure would be async and 
		// this might start rendering before refresh.
		yield return null;
		Render();
	}
	public void Render()
	{
		Bags.Clear();

		for(int i = 0; i < Grid.childCount; i++)
		{
			var bag = Grid.GetChild(i);
			Bags.Add(new List<Transform>());
			var key = (i+1).ToString();

			// For each slot
			for(int j = 0; j < OItem.Bag.SlotCount; j++)
			{
				// Slot children must be named "Slot1" to "Slot5"; a missing one gives null and the
				// next calls throw.
				var slot = bag.FindChild("Slot"+(j+1).ToString());
				Bags[i].Add(slot);
                // Sets are keyed by the bag's 1-based position as a string, so the grid's child
                // order must match bag IDs; slots beyond the set's count are blanked.
                if (j < GameManager.instance.UserObj.OItem.Sets[key].Slot.Count)
				{
					var usableSlot = GameManager.instance.UserObj.OItem.Sets[key].Slot[j];
					var item = new Item(0, usableSlot.ItemID, 1);
                    Utils.Show(slot.gameObject);
					slot.FindChild("Image").GetComponent<UI2DSprite>().sprite2D = IconManager.instance.Get(item.Codename, "item");
					slot.FindChild("ItemCountLabel").GetComponent<UILabel>().text = "x"+usableSlot.Count;
					slot.FindChild("ItemNameLabel").GetComponent<UILabel>().text = item.Name;
				}

				else
				{
					// clear the contents of an empty slot
					
					slot.FindChild("Image").GetComponent<UI2DSprite>().sprite2D = null;
					slot.FindChild("ItemCountLabel").GetComponent<UILabel>().text = string.Empty;
                    slot.FindChild("ItemNameLabel").GetComponent<UILabel>().text = string.Empty;
				}
			}
		}		


		//////////////////
		/// initialize UIScrollView for this bag
	
		Grid.GetComponent<UICenterOnChild>().onCenter = OnCenter;
		ScrollView.centerOnChild = Grid.GetComponent<UICenterOnChild>();
		Utils.DoNextFrame(()=>{
			// Deferred a frame so the grid has laid out before centring; the target is found by
			// the same "Bag"+ID naming that OnCenter parses back.
			ScrollView.centerOnChild.CenterOn(Grid.FindChild("Bag"+GameManager.instance.UserObj.ActiveBagID.ToString()));
		});	
	}

	public void OnCenter(GameObject CenteredObject)
	{
		GameManager.instance.BagChanged = true;
		// Takes the text after the first three characters of the centred child's name, so "Bag7"
		// yields 7; any child whose name doesn't follow "Bag" plus a number makes int.Parse throw.
		var castedID = int.Parse(CenteredObject.name.Substring(3));
		BagNumberLabel.text = Localization.Get("bag") +" " + castedID;
		GameManager.instance.UserObj.ActiveBagID = castedID;

		for(int i = 0; i < DotContainer.childCount; i++)
		{
			
			// Dot i stands for bag i+1, so the dot children must be in the same order as the bags.
			if(i + 1 == GameManager.instance.UserObj.ActiveBagID)
				Utils.Show(DotContainer.GetChild(i).GetChild(0).gameObject);
			else
				Utils.Hide(DotContainer.GetChild(i).GetChild(0).gameObject);
		}			
	}
	
	/// <summary>
	/// Changes the page, slides correctly with the directions the buttons are located,
	/// for navigation.
	/// </summary>
	/// <param name="dir">gameobject of prev or next button</param>
	public void ChangePage(GameObject dir)
	{
		if(dir.name == "ButtonPrev")
		{
			// Wraps around between 1 and 10, so paging past either end loops to the other.
			GameManager.instance.UserObj.ActiveBagID--;
			if(GameManager.instance.UserObj.ActiveBagID < 1)
				GameManager.instance.UserObj.ActiveBagID = 10;		
		}

		else if(dir.name == "ButtonNext")
		{
			GameManager.instance.UserObj.ActiveBagID++;
			if(GameManager.instance.UserObj.ActiveBagID > 10)
				GameManager.instance.UserObj.ActiveBagID = 1;
		}
		// Render re-centres on the new ActiveBagID, which fires OnCenter and updates the label and
		// dots.
		Render();
	}
	
	/// <summary>
	/// Refills the active bag with auto-fill items.
	/// </summary>
	public void FillUp()
	{
		SoundManager.SFX.Play(SoundManager.SFX.OK);
		// Refill and Clear act on the set keyed by the active ID; Render follows so the slots show
		// the new contents.
		GameManager.instance.UserObj.OItem.Sets[GameManager.instance.UserObj.ActiveBagID.ToString()].Refill();
		Render();
	}
	
	public void ClearAll()
	{
		SoundManager.SFX.Play(SoundManager.SFX.OK);
		GameManager.instance.UserObj.OItem.Sets[GameManager.instance.UserObj.ActiveBagID.ToString()].Clear();
		Render();
	}
}
