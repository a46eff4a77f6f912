/*
 * A popup that Show opens with either its unit or its item content visible, and that each of its
 * three buttons closes before sending the player elsewhere. Awake registers the static instance
 * and starts hidden, with the background scaled to zero. Show and Hide scale the background in and
 * out over 0.1 seconds and toggle a full-screen overlay. The buttons go to the unit panel, the
 * town home's inventory or the shop, loading the target panel first when it does not yet exist.
 */
using UnityEngine;

public class OverCapPanel : MonoBehaviour {
    public static OverCapPanel instance;
	public GameObject Unit;
	public GameObject Item;
    public GameObject OverRay;
    public Transform Background;

    void Awake()
    {
        instance = this;
        Utils.Hide(OverRay);
        Background.localScale = Vector3.zero;
    }

    public enum Type
    {
        UNIT,
        ITEM
    }

    public void Show(Type type)
    {
        Utils.Show(OverRay);
        TweenScale.Begin(Background.gameObject, 0.1f, Vector3.one);

        
        // Stretches the overlay to the UI root with zero margins each time the popup opens, so it
        // covers the whole screen.
        OverRay.GetComponent<UISprite>().SetAnchor(GameManager.instance.UIRoot, 0, 0, 0, 0);
        OverRay.GetComponent<UISprite>().ResetAndUpdateAnchors();

        switch (type)
        {
            case Type.ITEM:
                Utils.Show(Item);
                Utils.Hide(Unit);
                break;

            case Type.UNIT:
                Utils.Show(Unit);
                Utils.Hide(Item);
                break;

            default:
                // Reached only by a value cast to Type that is neither of its two members.
                throw new UnityException("Unknow Overcap Type");
        }
    }

    public void Hide()
    {
        TweenScale.Begin(Background.gameObject, 0.1f, Vector3.zero);
        Utils.Hide(OverRay);
        // Closing also hides the preparation panel when one exists.
        if(PreparePanel.instance != null)
        {
            PreparePanel.instance.Hide();
        }
    }

    public void ButtonUnits()
    {
        SoundManager.SFX.Play (SoundManager.SFX.OK);
        HeaderFooterPanel.instance.MenuBar.StateSet ("Unit");
        Hide();
        if (UnitPanel.instance == null)
        {
            GameManager.instance.LoadUnitPanel();
        }
        else
        {
            UnitPanel.instance.Show(UnitPanel.UnitStage.NORMAL);
        }
    }

	public void ButtonItems()
	{
		SoundManager.SFX.Play (SoundManager.SFX.OK);
		HeaderFooterPanel.instance.MenuBar.StateSet ("Town");
		Hide ();
		
		
		// With no town panel yet, the home is shown by a callback that runs after loading.
		// Otherwise input is blocked until the inventory is entered, and setting AfterShow makes
		// showing the home go straight on to its inventory.
		if(TownPanel.instance == null)
		{
			GameManager.instance.AfterLoadTownPanel = delegate {
				TownPanel.instance.home.Show();
			};
			GameManager.instance.LoadTownPanel();
		}
		else
		{
            LoadingPanel.instance.Block(true);
            TownPanel.instance.home.AfterEnterInventory = delegate
            {
                LoadingPanel.instance.Block(false);
            };
			TownPanel.instance.home.AfterShow = TownPanel.instance.home.EnterInventory;

			if (TownPanel.instance.CurrentState == TownPanel.TownState.HOME) {
				TownPanel.instance.home.Show();
			} else {
				TownPanel.instance.Show (TownPanel.TownState.MAIN, delegate {			
					TownPanel.instance.home.Show();
				});
			}
		}
	}

    public void ButtonExpend()
    {
		SoundManager.SFX.Play (SoundManager.SFX.OK);
        Hide();
		
		HeaderFooterPanel.instance.MenuBar.StateSet ("Shop");
        Navigation.instance.ShowOver(11);
        ShopPanel.instance.Show("OtherShop");
    }

    void OnDestroy()
    {
        instance = null;
    }
}
