/*
 * Runs the town screen. Show builds the map from the reward lists in GameManager's TownObj,
 * skipping the rewards already counted in PostData, loads the drop sprites and starts ambient
 * animations that reschedule themselves. CurrentState records which page is up: ShowBuilding and
 * ShowPage move forward, Show(TownState) moves back, both through PageController, and
 * CurrentPageGameObject is the page the next slide starts from. Resource taps, opened wardrobes
 * and crafts are applied locally at once and queued in PostData, HousePostData and the alchemist
 * and blacksmith PostData. Hide sends each non-empty queue in turn, waiting for each reply, and
 * then destroys the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class TownPanel : MonoBehaviour
{
    /// <summary>
    /// Each value is one page or sub page. NavText turns it into the header title. Show(TownState)
    /// animates a back step only for the values it has a case for; for any other value it just sets
    /// CurrentState and refreshes the label.
    /// </summary>
    public enum TownState
    {
        MAIN,
        HOME,
        HOME_INVENTORY,
        HOME_INVENTORY_SELL,
        HOME_INVENTORY_FRAGMENT,
        HOME_INVENTORY_FRAGMENT_SELECTED,
        HOME_BAG,
        HOME_BAG_MANAGE,
        TOWNHALL,
        TOWNHALL_UPGRADE,
        ALCHEMIST,
        ALCHEMIST_CREATE_LIST,
        ALCHEMIST_CREATE_ITEM,
        BLACKSMITH,
        BLACKSMITH_CREATE_LIST,
        BLACKSMITH_CREATE_ITEM,
        BLACKSMITH_CREATE_SPECIAL,
        BLACKSMITH_ENHANCE_LIST,
        BLACKSMITH_ENHANCE_ITEM,
        FAIRY,
        FAIRY_GIFT_LIST,
        FAIRY_FAIRY_LIST,
        PEARL_SHOP_MAIN,
        PEARL_SHOP_SHOP,
        SECRET_SHOP_MAIN,
        SECRET_SHOP_SHOP,
        HOUSE1,
        HOUSE2,
        HOUSE3,
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. The delayed animation callbacks test it for null,
    /// which ends their self-rescheduling once the panel is gone.
    /// </summary>
    public static TownPanel instance;

    /// <summary>
    /// Counts the rewards taken this visit for each building, keyed "farm", "forest", "river" or
    /// "mine". The first tap stores the string "1" and later taps increment it through AsInt. Show
    /// starts each building's remaining rewards at this count, and BeforeDestroy sends the whole
    /// object to ConfigUrl.TownLeave.
    /// </summary>
    public JSONClass PostData = new JSONClass();
    /// <summary>
    /// Keys of the cupboards opened this visit, such as "cupboard3". BeforeDestroy sends them to
    /// ConfigUrl.TownHouseLeave.
    /// </summary>
    private JSONArray HousePostData = new JSONArray();

    public GameObject Container;

    public GameObject TownContainer;
    public UIScrollView TownScrollView;

    public GameObject HouseContainer;

    /// <summary>
    /// Enabled by WardrobeOpen while a wardrobe result is on screen. Disabled again on entering a
    /// house and by WardrobeResultAccept.
    /// </summary>
    public BoxCollider BlockBackCollider;

    public TownHall townHall;
    public Alchemist alchemist;
    public Blacksmith blacksmith;
    public FairyHouse fairyHouse;
    public PearlShopContainer pearlShop;
    public Home home;

    public GameObject MaterialIcon;
    public AudioClip PickUpClip;
    public Transform HomeContainer;

    public BagContainer bagContainer;

    public SecretShopController secretShop;

    public GameObject SecretShopIcon;

    public GameObject BlacksmithNewIcon;
    public GameObject SecretShopNewIcon;

    public UISprite[] NPCArray;

    public UI2DSpriteAnimation WellAnimation;
    public UI2DSpriteAnimation PearlShopAnimation;
    public UI2DSpriteAnimation BlacksmithAnimation;
    public UI2DSpriteAnimation AlchemistAnimation;

    public UISpriteAnimation Fish1Animation;
    public UISpriteAnimation Fish2Animation;

    public GameObject BlacksmithCursor1;
    public GameObject BlacksmithCursor2;
    public GameObject BlacksmithCursor3;
    public GameObject BlacksmithCursor4;

    /// <summary>
    /// Found by tag in Awake. Its world position is where the zeny icons fly to.
    /// </summary>
    [HideInInspector]
    public Transform ZenyLabel;
    [HideInInspector]
    public Transform StarDustLabel;

    /// <summary>
    /// Written by ShowPage, Show(TownState), AnimateTownToHouse and AnimateCurrentToHomeMain. The
    /// HOME and HOME_BAG back steps branch on the value it held before the change.
    /// </summary>
    public TownState CurrentState = TownState.MAIN;

    /// <summary>
    /// Sprites keyed by "zeny", "stardust" or an item codename. It is filled once, when the first
    /// Show's load completes, and a later Show keeps it. ResoruceCollect indexes it with no
    /// fallback, so every key a tap can need must already be loaded.
    /// </summary>
    private Dictionary<string, Sprite> itemDropSprites;

    /// <summary>
    /// The two cupboard numbers of the house being shown: house 1 uses 1 and 2, house 2 uses 3 and
    /// 4, house 3 uses 5 and 6. Wardrobe1 reads slot 0 and Wardrobe2 reads slot 1.
    /// </summary>
    private int[] WardrobeIndexs = new int[2];

    /// <summary>
    /// The page on screen, set by the completion callbacks. The MAIN, BLACKSMITH_CREATE_LIST,
    /// BLACKSMITH_ENHANCE_LIST and HOME back steps slide away from it.
    /// </summary>
    [HideInInspector]
    public GameObject CurrentPageGameObject;

    /// <summary>
    /// HOME_BAG_MANAGE adds the active bag number, so bag 2 reads as the localized "bag" followed
    /// by " 2". Each HOUSE value adds its own number in the same way.
    /// </summary>
    public string NavText
    {
        get
        {
            switch (CurrentState)
            {
                case TownState.MAIN:
                    return Localization.Get("town");
                case TownState.HOME:
                    return Localization.Get("home");
                case TownState.HOME_INVENTORY:
                    return Localization.Get("inventory");
                case TownState.HOME_INVENTORY_SELL:
                    return Localization.Get("sell_item");
                case TownState.HOME_INVENTORY_FRAGMENT:
                case TownState.HOME_INVENTORY_FRAGMENT_SELECTED:
                    return Localization.Get("fuse_unit_fragment");
                case TownState.HOME_BAG:
                    return Localization.Get("manage_bag");
                case TownState.HOME_BAG_MANAGE:
                    return Localization.Get("bag") + " " + GameManager.instance.UserObj.ActiveBagID;
                case TownState.TOWNHALL:
                    return Localization.Get("town_hall");
                case TownState.TOWNHALL_UPGRADE:
                    return Localization.Get("town_upgrade");
                case TownState.ALCHEMIST:
                    return Localization.Get("alchemist");
                case TownState.ALCHEMIST_CREATE_LIST:
                    return Localization.Get("create_item_list");
                case TownState.ALCHEMIST_CREATE_ITEM:
                    return Localization.Get("create_item");
                case TownState.BLACKSMITH:
                    return Localization.Get("blacksmith");
                case TownState.BLACKSMITH_CREATE_LIST:
                    return Localization.Get("create_equipment_list");
                case TownState.BLACKSMITH_CREATE_ITEM:
                    return Localization.Get("create_equipment");
                case TownState.BLACKSMITH_CREATE_SPECIAL:
                    return Localization.Get("create_equipment_special");
                case TownState.BLACKSMITH_ENHANCE_LIST:
                    return Localization.Get("enhance_equipment_list");
                case TownState.BLACKSMITH_ENHANCE_ITEM:
                    return Localization.Get("enhance_equipment_list");
                case TownState.FAIRY:
                    return Localization.Get("fairy_house");
                case TownState.FAIRY_GIFT_LIST:
                    return Localization.Get("select_gift");
                case TownState.FAIRY_FAIRY_LIST:
                    return Localization.Get("select_fairy");
                case TownState.PEARL_SHOP_MAIN:
                case TownState.PEARL_SHOP_SHOP:
                    return Localization.Get("pearl_shop");
                case TownState.SECRET_SHOP_MAIN:
                case TownState.SECRET_SHOP_SHOP:
                    return Localization.Get("secret_shop");
                case TownState.HOUSE1:
                    return Localization.Get("house") + " 1";
                case TownState.HOUSE2:
                    return Localization.Get("house") + " 2";
                case TownState.HOUSE3:
                    return Localization.Get("house") + " 3";
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Both tags must be in the scene, because the label lookups call .transform on the search
    /// result. A drag on the town map hides the menu bar.
    /// </summary>
    void Awake()
    {
        instance = this;
        ZenyLabel = GameObject.FindGameObjectWithTag("ZenyLabel").transform;
        StarDustLabel = GameObject.FindGameObjectWithTag("StardustLabel").transform;
        TownScrollView.onDragStarted = onDragTownScrollview;
    }

    private void onDragTownScrollview()
    {
        MenuBarController.instance.Hide();
    }

    /// <summary>
    /// When the grid's Y scale is not 1, each NPC sprite's x becomes -130 times that scale, y is
    /// kept and z becomes 0. For example, a scale of 1.2 puts x at -156.
    /// </summary>
    void Start()
    {
        if (GameManager.instance.getGridScaleY != 1f)
        {
            for (int i = 0; i < NPCArray.Length; i++)
            {
                this.NPCArray[i].transform.localPosition = new Vector3(-130f * GameManager.instance.getGridScaleY,
                                                                        this.NPCArray[i].transform.localPosition.y);
            }
        }
    }

    /// <summary>
    /// Opens the town map. The reward pass below must run before the sprite load, because it
    /// decides which sprites to request.
    /// </summary>
    public void Show()
    {
        // The icon is faded in by Utils.Show only when the shop is unlocked; the SetActive line
        // below then matches its visibility to the flag either way.
        if (GameManager.instance.TownObj.isSecretShopUnlock)
        {
            Utils.Show(SecretShopIcon);
        }

        SecretShopIcon.SetActive(GameManager.instance.TownObj.isSecretShopUnlock);
        SecretShopNewIcon.SetActive(GameManager.instance.TownObj.isSecretShopNew);
        BlacksmithNewIcon.SetActive(GameManager.instance.TownObj.isEnhanceNew);

        bool isDropZeny = false;
        bool isDropStardust = false;

        // The state goes back to MAIN and the map becomes the current page, so back steps start
        // from the map.
        Navigation.instance.GoTo(Navigation.GamePage.Town);
        CurrentState = TownState.MAIN;
        CurrentPageGameObject = TownContainer;
        Navigation.instance.setLabel();

        HeaderFooterPanel.instance.Hide("menubar");
        Utils.Show(TownContainer); HideOther();
        List<Item> DropItems = new List<Item>();
        string[] Buildings = { "farm", "forest", "river", "mine" };
        Transform _townChildren = TownContainer.transform;
        // For each building, rewards from index PostData[building] up to the end of its Materials
        // are still to collect.
        foreach (string _building in Buildings)
        {
            int _buildDropCount = 0;
            if (PostData[_building] != null)
            {
                _buildDropCount = PostData[_building].AsInt;
            }
            Resource _buildRoom = null;
            switch (_building)
            {
                case "farm":
                    _buildRoom = GameManager.instance.TownObj.Farm;
                    break;
                case "forest":
                    _buildRoom = GameManager.instance.TownObj.Forest;
                    break;
                case "river":
                    _buildRoom = GameManager.instance.TownObj.River;
                    break;
                case "mine":
                    _buildRoom = GameManager.instance.TownObj.Mine;
                    break;
            }
            // The child is looked up as the building name with its first letter capitalized plus
            // "Container", such as "FarmContainer". ResoruceCollect turns that name back into
            // "farm".
            Transform _buildContainer = _townChildren.FindChild(Utils.UpperCaseFirst(_building, ' ', false) + "Container");
            Transform _buildIcon = _buildContainer.FindChild("Icon");
            // Example: five Materials with PostData "farm" at 2 leaves rewards 2 to 4. The icon
            // becomes tappable and gets the "_get" sprite and the sparkle, and those three rewards
            // decide which sprites to load.
            if (_buildRoom.Materials.Length > _buildDropCount)
            {
                _buildContainer.GetComponent<BoxCollider>().enabled = true;
                _buildIcon.GetComponent<UISprite>().spriteName = _building + "_get";
                Utils.Show(_buildIcon.FindChild("Sparkle").gameObject);
                for (int j = _buildDropCount; j < _buildRoom.Materials.Length; j++)
                {
                    switch (_buildRoom.Materials[j].Type)
                    {
                        case ResourceType.MATERIAL:
                            DropItems.Add(new Item(0, _buildRoom.Materials[j].MaterialID.Value, 1));
                            break;
                        case ResourceType.ZENY:
                            isDropZeny = true;
                            break;
                        case ResourceType.STARDUST:
                            isDropStardust = true;
                            break;
                    }
                }
            }
            else
            {
                _buildContainer.GetComponent<BoxCollider>().enabled = false;
                _buildIcon.GetComponent<UISprite>().spriteName = _building;
                Utils.Hide(_buildIcon.FindChild("Sparkle").gameObject);
            }
        }
        // Sprites are requested only while none are held. When nothing is left to collect, the
        // loading panel is hidden right away.
        if (itemDropSprites == null)
        {
            if (DropItems.Count > 0 || isDropStardust || isDropZeny)
            {
                if (DropItems.Count <= 0)
                {
                    // When only zeny or stardust drop, a fixed item is added, so the load always
                    // gets at least one item.
                    DropItems.Add(new Item(0, 1, 1));
                }

                // The small loading panel stays up until LoadImageDropCompleted hides it.
                LoadingPanel.instance.ShowSmall(false);
                List<string> _dropCodenames = new List<string>();

                if (isDropZeny) _dropCodenames.Add("zeny");
                if (isDropStardust) _dropCodenames.Add("stardust");

                ItemHelper.LoadImageDrop(DropItems.ToArray(), _dropCodenames.ToArray(),
                    delegate(Dictionary<string, Sprite> Sprites)
                    {
                        LoadImageDropCompleted(Sprites);
                    });
            }
            else
            {
                LoadingPanel.instance.Hide();
            }
        }
        
        // The scene animations are paused first, then each one gets its own delayed playback chain
        // below.
        Utils.Hide(WellAnimation.gameObject);
        WellAnimation.Pause();
        PearlShopAnimation.Pause();
        BlacksmithAnimation.Pause();
        AlchemistAnimation.Pause();
        Fish1Animation.Pause();
        Fish2Animation.Pause();

        bool _isEveningWell = false;
        // The well is shown only during local hour 0 or when canBackDoor holds.
        if (DateTime.Now.Hour == 0)
        {
            if (UnityEngine.Random.Range(0, 1) == 0)
            {
                _isEveningWell = true;
            }
        }
        if (_isEveningWell || canBackDoor)
        {
            Utils.Show(WellAnimation.gameObject);
            ShowWellAnimation();
        }
        ShowPearlShopAnimation();
        ShowBlacksmithAnimation();
        ShowAlchemistAnimation();
        ShowFish1Animation();
        ShowFish2Animation();

        GameManager.instance.PostBagData();
        Utils.Show(Container);

        // Cutscene 4 plays first, then cutscene 5 on a later visit; once both are complete, the
        // background music plays.
        if (!GameManager.instance.UserObj.CompleteCutscene.Contains(4))
        {
            Loader.plotPanel(HeaderFooterPanel.instance.gameObject,
                delegate()
                {
                    PlotPanel.instance.Init(4);
                });

        }
        else if (!GameManager.instance.UserObj.CompleteCutscene.Contains(5))
        {
            Loader.plotPanel(HeaderFooterPanel.instance.gameObject,
                delegate()
                {
                    PlotPanel.instance.Init(5);
                });
        }
        else
        {
            SoundManager.BGM.Play(SoundManager.BGM.StoryChill, true);
        }

        // Deferred one frame so the scroll view resets after the containers shown above are laid
        // out.
        Utils.DoNextFrame(TownContainer.transform.parent.GetComponent<UIScrollView>().ResetPosition);
        // The blacksmith pointer appears only when the beginner missions hold exactly one entry
        // and its codename is "mission_beginner_4". In that case the menu bar's town pointer is
        // hidden.
        if (GameManager.instance.UserObj.Mission.HasKey("beginner") &&
           GameManager.instance.UserObj.Mission["beginner"].Count == 1)
        {

            JSONClass data = GameManager.instance.UserObj.Mission["beginner"].AsObject.FirstValue.AsObject;
            if (data["codename"].AsString == "mission_beginner_4")
            {
                Utils.Show(BlacksmithCursor1);
                Utils.Hide(MenuBarController.instance.TownCursor);
            }
            else
            {
                Utils.Hide(BlacksmithCursor1);
            }
        }
    }

    /// <summary>
    /// Keeps the sprites for ResoruceCollect, lifts the loading panel and resets the scroll again,
    /// since the map may have changed while loading.
    /// </summary>
    private void LoadImageDropCompleted(Dictionary<string, Sprite> Sprites)
    {
        itemDropSprites = Sprites;
        LoadingPanel.instance.Hide();
        Utils.DoNextFrame(TownContainer.transform.parent.GetComponent<UIScrollView>().ResetPosition);
    }

    #region Animation

    /// <summary>
    /// Each Show/Play pair forms a loop. Show waits a random delay and Play replays the clip and
    /// calls Show again, until instance is null. The delays are 15–25 s for the well, 3–5 s for the
    /// pearl shop, 1.5–3 s for the blacksmith and 5–7 s for the alchemist.
    /// </summary>
    private void ShowWellAnimation()
    {
        Utils.DoNextSecs(UnityEngine.Random.Range(15f, 25f), () => PlayWellAnimation());
    }

    private void PlayWellAnimation()
    {
        if (instance != null)
        {
            WellAnimation.enabled = true;
            WellAnimation.ResetToBeginning();
            WellAnimation.Play();
            ShowWellAnimation();
        }
    }

    private void ShowPearlShopAnimation()
    {
        Utils.DoNextSecs(UnityEngine.Random.Range(3f, 5f), () => PlayPearlShopAnimation());
    }

    private void PlayPearlShopAnimation()
    {
        if (instance != null)
        {
            PearlShopAnimation.Play();
            ShowPearlShopAnimation();
        }
    }

    private void ShowBlacksmithAnimation()
    {
        Utils.DoNextSecs(UnityEngine.Random.Range(1.5f, 3f), () => PlayBlacksmithAnimation());
    }

    private void PlayBlacksmithAnimation()
    {
        if (instance != null)
        {
            BlacksmithAnimation.Play();
            ShowBlacksmithAnimation();
        }
    }

    private void ShowAlchemistAnimation()
    {
        Utils.DoNextSecs(UnityEngine.Random.Range(5f, 7f), () => PlayAlchemistAnimation());
    }

    private void PlayAlchemistAnimation()
    {
        if (instance != null)
        {
            AlchemistAnimation.Play();
            ShowAlchemistAnimation();
        }
    }

    private void ShowFish1Animation()
    {
        // The integer Range(0, 2) returns 0 or 1, so the fish faces left or right with even odds.
        // The sign becomes the x scale.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            ShowFish1Animation(-1);
        }
        else
        {
            ShowFish1Animation(1);
        }
    }

    /// <summary>
    /// Waits 2–8 s before the next jump.
    /// </summary>
    private void ShowFish1Animation(float ScaleX)
    {
        Utils.DoNextSecs(UnityEngine.Random.Range(2.0f, 8.0f), () => PlayFish1Animation(ScaleX));
    }

    /// <summary>
    /// Places the fish at a random point in its pond box, scaled by the grid's Y scale, and sizes
    /// it uniformly at 0.5–1.1, keeping the facing sign. It then replays the clip and schedules the
    /// next jump.
    /// </summary>
    private void PlayFish1Animation(float ScaleX)
    {
        if (instance != null && Fish1Animation != null)
        {
            Fish1Animation.transform.localPosition = new Vector3(UnityEngine.Random.Range(-280f, -250f),
                                                                 UnityEngine.Random.Range(-480, -425f)) * GameManager.instance.getGridScaleY;
            float RandScale = UnityEngine.Random.Range(0.5f, 1.1f);
            Fish1Animation.transform.localScale = new Vector3(ScaleX * RandScale, 1 * RandScale, 1 * RandScale);
            Fish1Animation.ResetToBeginning();
            Fish1Animation.Play();
            ShowFish1Animation();
        }
    }

    private void ShowFish2Animation()
    {
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            ShowFish2Animation(-1);
        }
        else
        {
            ShowFish2Animation(1);
        }
    }

    /// <summary>
    /// Unlike fish 1, the null checks for fish 2 happen in the delayed lambda, so
    /// PlayFish2Animation itself assumes the animation still exists.
    /// </summary>
    private void ShowFish2Animation(float ScaleX)
    {
        Utils.DoNextSecs(UnityEngine.Random.Range(2.0f, 8.0f), () =>
        {
            if (instance != null && Fish2Animation != null)
                PlayFish2Animation(ScaleX);
        });
    }

    private void PlayFish2Animation(float ScaleX)
    {
        // Same placement as fish 1 but in the second fish's box: x from 32.5 to 60 and y from -480
        // to -385, before scaling.
        Fish2Animation.transform.localPosition = new Vector3(UnityEngine.Random.Range(32.5f, 60f),
                                                            UnityEngine.Random.Range(-480f, -385f)) * GameManager.instance.getGridScaleY;
        float RandScale = UnityEngine.Random.Range(0.5f, 1.1f);
        Fish2Animation.transform.localScale = new Vector3(ScaleX * RandScale, 1 * RandScale, 1 * RandScale);
        Fish2Animation.ResetToBeginning();
        Fish2Animation.Play();
        ShowFish2Animation();
    }

    #endregion

    /// <summary>
    /// Back step with a callback that does nothing.
    /// </summary>
    public void Show(TownState State)
    {
        Show(State, () => { });
    }

    /// <summary>
    /// Back navigation to State. Only the MAIN case runs cb, after HideOther; every other case
    /// ignores it.
    /// </summary>
    public void Show(TownState State, Action cb)
    {
        // Kept before CurrentState is overwritten, because the HOME and HOME_BAG cases choose
        // their path from the page being left.
        TownState BeforeState = CurrentState;
        CurrentState = State;
        Navigation.instance.setLabel();

        switch (State)
        {
            case TownState.MAIN:
                PageController.instance.AnimateSubPageBackword(CurrentPageGameObject, TownContainer,
                    () => HeaderFooterPanel.instance.Hide("menubar"),
                    () => { HideOther(); cb(); }
                );
                break;
            case TownState.TOWNHALL:
                PageController.instance.AnimateSubPageBackword(townHall.UpgradeContainer, townHall.MainContainer,
                    () => { },
                    () => CurrentPageGameObject = townHall.MainContainer
                );
                break;
            case TownState.ALCHEMIST:
                PageController.instance.AnimateSubPageBackword(alchemist.ListContainer, alchemist.MainContainer,
                    () => { },
                    () => CurrentPageGameObject = alchemist.MainContainer
                );
                break;
            case TownState.ALCHEMIST_CREATE_LIST:
                // In alchemize mode the header gets the craft-material title instead of the
                // default one set just above.
                if (alchemist.CurrentCraftType == "alchemize")
                {
                    Navigation.instance.setLabel(Localization.Get("craft_material"));
                }
                PageController.instance.AnimateSubPageBackword(alchemist.CreateContainer, alchemist.ListContainer,
                    () => AnimateAlchemistCreateToAlchemistList(),
                    () => CurrentPageGameObject = alchemist.ListContainer
                );
                break;
            case TownState.BLACKSMITH:
                PageController.instance.AnimateSubPageBackword(blacksmith.ListContainer, blacksmith.MainContainer,
                    () => { },
                    () => CurrentPageGameObject = blacksmith.MainContainer
                );
                break;
            case TownState.BLACKSMITH_CREATE_LIST:
                PageController.instance.AnimateSubPageBackword(CurrentPageGameObject, blacksmith.ListContainer,
                    () => { AnimateBlacksmithCreateToBlacksmithList(); Navigation.instance.setLabel(); },
                    () => CurrentPageGameObject = blacksmith.ListContainer
                );
                break;
            case TownState.BLACKSMITH_ENHANCE_LIST:
                PageController.instance.AnimateSubPageBackword(CurrentPageGameObject, blacksmith.ListContainer,
                    () => blacksmith.RenderEnhanceList(),
                    () => CurrentPageGameObject = blacksmith.ListContainer
                );
                break;
            case TownState.FAIRY:
                PageController.instance.AnimateSubPageBackword(fairyHouse.GiftListContainer, fairyHouse.MainContainer,
                    () => { },
                    () => CurrentPageGameObject = fairyHouse.MainContainer
                );
                break;
            case TownState.FAIRY_GIFT_LIST:
                PageController.instance.AnimateSubPageBackword(fairyHouse.FairyListContainer, fairyHouse.GiftListContainer,
                    () => fairyHouse.RenderGiftList(),
                    () => CurrentPageGameObject = fairyHouse.GiftListContainer
                );
                break;
            case TownState.PEARL_SHOP_MAIN:
                PageController.instance.AnimateSubPageBackword(pearlShop.ShopContainer, pearlShop.MainContainer,
                    () => { },
                    () => CurrentPageGameObject = pearlShop.MainContainer
                );
                break;
            case TownState.SECRET_SHOP_MAIN:
                PageController.instance.AnimateSubPageBackword(secretShop.ShopContainer, secretShop.MainContainer,
                    () => { },
                    () => CurrentPageGameObject = secretShop.MainContainer
                );
                break;
            // Pressing back on the home main page returns to the map. From any deeper home page,
            // it slides back to the home main page and AnimateCurrentToHomeMain undoes the mode
            // that page was in.
            case TownState.HOME:
            case TownState.HOME_INVENTORY:
                if (BeforeState == TownState.HOME)
                {
                    Show(TownState.MAIN);
                }
                else
                {
                    PageController.instance.AnimateSubPageBackword(CurrentPageGameObject, home.MainContainer,
                        () => AnimateCurrentToHomeMain(BeforeState),
                        () => CurrentPageGameObject = home.MainContainer
                    );
                }
                break;
            case TownState.HOME_INVENTORY_FRAGMENT:
                // Back from the fuse page: the fragment list again, drawn anew (a fuse spends
                // fragments), in fragment mode with none picked, and the header the page hid.
                PageController.instance.AnimateSubPageBackword(home.fuseController.gameObject, home.InventoryContainer,
                    () => { HeaderFooterPanel.instance.Show(); home.RenderInventoryList(); home.OnClickButtonFragment(); home.FragmentUnselect(); },
                    () => CurrentPageGameObject = home.InventoryContainer
                );
                break;
            // From the inventory or sell page, CurrentState is put back to that page before
            // calling Show(HOME). The nested call then sees BeforeState as not HOME and slides to
            // the home main page instead of the map. From anywhere else, only the bag item picker
            // is closed.
            case TownState.HOME_BAG:
                if (BeforeState == TownState.HOME_INVENTORY ||
                    BeforeState == TownState.HOME_INVENTORY_SELL)
                {
                    CurrentState = BeforeState;
                    Show(TownState.HOME);
                }
                else
                {
                    if (BagSelectItemContainer.instance != null)
                    {

                        BagSelectItemContainer.instance.Hide();
                    }
                }
                break;
        }
    }

    /* When pressing back from Create(Alchemist/Blacksmith) to List(Alchemist/Blacksmith) */
    private void AnimateAlchemistCreateToAlchemistList()
    {
        if (alchemist.PostData.Count > 0)
        {
            LoadingPanel.instance.ShowSmall(false);
            RequestHelper.sendRequest(ConfigUrl.TownCraft, data => SendRequestAlchemistTownCraft(),
                new JSONClass { { "json", alchemist.PostData.ToString() } });
        }
        else
        {
            alchemist.RenderList();
        }
    }

    private void AnimateBlacksmithCreateToBlacksmithList()
    {
        if (blacksmith.PostData.Count > 0)
        {
            LoadingPanel.instance.ShowSmall(false);
            RequestHelper.sendRequest(ConfigUrl.TownCraft, data => SendRequestBlacksmithTownCraft(),
                new JSONClass { { "json", blacksmith.PostData.ToString() } });
        }
        else
        {
            // With nothing queued, the list is redrawn at once in the mode the normal-craft button
            // shows. The reply path instead calls RenderCraftList with no argument.
            blacksmith.RenderCraftList(blacksmith.NormalCraftButton.isEnabled);
        }
    }

    /* When pressing back from Inventory or Bag(manage) to Home group location */
    private void AnimateCurrentToHomeMain(TownState BeforeState)
    {
        switch (BeforeState)
        {
            case TownState.HOME_INVENTORY_SELL:
                home.OnClickButtonSellCancel();
                break;
            case TownState.HOME_INVENTORY_FRAGMENT:
            case TownState.HOME_INVENTORY_FRAGMENT_SELECTED:
                home.OnClickButtonFragmentCancel();
                break;
            case TownState.HOME_BAG:
                Utils.Hide(home.BagContainer);
                break;
        }

        CurrentState = TownState.HOME;
        Navigation.instance.setLabel();
    }

    private void SendRequestAlchemistTownCraft()
    {
        alchemist.PostData = new JSONArray();
        LoadingPanel.instance.Hide();
        alchemist.RenderList();
    }

    private void SendRequestBlacksmithTownCraft()
    {
        blacksmith.PostData = new JSONArray();
        LoadingPanel.instance.Hide();
        blacksmith.RenderCraftList();
    }

    /// <summary>
    /// The panel disappears at once. The object itself is destroyed only after BeforeDestroy has
    /// sent every queue.
    /// </summary>
    public void Hide()
    {
        Utils.Hide(Container);
        StartCoroutine(BeforeDestroy());
    }

    /// <summary>
    /// Input stays blocked from here until OnDestroy releases it. The four queues go one at a time
    /// in a fixed order: resources, house, blacksmith crafts, alchemist crafts. Each while loop
    /// waits for the reply that clears wait.
    /// </summary>
    IEnumerator BeforeDestroy()
    {
        LoadingPanel.instance.Block(true);
        bool wait = false;
        LoadingPanel.instance.ShowSmall(false);
        if (PostData.Count > 0)
        {
            // The payload is built and PostData reset before the request, so the sent data is a
            // snapshot.
            JSONClass TownLeaveData = new JSONClass { { "json", PostData.ToString() } };
            PostData = new JSONClass();
            wait = true;
            RequestHelper.sendRequest(ConfigUrl.TownLeave,
            (data) =>
            {
                PostData = new JSONClass();
                wait = false;
            }, TownLeaveData);
        }
        while (wait)
        {
            yield return null;
        }
        // Each later queue is sent only if it holds something. Otherwise wait stays false and its
        // loop passes on the same frame.
        if (HousePostData.Count > 0)
        {
            wait = true;
            RequestHelper.sendRequest(ConfigUrl.TownHouseLeave,
            (data) =>
            {
                HousePostData = new JSONArray();
                wait = false;
            }, new JSONClass { { "json", HousePostData.ToString() } });
        }
        while (wait)
        {
            yield return null;
        }
        if (blacksmith.PostData.Count > 0)
        {
            wait = true;
            RequestHelper.sendRequest(ConfigUrl.TownCraft, data =>
            {
                blacksmith.PostData = new JSONArray();
                wait = false;
            }, new JSONClass { { "json", blacksmith.PostData.ToString() } });
        }
        while (wait)
        {
            yield return null;
        }
        if (alchemist.PostData.Count > 0)
        {
            wait = true;
            RequestHelper.sendRequest(ConfigUrl.TownCraft, data =>
            {
                alchemist.PostData = new JSONArray();
                wait = false;
            }, new JSONClass { { "json", alchemist.PostData.ToString() } });
        }

        while (wait)
        {
            yield return null;
        }
        LoadingPanel.instance.Hide();
        Destroy(gameObject);
    }
    /// <summary>
    /// Hides the house view and every building page, leaving only the map.
    /// </summary>
    void HideOther()
    {
        Utils.Hide(HouseContainer);
        townHall.Hide();
        alchemist.Hide();
        blacksmith.Hide();
        fairyHouse.Hide();
        pearlShop.Hide();
        secretShop.Hide();
        home.Hide();
    }

    /// <summary>
    /// A building's main page opens over the town map (the building's own object shown first).
    /// </summary>
    public void ShowBuilding(GameObject building, GameObject page, TownState state)
    {
        Utils.Show(building);
        SoundManager.SFX.Play(SoundManager.SFX.Menu, false);
        // The map is the page this slides from, so a MAIN back step slides back onto it.
        ShowPage(TownContainer, page, state);
    }

    /// <summary>
    /// A page slides in over the one before it, in its state with its title and the menu bar, and
    /// becomes the page the back steps start from.
    /// </summary>
    public void ShowPage(GameObject from, GameObject page, TownState state)
    {
        // The first callback sets the state, title and menu bar. The second makes page the current
        // page for later back steps.
        PageController.instance.AnimateSubPageForword(from, page, () =>
        {
            Navigation.instance.GoTo();
            CurrentState = state;
            Navigation.instance.setLabel();
            MenuBarController.instance.Show();
        }, () => CurrentPageGameObject = page);
    }

    /// <summary>
    /// One row of a building's list (prefab Main/Town/CraftRow, named by its id): a name and a
    /// price; a tap runs onClick.
    /// </summary>
    public static void AddRow(UIGrid grid, string id, string name, int price, Action onClick)
    {
        // A fresh copy of the prefab is loaded and instantiated for every row. The row's name is
        // the id passed in.
        GameObject row = Instantiate(Resources.Load<GameObject>("Main/Town/CraftRow"));
        row.name = id;
        row.transform.FindChild("NameLabel").GetComponent<UILabel>().text = name;
        row.transform.FindChild("CostLabel").GetComponent<UILabel>().text = Utils.NumberFormat(price);
        // The tapped GameObject is ignored; onClick takes no arguments.
        UIEventListener.Get(row).onClick = go => onClick();
        grid.AddChild(row.transform);
    }

    /// <summary>
    /// Whether the player has the price; short of it, the refusal (the error key's text) is shown.
    /// </summary>
    public static bool CanPay(int have, int price, string error)
    {
        // Having exactly the price counts as enough. For example, 500 against 500 passes.
        if (have >= price)
            return true;
        SoundManager.SFX.Play(SoundManager.SFX.Cancel, false);
        MessageBoxPanel.instance.Show(Localization.Get("error"), Localization.Get(error));
        return false;
    }

    /// <summary>
    /// A craft made (alchemist or blacksmith): its zeny paid at once and its id queued in postData
    /// for town/craft; the result label names what was made.
    /// </summary>
    public static void Craft(JSONNode craft, JSONArray postData, UILabel result, string name)
    {
        SoundManager.SFX.Play(SoundManager.SFX.Collect);
        // Zeny is deducted locally here with no balance check. The server learns of the craft only
        // when postData is sent.
        GameManager.instance.UpdateMoney(GameManager.instance.UserObj.Money.Zeny - craft["cost"].AsInt);
        postData.Add(craft["id"].AsString);
        result.text = Localization.Get("you_get") + " " + name;
    }

    /// <summary>
    /// Slides from the map to the shared house view; AnimateTownToHouse fills the view for the
    /// house tapped.
    /// </summary>
    public void HouseEnter(GameObject House)
    {
        PageController.instance.AnimateSubPageForword(TownContainer, HouseContainer,
            () => AnimateTownToHouse(House),
            () => CurrentPageGameObject = HouseContainer
        );
    }

    private void AnimateTownToHouse(GameObject House)
    {
        SoundManager.SFX.Play(SoundManager.SFX.Menu);

        // The Town navigation page is set only when coming straight from the map.
        if (instance.CurrentState == TownState.MAIN)
        {
            Navigation.instance.GoTo(Navigation.GamePage.Town);
        }

        // The view is chosen by the container's name. A name not listed here leaves the state and
        // cupboard numbers from the previous house.
        switch (House.name)
        {
            case "House1Container":
                CurrentState = TownState.HOUSE1;
                WardrobeIndexs[0] = 1;
                WardrobeIndexs[1] = 2;
                break;
            case "House2Container":
                CurrentState = TownState.HOUSE2;
                WardrobeIndexs[0] = 3;
                WardrobeIndexs[1] = 4;
                break;
            case "House3Container":
                CurrentState = TownState.HOUSE3;
                WardrobeIndexs[0] = 5;
                WardrobeIndexs[1] = 6;
                break;
        }
        Navigation.instance.setLabel();

        Transform _houseChildren = HouseContainer.transform;
        Utils.Hide(_houseChildren.FindChild("ResultContainer").gameObject);
        for (int i = 0; i < WardrobeIndexs.Length; i++)
        {
            Transform _wardrobe = _houseChildren.FindChild("Wardrobe" + (i + 1));
            // Cupboard keys are "cupboard" plus a number. House 2's wardrobes read cupboard3 and
            // cupboard4. A treasure that can still be picked shows closed and accepts taps; an
            // emptied one shows open and does not.
            if (GameManager.instance.TownObj.House.Cupboards["cupboard" + WardrobeIndexs[i]].Treasure.CanPick)
            {
                _wardrobe.GetComponent<UISprite>().spriteName = "town_house_wardrobe_close";
                _wardrobe.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                _wardrobe.GetComponent<UISprite>().spriteName = "town_house_wardrobe_open";
                _wardrobe.GetComponent<BoxCollider>().enabled = false;
            }
        }

        BlockBackCollider.enabled = false;

        MenuBarController.instance.Show();
    }

    /// <summary>
    /// Opens one wardrobe. The zeny is added and the cupboard marked emptied locally, and its key
    /// is queued in HousePostData for BeforeDestroy to send.
    /// </summary>
    public void WardrobeOpen(GameObject Wardrobe)
    {
        SoundManager.SFX.Play(SoundManager.SFX.Collect);

        int? Index = null;
        switch (Wardrobe.name)
        {
            case "Wardrobe1":
                Index = WardrobeIndexs[0];
                break;
            case "Wardrobe2":
                Index = WardrobeIndexs[1];
                break;
        }

        LoadingPanel.instance.ShowSmall(false);
        Wardrobe.GetComponent<UISprite>().spriteName = "town_house_wardrobe_open";
        Wardrobe.GetComponent<BoxCollider>().enabled = false;
        HousePostData.Add("cupboard" + Index);
        GameManager.instance.UserObj.Money.Zeny += GameManager.instance.TownObj.House.Cupboards["cupboard" + Index].Treasure.Zeny;
        HeaderFooterPanel.instance.StatusBar.UpdateZeny();
        // Marking the treasure taken makes the wardrobe show open, with taps off, on the next
        // visit during this session.
        GameManager.instance.TownObj.House.Cupboards["cupboard" + Index].Treasure.CanPick = false;
        Transform _housechildren = HouseContainer.transform;
        Transform _resultContainer = _housechildren.FindChild("ResultContainer");
        _resultContainer.FindChild("Label").GetComponent<UILabel>().text = Localization.Get("you_get")
            + " " + GameManager.instance.TownObj.House.Cupboards["cupboard" + Index].Treasure.Zeny.ToString("n0").Replace("٬", ",") + " Zeny";
        Utils.Show(_resultContainer.gameObject);

        // Back stays blocked until the result is accepted in WardrobeResultAccept.
        BlockBackCollider.enabled = true;

        LoadingPanel.instance.Hide();
    }

    public void WardrobeResultAccept()
    {
        SoundManager.SFX.Play(SoundManager.SFX.Select);
        Utils.Hide(HouseContainer.transform.FindChild("ResultContainer").gameObject);
        BlockBackCollider.enabled = false;
    }

    /// <summary>
    /// One tap on a resource building takes its next reward. The tap is counted in PostData, icons
    /// fly to the matching label or the home button, and the building goes quiet after its last
    /// reward.
    /// </summary>
    public void ResoruceCollect(GameObject Resource)
    {
        SoundManager.SFX.Play(SoundManager.SFX.Collect);

        // With the item store over capacity, only the over-capacity panel is shown and the tap is
        // not counted.
        if (GameManager.instance.UserObj.OItem.OverCap)
        {
            OverCapPanel.instance.Show(OverCapPanel.Type.ITEM);
        }
        else
        {
            // "FarmContainer" becomes the key "farm", the same key Show reads.
            string _resourceName = Resource.name.Replace("Container", string.Empty).ToLower();
            if (PostData[_resourceName] == null)
            {
                PostData.Add(_resourceName, "1");
            }
            else
            {
                PostData[_resourceName].AsInt++;
            }

            int _currentCount = PostData[_resourceName].AsInt;

            Resource resource = null;
            switch (_resourceName)
            {
                case "farm":
                    resource = GameManager.instance.TownObj.Farm;
                    break;
                case "forest":
                    resource = GameManager.instance.TownObj.Forest;
                    break;
                case "river":
                    resource = GameManager.instance.TownObj.River;
                    break;
                case "mine":
                    resource = GameManager.instance.TownObj.Mine;
                    break;
            }

            // The count after the increment points at the reward just taken. The first tap gives
            // count 1, which reads Materials[0].
            int _currentKey = _currentCount - 1;
            switch (resource.Materials[_currentKey].Type)
            {
                case ResourceType.ZENY:
                    // The number of coins grows with the amount, from 2 at ZenyMin to 7 at
                    // ZenyMax. Example: a range of 100 to 600 gives a step of 100, so an amount of
                    // 350 gives ceil(2.5) = 3, for 5 coins.
                    int ballCount = 2 + Mathf.CeilToInt((resource.Materials[_currentKey].Count - resource.ZenyMin) / ((resource.ZenyMax - resource.ZenyMin) / 5f));
                    // The balance changes after 0.6 s, on its own timer, while the coins are still
                    // flying.
                    Utils.DoNextSecs(0.6f, () => UpdateMoneyCollect(resource, _currentKey));
                    for (int i = 0; i < ballCount; i++)
                    {
                        StartCoroutine(MaterialIconCreate(Resource.transform, itemDropSprites["zeny"], ZenyLabel.position, 40, () => { }));
                    }
                    break;
                case ResourceType.STARDUST:
                    // The same count over the stardust range.
                    int stargemCount = 2 + Mathf.CeilToInt((resource.Materials[_currentKey].Count - resource.StardustMin) / ((resource.StardustMax - resource.StardustMin) / 5f));
                    Utils.DoNextSecs(0.6f, () => UpdateKarmaCollect(resource, _currentKey));
                    for (int i = 0; i < stargemCount; i++)
                    {
                        StartCoroutine(MaterialIconCreate(Resource.transform, itemDropSprites["stardust"], StarDustLabel.position, 40, () => { }));
                    }
                    break;
                case ResourceType.MATERIAL:
                    Item _dropItem = new Item(0, resource.Materials[_currentKey].MaterialID.Value, 1);
                    // One icon per unit, so a material with a count of 3 sends three icons to the
                    // home button.
                    for (int i = 0; i < resource.Materials[_currentKey].Count; i++)
                    {
                        StartCoroutine(MaterialIconCreate(Resource.transform, itemDropSprites[_dropItem.Codename], HomeContainer.position, 50, () => { }));
                    }
                    break;
            }

            Transform _resourceContainer = Resource.transform;
            Transform _resourceIcon = _resourceContainer.FindChild("Icon");
            // Once the count reaches the number of rewards, the building is set back to its idle
            // sprite with the sparkle hidden and taps off.
            if (resource.Materials.Length <= _currentCount)
            {
                _resourceContainer.GetComponent<BoxCollider>().enabled = false;
                _resourceIcon.GetComponent<UISprite>().spriteName = _resourceName;
                Utils.Hide(_resourceIcon.FindChild("Sparkle").gameObject);
            }
        }
    }
    /// <summary>
    /// The amount is looked up again from the same reward index when the delay ends.
    /// </summary>
    private void UpdateMoneyCollect(Resource resource, int currentKey)
    {
        GameManager.instance.UpdateMoney(GameManager.instance.UserObj.Money.Zeny + resource.Materials[currentKey].Count);
    }

    private void UpdateKarmaCollect(Resource resource, int currentKey)
    {
        GameManager.instance.UpdateKarma(GameManager.instance.UserObj.Money.Karma + resource.Materials[currentKey].Count);
    }

    /// <summary>
    /// One flying icon: taken from the pool, parked hidden for a frame, placed on the building,
    /// then a rise, a fall and a flight to the destination. It is then recycled and the pick-up
    /// sound plays.
    /// </summary>
    IEnumerator MaterialIconCreate(Transform Parent, Sprite Sprite, Vector3 Destination, int size, Action cb)
    {
        GameObject _materialIcon = MyObjectPool.instance.Spawn(MaterialIcon, LoadingPanel.instance.transform, new Vector3(0, 100));
        // Yielding an object waits one frame, so the pooled icon is hidden for that frame before
        // it is set up.
        _materialIcon.SetActive(false); yield return _materialIcon;

        UI2DSprite _materialIconSprite = _materialIcon.GetComponent<UI2DSprite>();
        _materialIconSprite.sprite2D = Sprite;
        _materialIconSprite.SetDimensions(size, size);

        Transform _materialIconTransform = _materialIcon.transform;
        _materialIconTransform.position = Parent.position; yield return null;

        // Integer Range gives x from -100 to 99 and y from 150 to 199. The rise lasts 0.15 s plus
        // (randY - 150) / 333, so 0.15 s at randY 150 and about 0.3 s near 200.
        float randX = UnityEngine.Random.Range(-100, 100);
        float randY = UnityEngine.Random.Range(150, 200);
        _materialIcon.SetActive(true);

        TweenPosition _tween1 = TweenPosition.Begin(_materialIcon, 0.15f + (randY - 150) / 333f,
                                            new Vector3(_materialIconTransform.localPosition.x + randX / 2, _materialIconTransform.localPosition.y + randY), false);
        _tween1.method = UITweener.Method.EaseIn;

        yield return new WaitForSeconds(0.2f);

        // Started after 0.2 s, from wherever the rise has got to. It drops randY below that point
        // and drifts another randX / 2 sideways.
        TweenPosition _tween2 = TweenPosition.Begin(_materialIcon, 0.2f + (randY - 150) / 333f,
                                            new Vector3(_materialIconTransform.localPosition.x + randX / 2, _materialIconTransform.localPosition.y - randY), false);
        _tween2.method = UITweener.Method.EaseOut;

        yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 0.5f));

        // The true argument makes Destination a world position, which matches the label and button
        // positions passed in.
        TweenPosition _tween3 = TweenPosition.Begin(_materialIcon, 0.4f, Destination, true);
        _tween3.method = UITweener.Method.EaseOut;

        yield return new WaitForSeconds(0.4f);

        MyObjectPool.instance.Recycle(_materialIcon);
        SoundManager.SFX.Play(PickUpClip, false);

        cb();
    }

    /// <summary>
    /// Drops the references to sprites and animation frames so the following UnloadUnusedAssets can
    /// free them. It also clears instance, which ends the animation loops, and lifts the input
    /// block BeforeDestroy set.
    /// </summary>
    void OnDestroy()
    {
        if (itemDropSprites != null)
        {
            itemDropSprites.Clear();
            itemDropSprites = null;
        }

        if (home.InventoryItemIcons != null)
        {
            home.InventoryItemIcons.Clear();
            home.InventoryItemIcons = null;
        }

        TownContainer.GetComponent<UI2DSprite>().sprite2D = null;

        ClearAnimation(WellAnimation);
        ClearAnimation(PearlShopAnimation);
        ClearAnimation(BlacksmithAnimation);
        ClearAnimation(AlchemistAnimation);

        instance = null;
        Resources.UnloadUnusedAssets();

        LoadingPanel.instance.Block(false);
    }

    /// <summary>
    /// The animation is paused before its frames are nulled. The sprite shown on its UI2DSprite is
    /// cleared too, so no reference to the frames remains.
    /// </summary>
    private void ClearAnimation(UI2DSpriteAnimation Animation)
    {
        Animation.Pause();
        for (int i = 0; i < Animation.frames.Length; i++)
        {
            Animation.frames[i] = null;
        }
        Animation.frames = null;
        Animation.GetComponent<UI2DSprite>().sprite2D = null;
    }

    #region Account Block

    public void ReplacePlayerName(UILabel label)
    {
        StartCoroutine(replacePlayerName(label));    
    }

    /// <summary>
    /// Polls each frame until the label has text, then swaps the "[PlayerName]" placeholder for the
    /// user's name. If the text never arrives, the coroutine ends when this component is destroyed.
    /// </summary>
    IEnumerator replacePlayerName(UILabel label)
    {
        while (string.IsNullOrEmpty(label.text))
        {
            yield return null;
        }

        label.text = label.text.Replace("[PlayerName]", GameManager.instance.UserObj.Name);
    }

    #endregion

    #region Back Door to Darklord 
    /// <summary>
    /// When allowed, starts a quest battle with dungeon id -1 after pausing the music.
    /// </summary>
    public void BackDoorToDarklord()
    {
        if(canBackDoor)
        {
            GameManager.instance.UserObj.CurrentDungeonID = -1;
            SoundManager.BGM.Pause();
            GameManager.instance.BattleMode = "quest";
            GameManager.instance.LoadBattle();
        }
    }

    /// <summary>
    /// As written this is always false, so BackDoorToDarklord does nothing and Show's well rule
    /// comes down to the hour check.
    /// </summary>
    bool canBackDoor
    {
        get {
            return false;
        }
    }
    #endregion
}
