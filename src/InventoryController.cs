/*
 * Drives an inventory screen: it fills a grid with item icons from the user's items in the chosen
 * sort order, cycles that order, and runs a sell mode that collects selected items and amounts
 * into a map of storage ID to count, then sends that map as one request. Render builds icons from
 * the "Item" prefab on the first call and after a sale, and otherwise rebinds the existing grid
 * children in order. ButtonSell, through SellInit, must run before SellSelect, the slider
 * callbacks or the commit, since they all use the SellItems map created there.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using GlobalEnum;

public class InventoryController : MonoBehaviour {
	
	public  UIScrollView ScrollView;
	public  UIGrid Grid;
	public GameObject BottomBar;
	
	public GameObject Command;
	public GameObject SellBar;
	
	public Item CurrentSell;

	public GameObject[] Items;

	
	/// <summary>
	/// Storage ID to amount chosen for sale; created anew by SellInit, so it is null before sell
	/// mode is first entered.
	/// </summary>
	private Dictionary<int, int> SellItems;
	
	private ItemSort SortBy;
	
	/// <summary>
	/// True makes the next Render clear the grid and instantiate icons; false makes it reuse the
	/// grid's current children.
	/// </summary>
	private bool MustRender = true;

	public BagContainer bagContainer;

	public void Show() {
		Render();
	}
	
	/// <summary>
	/// Text for the sort label: the ID mode is shown unlocalized, and any unlisted value yields an
	/// empty string.
	/// </summary>
	private string CurrentSort {
		get {
			switch(SortBy) {
				case ItemSort.ACQUIRE:
					return Localization.Get("acquired");
				case ItemSort.COUNT:
					return Localization.Get("count");
				case ItemSort.ID:
					return "ID";
				case ItemSort.NAME:
					return Localization.Get("name");
				case ItemSort.TYPE:
					return Localization.Get("type");
			}
			return string.Empty;
		}
	}
	
	private void Render() {
		
		// The sort label and capacity label refresh on every Render, whichever branch follows.
		Command.transform.FindChild("CapacityBG").FindChild("BottomLabel").GetComponent<UILabel>().text = Localization.Get("sort") + ": " + CurrentSort;
		GameManager.instance.UserObj.OItem.SetCapacity(Command.transform.FindChild("CapacityBG").FindChild("UpperLabel").GetComponent<UILabel>());
		
		if(MustRender == true)	{
			Utils.ClearGrid(Grid);
			
			List<Item> InventoryList = GameManager.instance.UserObj.OItem.SortBy(SortBy);
			
			foreach(Item item in InventoryList) {
				GameObject _object = Instantiate(Resources.Load("Item")) as GameObject;
				
				_object.GetComponent<BoxCollider>().size = new Vector3(120,120,0);
				
				ItemIcon _icon = _object.GetComponent<ItemIcon>();
				
				_icon.SetInfo(item);
				_icon.SetImage(IconManager.instance.Get(item.Codename, "item"));
				
				// Lets a drag that starts on an icon scroll the surrounding view.
				_object.AddComponent<UIDragScrollView>().scrollView = ScrollView;
				var _transform = _object.transform;
				Grid.AddChild(_transform);
				
				// Scale is reset after parenting so the icon keeps its prefab size inside the
				// grid.
				_transform.localScale = Vector3.one;
			}
			
			MustRender = false;
		}
		else {
			List<Item> InventoryList = GameManager.instance.UserObj.OItem.SortBy(SortBy);	
			Transform GridTransform = Grid.transform;
			
			var i = 0;

			foreach(Item item in InventoryList)
			{
				// The i-th grid child is rebound to the i-th item of the new order, so this relies
				// on the grid holding at least as many children as the list has items.
				ItemIcon _icon = GridTransform.GetChild(i++).GetComponent<ItemIcon>();
				
				_icon.SetInfo(item);
				
				_icon.SetImage(IconManager.instance.Get(item.Codename, "item"));
			}
		}
	}
	
    public void ButtonManageBag()
    {
        bagContainer.Show();
    }

	public void ButtonAllItems() {
	
		TownPanel.instance.home.EnterInventory();
	}
	
	public void ButtonSort() {
		
		SoundManager.SFX.Play(SoundManager.SFX.OK);
	
		// Cycles NAME, ACQUIRE, TYPE, COUNT, ID and back to NAME; any other value leaves SortBy
		// unchanged.
		switch(SortBy) {
			case ItemSort.NAME:
				SortBy = ItemSort.ACQUIRE;
				break;
				
			case ItemSort.ACQUIRE:
				SortBy = ItemSort.TYPE;
				break;
				
			case ItemSort.TYPE:
				SortBy = ItemSort.COUNT;
				break;				
				
			case ItemSort.COUNT:
				SortBy = ItemSort.ID;
				break;
				
			case ItemSort.ID:
				SortBy = ItemSort.NAME;
				break;
		}
		Render();
	}
	
	public void ButtonSell() {

		SoundManager.SFX.Play(SoundManager.SFX.OK);

		Navigation.instance.GoTo(Navigation.GamePage.Town);
		TownPanel.instance.CurrentState = TownPanel.TownState.HOME_INVENTORY_SELL;
	
		Navigation.instance.setLabel();
		
		Utils.Show(ScrollView.gameObject, Command, Command.transform.FindChild("ButtonSellCancel").gameObject, SellBar);		
		Utils.Hide(BottomBar);
		
		SellInit();		
	}
	
	private void CheckDisable() {
		List<int> StorageIDList = GameManager.instance.UserObj.OUnit.EquipedList;
		
		for (int i = 0; i < Items.Length; i++) {
			// Marks icons from the Items array whose storage ID is in the equipped list.
			if (StorageIDList.Contains(Items[i].GetComponent<ItemIcon>().StorageID)) {
				Items[i].GetComponent<ItemIcon>().SetWarning("Equiped");
			}
		}
	}
	
	public void ButtonSellCancel() {

		SoundManager.SFX.Play(SoundManager.SFX.Cancel);

		TownPanel.instance.home.EnterInventory();
		
		// Clears selection highlights only; SellItems is left as is until SellInit replaces it.
		List<Transform> _InventoryList = Grid.GetChildList();
		
		foreach(Transform _item in _InventoryList) {
			_item.GetComponent<ItemIcon>().SetSelected(false);
		}
	}
	
	public void ButtonSellCommit() {
		SoundManager.SFX.Play(SoundManager.SFX.OK);

		// The first weapon, armor or pet found asks once for confirmation, with SellConfirm as its
		// callback, and return ends the loop; with none found the sale goes ahead at once.
		foreach(int storageID in SellItems.Keys) {
			switch(GameManager.instance.UserObj.OItem.Item(storageID).Type) {
				case ItemType.WEAPON:
				case ItemType.ARMOR:
				case ItemType.PET:
					MessageBoxPanel.instance.Show(string.Empty, Localization.Get("confirm_to_sell_equipment"), MessageBoxPanel.Type.YesNo, SellConfirm);
					return;
			}			
		}
			
		SellConfirm();
		return;
	}
	
	public void SellConfirm() {
		// The whole SellItems map is sent as a JSON string under the key "json".
		RequestHelper.sendRequest(ConfigUrl.ItemSell, SellCB, new JSONClass() {{"json", Utils.ToJSONClass(SellItems).ToString()}});
	}
	
	private void SellCB(JSONNode data) {
		// Sold items change the list, so the grid is rebuilt rather than rebound.
		MustRender = true;
		TownPanel.instance.home.EnterInventory();
	}
	
	public void SellInit() {
		SellItems = new Dictionary<int, int>();
		
		SellBar.transform.FindChild("ButtonSellCommit").GetComponent<UIButton>().isEnabled = false;
		SellBar.transform.FindChild("TotalZenyLabel").GetComponent<UILabel>().text = "0";		
		Utils.Hide(SellBar.transform.FindChild("PriceLabel").gameObject, SellBar.transform.FindChild("AmountLabel").gameObject, SellBar.transform.FindChild("AmountScroll").gameObject);
		
		CheckDisable();
	}
	
	public void SellSelect(int StorageID) {
		
		SoundManager.SFX.Play(SoundManager.SFX.Select);
		
		// Selection defaults to the whole stack; Dictionary.Add throws if this ID is already
		// selected, so select and unselect must alternate per icon.
		SellItems.Add(StorageID, GameManager.instance.UserObj.OItem.Item(StorageID).Count);
		
		Utils.Show(SellBar.transform.FindChild("PriceLabel").gameObject);
		
		GameManager.instance.UserObj.OItem.Item(StorageID).Data.LabelPrice(SellBar.transform.FindChild("PriceLabel").GetComponent<UILabel>());
		
		// The amount slider appears only for stacks larger than one.
		if(GameManager.instance.UserObj.OItem.Item(StorageID).Count > 1) {
			ShowAmountScroll(GameManager.instance.UserObj.OItem.Item(StorageID));
		}
		else {
			Utils.Hide(SellBar.transform.FindChild("AmountScroll").gameObject, SellBar.transform.FindChild("AmountLabel").gameObject);
		}
	}
	
	private void ShowAmountScroll(Item item) {
		
		Utils.Show(SellBar.transform.FindChild("AmountScroll").gameObject, SellBar.transform.FindChild("AmountLabel").gameObject);
		
		CurrentSell = item;
	
		UISlider scroll = SellBar.transform.FindChild("AmountScroll").GetComponent<UISlider>();	
		// The slider starts at 1, matching the full-stack default set in SellSelect.
		scroll.value = 1.0f;	
		
		scroll.onDragFinished = UpdateDic;
	}
	
	public void UpdateAmount() {
		UISlider scroll = SellBar.transform.FindChild("AmountScroll").GetComponent<UISlider>();			
		// Maps the slider's 0 to 1 onto 1 to Count: with Count 5 and value 0.5, RoundToInt(2) + 1
		// gives 3.
		SellBar.transform.FindChild("AmountLabel").GetComponent<UILabel>().text = (Mathf.RoundToInt(scroll.value * (CurrentSell.Count - 1)) + 1).ToString() + Localization.Get("ea");
	}
			
	
	public void Check() {
		// Commit is enabled only when at least one item is selected.
		SellBar.transform.FindChild("ButtonSellCommit").GetComponent<UIButton>().isEnabled = SellItems.Count > 0;
		SellBar.transform.FindChild("TotalZenyLabel").GetComponent<UILabel>().text = TotalSell.ToString();
	}
	
	private int TotalSell {
		get {
			int _Total = 0;
			
			foreach(int storageID in SellItems.Keys) {
				// Each entry adds the item's unit sell price times the chosen amount.
				_Total += GameManager.instance.UserObj.OItem.Item(storageID).Data.SellPrice * SellItems[storageID];
			}			
			return _Total;
		}
	}
	
	private void UpdateDic() {
		UISlider scroll = SellBar.transform.FindChild("AmountScroll").GetComponent<UISlider>();			
		// Snaps the slider to steps of 1/Count: with Count 4 and value 0.6, RoundToInt(2.4) is 2,
		// giving 0.5.
		scroll.value = ((float)Mathf.RoundToInt(scroll.value * CurrentSell.Count)) / ((float)CurrentSell.Count);		
		
	
		// With the snapped 0.5 and Count 4, RoundToInt(1.5) is 2, so 3 are recorded, and Check
		// then updates the total.
		SellItems[CurrentSell.StorageID] = Mathf.RoundToInt(scroll.value * (CurrentSell.Count - 1)) + 1;
		
		Check();
		
	}	
	
	
	public void SellUnSelect(int StorageID) {
		
		SoundManager.SFX.Play(SoundManager.SFX.Cancel, false);
		
		SellItems.Remove(StorageID);		
		// Hides the price and amount controls when an item is deselected.
		Utils.Hide(SellBar.transform.FindChild("PriceLabel").gameObject, SellBar.transform.FindChild("AmountScroll").gameObject, SellBar.transform.FindChild("AmountLabel").gameObject);		
	}
}
