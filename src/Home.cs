/*
 * Drives the town's home screen and its inventory subpages: entering home from town, the inventory
 * list, and its sell, fragment and bag-management modes. Each mode switch calls Navigation.GoTo,
 * sets TownPanel.CurrentState, then calls Navigation.setLabel, and UpdateInventoryListScrollView
 * re-anchors the list to whichever bar that state shows. InventoryItemIcons, rebuilt by
 * RenderInventoryList, is the shared list that the sell and fragment modes walk to set or clear
 * selection and warnings. Pending town and craft data are posted to the server when entering
 * (TownLeave) or hiding (TownCraft), with a small loading panel shown until the reply arrives.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System.Collections;

public class Home : MonoBehaviour {
    /// <summary>
    /// Icons built by the last RenderInventoryList, in display order; the mode handlers loop over
    /// this list, so it must be rebuilt whenever the grid is.
    /// </summary>
    [HideInInspector]public List<ItemIcon> InventoryItemIcons = new List<ItemIcon>();
    /// <summary>
    /// Craft payload flushed by Hide to ConfigUrl.TownCraft; it is reset only in the completion
    /// callback, so a failed request leaves it for the next Hide.
    /// </summary>
    JSONArray PostData = new JSONArray();
    public GameObject MainContainer;
    public UILabel SpeechLabel;
    public GameObject InventoryContainer;
    public UIScrollView InventoryScrollView;
    public UIGrid InventoryGrid;
    public UILabel ItemCountLabel;
    public UILabel SortTypeLabel;
    public GameObject InventoryBottomBar;
    public UIButton ButtonSort;
    public UIButton ButtonSell;
    public UIButton ButtonFragment;
    public GameObject ButtonSellCancel;
    public GameObject SellBar;
    public GameObject ButtonFragmentCancel;
    public GameObject FragmentBar;
    public GameObject BagContainer;
    public UIScrollView BagScrollView;
    public UIGrid BagGrid;
    public UILabel BagNumberLabel;
    /// <summary>
    /// Storage ID of the fragment picked in fragment mode, or -1 when none is selected;
    /// OnFuseFragment reads it.
    /// </summary>
    [HideInInspector]public int SelectedStorageID = -1;
    public Transform PaginationContainer;
    [HideInInspector]public Item CurrentSell;
    /// <summary>
    /// One-shot callback run after the town-to-home animation ends, then cleared.
    /// </summary>
    [HideInInspector]public System.Action AfterShow = null;
    public System.Action AfterEnterInventory;
    public System.Action AfterButtonManageBag;
    /// <summary>
    /// Maps storage ID to the amount chosen for sale; recreated on entering sell mode and after
    /// each completed sale.
    /// </summary>
    Dictionary<int, int> SellItems;
    GlobalEnum.ItemSort SortBy;
    /// <summary>
    /// Icon prefab loaded asynchronously by LoadResources; RenderInventoryList clones it, so that
    /// load must finish before the list is rendered.
    /// </summary>
    GameObject itemIconPrototype;
    public FuseController fuseController;

	/// <summary>
	/// Loads the "Item" prefab from Resources without blocking and stores it once the request
	/// completes.
	/// </summary>
	IEnumerator LoadResources() {
		ResourceRequest request = Resources.LoadAsync<GameObject>("Item");
		yield return request;
		this.itemIconPrototype = request.asset as GameObject;
		
	}
	void Start () {
		StartCoroutine (LoadResources ());
    }

    public void Show()
    {
        Utils.Show(this.gameObject);

		SoundManager.SFX.Play(SoundManager.SFX.Menu, false);
        // The lambda is the "before" step of the page animation and AnimateTownToMainAfter is the
        // "after" step.
        PageController.instance.AnimateSubPageForword(TownPanel.instance.TownContainer, MainContainer, () =>
        {
			// do SendRequestTownLeave

            if (TownPanel.instance.PostData.Count > 0)
            {
                // Wraps TownPanel's pending data as a JSON string under the "json" key.
                JSONClass pData = new JSONClass()
                {
                    { "json", TownPanel.instance.PostData.ToString() }
                };
                // The pending data is swapped for an empty object before sending, so it is posted
                // only once even if the screen is shown again before the reply.
                TownPanel.instance.PostData = new JSONClass();

				LoadingPanel.instance.ShowSmall (false);

				RequestHelper.sendRequest(
					ConfigUrl.TownLeave, 
					(data) =>
					{
						// The small loading panel opened above is closed only from this success
						// callback.
						LoadingPanel.instance.Hide();
					},
					pData
				);
	        }
			AnimateTownToMainBefore();
        }, AnimateTownToMainAfter);
    }

    void AnimateTownToMainBefore()
    { 
        // GoTo is called while the old state is still set and setLabel after the new one, the same
        // order every transition here uses.
        Navigation.instance.GoTo();
        TownPanel.instance.CurrentState = TownPanel.TownState.HOME;
        Navigation.instance.setLabel();
        SpeechLabel.text = Localization.Get("home_speech");
        // Fills the player's name into the localized speech text just assigned.
        TownPanel.instance.ReplacePlayerName(SpeechLabel);

        MenuBarController.instance.Show();

		// The bag selection overlay may never have been created, hence the null check before
		// hiding it.
		if (BagSelectItemContainer.instance != null)
			BagSelectItemContainer.instance.Hide ();

    }

    void AnimateTownToMainAfter()
    {
        // Records home as the current page only once the animation has finished.
        TownPanel.instance.CurrentPageGameObject = MainContainer;
        if (AfterShow != null)
        {
            // Cleared after the call so the callback runs for this one entry only.
            AfterShow();
            AfterShow = null;
        }
    }

    public void Hide()
    {
        // Only posts when craft data is pending; otherwise the panel hides at once with no
        // request.
        if (PostData.Count > 0)
        {   
			LoadingPanel.instance.ShowSmall (false);
	        JSONClass pData = new JSONClass()
	        {
	            { "json", PostData.ToString() }
	        };
			RequestHelper.sendRequest(
				ConfigUrl.TownCraft, 
				(data) => {
					SendRequestTownCraftCompleted ();
				}, 
				pData
			);
		}

        // Hides both this panel and the bag container, which may have been left visible.
        Utils.Hide(this.gameObject, this.BagContainer);
    }
	void SendRequestTownCraftCompleted()
	{
		PostData = new JSONArray ();
		LoadingPanel.instance.Hide ();
	}

    /// <summary>
    /// Renders the list before the slide animation so the grid is filled when it comes into view.
    /// </summary>
    public void EnterInventory()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Menu, false);
        RenderInventoryList();
        PageController.instance.AnimateSubPageForword(MainContainer, InventoryContainer, AnimateMainToInventoryBefore, AnimateMainToInventoryAfter);
    }

    void AnimateMainToInventoryBefore()
    {
        Navigation.instance.GoTo();
        TownPanel.instance.CurrentState = TownPanel.TownState.HOME_INVENTORY;
        Navigation.instance.setLabel();
    }

    void AnimateMainToInventoryAfter()
    {
        TownPanel.instance.CurrentPageGameObject = InventoryContainer;
        if (AfterEnterInventory != null)
        {
            AfterEnterInventory();
            AfterEnterInventory = null;
        }
    }

    /// <summary>
    /// Localized name of the current sort for the sort label; ID is shown literally and any other
    /// value yields an empty string.
    /// </summary>
    string CurrentSort {
        get {
            switch (SortBy)
            {
                case GlobalEnum.ItemSort.ACQUIRE:
                    return Localization.Get("acquired");
                case GlobalEnum.ItemSort.COUNT: 
                    return Localization.Get("count");
                case GlobalEnum.ItemSort.ID: 
                    return "ID";
                case GlobalEnum.ItemSort.NAME: 
                    return Localization.Get("name");
                case GlobalEnum.ItemSort.TYPE: 
                    return Localization.Get("type");
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Destroys and rebuilds every icon from the user's items in the current sort order, then
    /// resets the scroll position and re-anchors the panel for the current state.
    /// </summary>
    public void RenderInventoryList()
    {
        Utils.Show(InventoryContainer);
        SortTypeLabel.text = Localization.Get("sort") + ": " + CurrentSort;
        GameManager.instance.UserObj.OItem.SetCapacity(ItemCountLabel);
        Utils.ClearGrid(InventoryGrid);
        InventoryItemIcons = new List<ItemIcon>();
        foreach (Item item in GameManager.instance.UserObj.OItem.SortBy(SortBy))
        { 
            GameObject itemIcon = GameObject.Instantiate(this.itemIconPrototype);
            // Lets drags on the icon scroll the inventory view.
            itemIcon.GetComponent<UIDragScrollView>().scrollView = InventoryScrollView;
            // Gives each icon a 120-unit collider for taps.
            itemIcon.GetComponent<BoxCollider>().size = Vector3.one * 120f;
            ItemIcon component = itemIcon.GetComponent<ItemIcon>();
            InventoryItemIcons.Add(component);
            component.SetInfo(item);
			component.SetImage(IconManager.instance.Get(item.Codename, "item"));
            InventoryGrid.AddChild(itemIcon.transform);
        }
        InventoryScrollView.ResetPosition();
        UpdateInventoryListScrollView();
    }

	/// <summary>
	/// Pins the bottom edge of the inventory panel to the bar visible in the current state:
	/// relative 1 uses the target's top edge, 0 its bottom edge; any other state keeps the old
	/// anchor but still refreshes it.
	/// </summary>
	void UpdateInventoryListScrollView() 
    {
        UIPanel panelInventory = InventoryScrollView.GetComponent<UIPanel>();
        switch (TownPanel.instance.CurrentState)
        {
            case TownPanel.TownState.HOME:
            case TownPanel.TownState.HOME_INVENTORY:
                panelInventory.bottomAnchor.Set(InventoryBottomBar.transform.GetChild(0), 1, 0);
                break;
            case TownPanel.TownState.HOME_INVENTORY_SELL:
                // In sell mode the amount slider sits above the sell bar when it is shown, so the
                // list stops at the slider instead.
                Transform sellTrans = SellBar.transform.FindChild("AmountScroll");
                if (sellTrans.gameObject.activeSelf)
                    panelInventory.bottomAnchor.Set(sellTrans, 1, 0);
                else
                    panelInventory.bottomAnchor.Set(SellBar.transform, 1, 0);
                break;
            case TownPanel.TownState.HOME_INVENTORY_FRAGMENT:
                // In fragment mode the bottom bar is hidden, so the list extends down to that
                // bar's bottom edge.
                panelInventory.bottomAnchor.Set(InventoryBottomBar.transform.GetChild(0), 0, 0);
                break;
            case TownPanel.TownState.HOME_INVENTORY_FRAGMENT_SELECTED:
                panelInventory.bottomAnchor.Set(FragmentBar.transform, 1, 0);
                break;
        }

		panelInventory.ResetAndUpdateAnchors();
    }

    /// <summary>
    /// Steps through the sorts in a fixed cycle, NAME → ACQUIRE → TYPE → COUNT → ID → NAME, then
    /// re-renders; for example, pressing twice from NAME lands on TYPE.
    /// </summary>
    public void OnClickButtonSort()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        switch (SortBy)
        {
            case GlobalEnum.ItemSort.NAME:
                SortBy = GlobalEnum.ItemSort.ACQUIRE;
                break;
            case GlobalEnum.ItemSort.ACQUIRE:
                SortBy = GlobalEnum.ItemSort.TYPE;
                break;
            case GlobalEnum.ItemSort.TYPE:
                SortBy = GlobalEnum.ItemSort.COUNT;
                break;
            case GlobalEnum.ItemSort.COUNT:
                SortBy = GlobalEnum.ItemSort.ID;
                break;
            case GlobalEnum.ItemSort.ID:
                SortBy = GlobalEnum.ItemSort.NAME;
                break;
        }
        RenderInventoryList();
    }

    /// <summary>
    /// Enters sell mode: shows the sell bar, disables sorting and fragment mode so the icon set
    /// stays fixed, and resets the selection and total.
    /// </summary>
    public void OnClickButtonSell()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        Navigation.instance.GoTo();
        TownPanel.instance.CurrentState = TownPanel.TownState.HOME_INVENTORY_SELL;
        Navigation.instance.setLabel();

        Utils.Show(ButtonSellCancel, SellBar);
        Utils.Hide(InventoryBottomBar);
        ButtonSort.isEnabled = false;
        ButtonFragment.isEnabled = false;

        SellItems = new Dictionary<int, int>();
        // Commit stays disabled until Check sees at least one selected item.
        SellBar.transform.FindChild("ButtonSellCommit").GetComponent<UIButton>().isEnabled = false;
        SellBar.transform.FindChild("TotalZenyLabel").GetComponent<UILabel>().text = "0";
        Utils.Hide(new GameObject[] { 
            SellBar.transform.FindChild("PriceLabel").gameObject, 
            SellBar.transform.FindChild("AmountLabel").gameObject,
            SellBar.transform.FindChild("AmountScroll").gameObject
        });

        // Equiped must be refreshed before ItemCheckWarning runs, since that method reads it for
        // each icon.
        Equiped = GameManager.instance.UserObj.OUnit.EquipedList;
        InventoryItemIcons.ForEach(ItemCheckWarning);

        UpdateInventoryListScrollView();
    }

    /// <summary>
    /// Enters fragment mode, disabling sort and sell; only non-fragment icons get their warning set
    /// to an empty string.
    /// </summary>
    public void OnClickButtonFragment()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        Navigation.instance.GoTo();
        TownPanel.instance.CurrentState = TownPanel.TownState.HOME_INVENTORY_FRAGMENT;
        Navigation.instance.setLabel();

        Utils.Hide(InventoryBottomBar);
        Utils.Show(ButtonFragmentCancel);
        ButtonSort.isEnabled = false;
        ButtonSell.isEnabled = false;

        foreach (ItemIcon icon in InventoryItemIcons)
        {
            // Looks up the item definition by the icon's item ID to test its type.
            if (GameManager.instance.ItemData.get(icon.ID).Type != GlobalEnum.ItemType.FRAGMENT)
            {
                icon.SetWarning(string.Empty);
            }
        }

        UpdateInventoryListScrollView();
    }

    public void OnClickButtonFragmentCancel()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Cancel, false);
        Navigation.instance.GoTo();
        TownPanel.instance.CurrentState = TownPanel.TownState.HOME_INVENTORY;
        Navigation.instance.setLabel();
        CancelFragment();
        UpdateInventoryListScrollView();
    }

    public void OnClickButtonSellCancel()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Cancel, false);
        Navigation.instance.GoTo();
        TownPanel.instance.CurrentState = TownPanel.TownState.HOME_INVENTORY;
        Navigation.instance.setLabel();
        CancelSell();
        UpdateInventoryListScrollView();
    }

    /// <summary>
    /// Leaves sell mode: restores the bottom bar and the buttons disabled on entry, and clears
    /// selection and warnings on all icons; it does not change TownPanel state, which the click
    /// handler does.
    /// </summary>
    public void CancelSell()
    {
        Utils.Hide(ButtonSellCancel, SellBar);
        Utils.Show(InventoryBottomBar);
        ButtonSort.isEnabled = true;
        ButtonFragment.isEnabled = true;

        foreach (ItemIcon icon in InventoryItemIcons)
        {
            icon.SetSelected(false);
            icon.UnsetWarning();
        }
    }

    /// <summary>
    /// Mirror of CancelSell for fragment mode, re-enabling the sell button instead of the fragment
    /// button.
    /// </summary>
    public void CancelFragment()
    {
        Utils.Hide(ButtonFragmentCancel, FragmentBar);
        Utils.Show(InventoryBottomBar);
        ButtonSort.isEnabled = true;
        ButtonSell.isEnabled = true;

        foreach (ItemIcon icon in InventoryItemIcons)
        {
            icon.SetSelected(false);
            icon.UnsetWarning();
        }
    }

    /// <summary>
    /// If any selected item is a weapon, armor or pet, a yes/no box is shown with SellConfirm as
    /// its callback and the method returns; otherwise the sale is sent at once.
    /// </summary>
    public void OnClickButtonSellCommit()
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);

        foreach (int storageId in SellItems.Keys)
        {
            switch(GameManager.instance.UserObj.OItem.Item(storageId).Type)
            {
                case GlobalEnum.ItemType.WEAPON:
                case GlobalEnum.ItemType.ARMOR:
                case GlobalEnum.ItemType.PET:
                    MessageBoxPanel.instance.Show(string.Empty, Localization.Get("confirm_to_sell_equipment"), MessageBoxPanel.Type.YesNo, SellConfirm);
                    return;
            }
        }

        SellConfirm();
    }

    private void SellConfirm() {
        // Serializes the storage ID → amount map into the "json" field of the request.
        JSONClass pData = new JSONClass() { {"json", Utils.ToJSONClass(SellItems).ToString() } };

		LoadingPanel.instance.ShowSmall (false);
		RequestHelper.sendRequest(
			ConfigUrl.ItemSell,
			(data) =>
			{
				SendRequestItemSellCompleted();
			},
			pData
		);
    }

    /// <summary>
    /// After a sale: rebuilds the list from the updated inventory, then resets the sell bar and
    /// warnings just as entering sell mode does, staying in sell mode.
    /// </summary>
    void SendRequestItemSellCompleted()
    {
        RenderInventoryList();

        SellItems = new Dictionary<int, int>();
        SellBar.transform.FindChild("ButtonSellCommit").GetComponent<UIButton>().isEnabled = false;
        SellBar.transform.FindChild("TotalZenyLabel").GetComponent<UILabel>().text = "0";
        Utils.Hide(new GameObject[] { 
        SellBar.transform.FindChild("PriceLabel").gameObject, 
        SellBar.transform.FindChild("AmountLabel").gameObject,
        SellBar.transform.FindChild("AmountScroll").gameObject
        });

        Equiped = GameManager.instance.UserObj.OUnit.EquipedList;
        InventoryItemIcons.ForEach(ItemCheckWarning);
        UpdateInventoryListScrollView();
		LoadingPanel.instance.Hide ();
    }

    /// <summary>
    /// Storage IDs of equipped items, cached by the sell-mode entry points for ItemCheckWarning.
    /// </summary>
    List<int> Equiped;
    /// <summary>
    /// Marks an icon as equipped, then marks it unique when its item's sell price is 0; when both
    /// apply, the unique warning is set second.
    /// </summary>
    void ItemCheckWarning(ItemIcon itemIcon)
    {
        if (Equiped.Contains(itemIcon.StorageID))
            itemIcon.SetWarning("Equiped");
        if (GameManager.instance.ItemData.get(itemIcon.ID).SellPrice == 0)
            itemIcon.SetWarning(Localization.Get("warning_unique_item"));
    }
    
    /// <summary>
    /// Selects a fragment and fills the fragment bar from the first entry of the item's effect
    /// data, its "cost" and "count".
    /// </summary>
    public void FragmentSelect(int StorageID)
    {
        SelectedStorageID = StorageID;
        SoundManager.SFX.Play(SoundManager.SFX.Select);
        Item storage = GameManager.instance.UserObj.OItem.Item(StorageID);
        ItemData item = storage.Data;

        Navigation.instance.GoTo();
        TownPanel.instance.CurrentState = TownPanel.TownState.HOME_INVENTORY_FRAGMENT_SELECTED;
        Navigation.instance.setLabel();

        Utils.Show(FragmentBar);
        // Formats the cost with thousands grouping; the Replace swaps the Arabic thousands
        // separator for a comma.
        FragmentBar.transform.FindChild("CostLabel").GetComponent<UILabel>().text = item.aEffect[0]["cost"].AsInt.ToString("n0").Replace("٬", ",");

        Transform CountContainer = FragmentBar.transform.FindChild("CountContainer");
        // Counts are floats so the ratio below is not integer division.
        float OwnedCount = storage.Count;
        float NeedCount = item.aEffect[0]["count"].AsInt;
        CountContainer.FindChild("OwnedLabel").GetComponent<UILabel>().text = Localization.Get("have") + ": " + OwnedCount + "/" + NeedCount;
        // Progress is clamped to 1; for example, 3 owned of 10 needed gives 0.3, while 12 of 10
        // gives 1.
        CountContainer.FindChild("ProgressBar").GetComponent<UIProgressBar>().value = Mathf.Min(1, OwnedCount / NeedCount );

        UIButton fuseButton = FragmentBar.transform.FindChild("ButtonCommit").GetComponent<UIButton>();
        UILabel reasonLabel = FragmentBar.transform.FindChild("ReasonLabel").GetComponent<UILabel>();

        // Zeny is checked first, so when both zeny and fragments are short only the zeny error is
        // shown.
        if (GameManager.instance.UserObj.Money.Zeny < item.aEffect[0]["cost"].AsInt)
        {
            fuseButton.isEnabled = false;
            reasonLabel.text = Localization.Get("error_not_enough_zeny");
            reasonLabel.color = Color.red;
        }
        else if (OwnedCount < NeedCount)
        {
            fuseButton.isEnabled = false;
            reasonLabel.text = Localization.Get("error_not_enough_fragment");
            reasonLabel.color = Color.red;
        }
        else
        {
            fuseButton.isEnabled = true;
            reasonLabel.text = Localization.Get("ready_to_fuse");
            reasonLabel.color = Color.green;
        }
        UpdateInventoryListScrollView();
    }

    /// <summary>
    /// Clears the fragment selection back to -1 and returns to plain fragment mode.
    /// </summary>
    public void FragmentUnselect()
    {
        SelectedStorageID = -1;
        Navigation.instance.GoTo();
        TownPanel.instance.CurrentState = TownPanel.TownState.HOME_INVENTORY_FRAGMENT;
        Navigation.instance.setLabel();

        Utils.Hide(FragmentBar);
        UpdateInventoryListScrollView();
    }

    /// <summary>
    /// Adds the item to the sale at its full stack count; Dictionary.Add throws if the same storage
    /// ID is selected twice without an unselect between.
    /// </summary>
    public void SellSelect(int StorageID)
    {
        SoundManager.SFX.Play(SoundManager.SFX.Select);
        SellItems.Add(StorageID, GameManager.instance.UserObj.OItem.Item(StorageID).Count);
        UILabel PriceLabel = SellBar.transform.FindChild("PriceLabel").GetComponent<UILabel>();
        Utils.Show(PriceLabel.gameObject);
        int itemCount;

		ItemData itemData = GameManager.instance.UserObj.OItem.Item (StorageID).Data;
		itemData.LabelPrice (PriceLabel);
		
        itemCount = GameManager.instance.UserObj.OItem.Item(StorageID).Count;

        UILabel AmountLabel = SellBar.transform.FindChild("AmountLabel").GetComponent<UILabel>();
        Utils.Show(AmountLabel.gameObject);
        AmountLabel.text = itemCount.ToString() + " " + Localization.Get(Localization.Get("ea"));

        // A slider appears only for stacks above 1; single items always sell 1.
        if (itemCount > 1)
        {
            UISlider scroll = SellBar.transform.FindChild("AmountScroll").GetComponent<UISlider>();
            Utils.Show(scroll.gameObject);
            // CurrentSell tells OnChangeAmountScroll which entry of SellItems to update.
            CurrentSell = GameManager.instance.UserObj.OItem.Item(StorageID);
            // Starting at value 1 matches the full count stored above.
            scroll.value = 1;
            // One step per unit, so a 5-item stack gives slider values 0, 0.25, 0.5, 0.75 and 1.
            scroll.numberOfSteps = itemCount;
            // Clears earlier handlers so only the current item's amount label and slider are
            // bound.
            scroll.onChange.Clear();
            scroll.onChange.Add(new EventDelegate(() => { OnChangeAmountScroll(AmountLabel, scroll); }));
            UpdateInventoryListScrollView();
        }
        else
        {
            Utils.Hide(SellBar.transform.FindChild("AmountScroll").gameObject);
            UpdateInventoryListScrollView();
        }
    }

    void OnChangeAmountScroll(UILabel AmountLabel, UISlider AmountScroll)
    {
        // Maps slider value 0–1 onto amounts 1 to Count; with Count 5, value 0.5 gives
        // RoundToInt(0.5 × 4) + 1 = 3, value 0 gives 1 and value 1 gives 5.
        SellItems[CurrentSell.StorageID] = Mathf.RoundToInt(AmountScroll.value * (CurrentSell.Count - 1)) + 1;
        AmountLabel.text = SellItems[CurrentSell.StorageID] + " " + Localization.Get(Localization.Get("ea"));
        Check();
    }

    /// <summary>
    /// Dictionary.Remove on an ID not in the sale leaves the map unchanged.
    /// </summary>
    public void SellUnSelect(int StorageID)
    {
        SoundManager.SFX.Play(SoundManager.SFX.Cancel, false);

        SellItems.Remove(StorageID);
        Utils.Hide(
            SellBar.transform.FindChild("PriceLabel").gameObject, 
            SellBar.transform.FindChild("AmountScroll").gameObject,
            SellBar.transform.FindChild("AmountLabel").gameObject
        );
        UpdateInventoryListScrollView();
    }

    /// <summary>
    /// Enables commit only while something is selected and refreshes the total label from
    /// TotalSell.
    /// </summary>
    public void Check()
    {
        SellBar.transform.FindChild("ButtonSellCommit").GetComponent<UIButton>().isEnabled = SellItems.Count > 0;
        SellBar.transform.FindChild("TotalZenyLabel").GetComponent<UILabel>().text = TotalSell.ToString("n0").Replace("٬", ",");
    }
    /// <summary>
    /// Sum over the sale of each item's sell price times its chosen amount; for example, 3 units at
    /// 50 plus 1 unit at 200 totals 350.
    /// </summary>
    int TotalSell
    {
        get
        {
            int resultTotalSell = 0;
            foreach (int StorageID in SellItems.Keys)
            {
                resultTotalSell += GameManager.instance.UserObj.OItem.Item(StorageID).Data.SellPrice * SellItems[StorageID];
            }
            return resultTotalSell;
        }
    }

    /// <summary>
    /// Cross-fades from the inventory to the bag: the inventory fades out, the bag is shown at
    /// alpha 0, and after one animation time the state changes and the bag fades in.
    /// </summary>
    public void ButtonManageBag() 
    {
        SoundManager.SFX.Play(SoundManager.SFX.Menu, false);

        TweenAlpha.Begin(InventoryContainer, PageController.instance.AnimationTime, 0).method = UITweener.Method.EaseOut;

        Utils.Show(BagContainer);
        BagContainer.GetComponent<UIWidget>().alpha = 0;
        Utils.DoNextSecs(PageController.instance.AnimationTime, () => {
            Navigation.instance.GoTo();
            TownPanel.instance.CurrentState = TownPanel.TownState.HOME_BAG;
            TownPanel.instance.CurrentPageGameObject = BagContainer;
            Navigation.instance.setLabel();

            TweenAlpha tween = TweenAlpha.Begin(this.BagContainer, PageController.instance.AnimationTime, 1);
            tween.method = UITweener.Method.EaseOut;
            // AfterButtonManageBag is checked when the delay ends; if set, it runs once after the
            // fade-in finishes and is then cleared.
            if (AfterButtonManageBag != null) {
                tween.SetOnFinished(() => {
                    AfterButtonManageBag ();
                    AfterButtonManageBag = null;
                });
            }
        });
    }

    /// <summary>
    /// Reverse cross-fade from the bag back to the inventory, re-rendering the list while it is
    /// still invisible.
    /// </summary>
    public void ButtonAllItems()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Menu, false);
        TownPanel.instance.CurrentPageGameObject = InventoryContainer;

        TweenAlpha.Begin(this.BagContainer, PageController.instance.AnimationTime, 0).method = UITweener.Method.EaseOut;

        Utils.Show(InventoryContainer);
        InventoryContainer.GetComponent<UIWidget>().alpha = 0;
        RenderInventoryList();
        Utils.DoNextSecs(PageController.instance.AnimationTime, () => {

            Navigation.instance.GoTo();
            TownPanel.instance.CurrentState = TownPanel.TownState.HOME_INVENTORY;
            Navigation.instance.setLabel();

            TweenAlpha.Begin(InventoryContainer, PageController.instance.AnimationTime, 1).method = UITweener.Method.EaseOut;
        });
    }

    /// <summary>
    /// Opens bag management with a callback that does nothing.
    /// </summary>
    public void ManageBag()
    {
        ManageBagReal(() => {});
    }

    /// <summary>
    /// Creates the bag selection overlay under this object, then sets the bag-manage state, anchors
    /// the overlay and passes cb to its Render.
    /// </summary>
    public void ManageBagReal(System.Action cb)
    {
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        Utils.InstantiateEasy(gameObject, "Main/BagSelectItemContainer", (Panel) =>
        {
            Navigation.instance.GoTo();
            TownPanel.instance.CurrentState = TownPanel.TownState.HOME_BAG_MANAGE;
            Navigation.instance.setLabel();
            UIPanel panel = Panel.GetComponent<UIPanel>();
            // Places the navigation panel one depth above the overlay so it stays on top.
            Navigation.instance.panel.depth = panel.depth + 1;
            // Stretches the overlay over the whole town panel; zero offsets on all four sides.
            panel.SetAnchor(TownPanel.instance.gameObject, 0, 0, 0, 0);
            panel.updateAnchors = UIRect.AnchorUpdate.OnStart;
            panel.ResetAndUpdateAnchors();

            // The overlay's inner container is anchored to this home panel so its contents line up
            // with it.
            UIWidget snapContainer = BagSelectItemContainer.instance.Container.GetComponent<UIWidget>();
            snapContainer.SetAnchor(this.gameObject, 0, 0, 0, 0);
            snapContainer.ResetAndUpdateAnchors();
			BagSelectItemContainer.instance.Render(cb);
            // The overlay's done callback returns to the bag state.
            BagSelectItemContainer.instance.OnDone = OnDoneBagSelectItemContainer;
        });
    }

    /// <summary>
    /// Returns to the bag state and re-renders the bag container to show the changes.
    /// </summary>
    void OnDoneBagSelectItemContainer()
    {
        Navigation.instance.GoTo();
        TownPanel.instance.CurrentState = TownPanel.TownState.HOME_BAG;
        Navigation.instance.setLabel();
        BagContainer.GetComponent<BagContainer>().Render();
    }

    /// <summary>
    /// Switches from the inventory to the fuse screen, hiding header and footer, and hands it the
    /// data of the fragment chosen in FragmentSelect; SelectedStorageID is -1 after
    /// FragmentUnselect.
    /// </summary>
    public void OnFuseFragment()
    {
        Utils.Hide(InventoryContainer);
        Utils.Show(fuseController.gameObject);
        HeaderFooterPanel.instance.Hide();
        TownPanel.instance.CurrentPageGameObject = fuseController.gameObject;
        fuseController.PrepareFragment(GameManager.instance.UserObj.OItem.Item(this.SelectedStorageID).Data);
    }
	/// <summary>
	/// Drops the reference to the loaded prefab when this component is destroyed.
	/// </summary>
	void OnDestroy () {
        itemIconPrototype = null;
    }
}
