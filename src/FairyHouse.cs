/*
 * Runs the town's fairy gift shop. Show slides from the town to the main page, ShowGiftList lists
 * gifts and checks each price against the player's Karma, SelectGift stores the chosen gift ID and
 * opens the four-fairy list, and Send gives that gift to one fairy. Every page change goes through
 * PageController with callbacks that update Navigation and TownPanel's state and current page.
 * Send records the fairy-to-gift choice in PostData and starts SendAnimation, which takes the
 * Karma and opens the result panel; CanHideResult controls when that panel can close. Hide sends
 * all of PostData to the server in one request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class FairyHouse : MonoBehaviour {
    public GameObject MainContainer;
    public UILabel SpeechLabel;
    public GameObject GiftListContainer;
    public UIGrid Grid;
    public GameObject FairyListContainer;
    public Transform BodyContainer;
    public GameObject ResultPanel;
    public Transform ResultContainer;
    public GameObject Blocker;

    /// <summary>
    /// Pending gift choices, keyed by lowercase place name ("farm", "river", "forest", "mine") with
    /// the gift ID as value. It is replaced with an empty object only after the leave request's
    /// callback runs.
    /// </summary>
    private JSONClass PostData = new JSONClass();
    private GameObject giftPrototype;
    private GameObject fairyGiftIconPrototype;
    private GameObject effectPrototype;

    /// <summary>
    /// When false, RenderGiftList rebuilds the grid from the prototype; when true, it only
    /// refreshes button states on the rows already there.
    /// </summary>
    private bool Rendered;
    /// <summary>
    /// Key into FairyGiftData.ByID, set by SelectGift. RenderFairyList, Send and SendAnimation all
    /// read it, so a gift must be selected before any of them runs.
    /// </summary>
    private string CurrentGiftID;
    /// <summary>
    /// Cleared at the start of SendAnimation and set again by a timer, so HideResult ignores taps
    /// while the result is still animating.
    /// </summary>
    private bool CanHideResult;
    /// <summary>
    /// Set by Send when the fairy's favor for the gift is 100 or more. It makes SendAnimation show
    /// the particle effect and keeps the result locked for 3 s instead of 1.5 s.
    /// </summary>
    private bool CreateParticle;

    /// <summary>
    /// All three async loads start before any wait, so they run together; the prototype fields stay
    /// null until every request has finished.
    /// </summary>
    IEnumerator LoadResources() {
        var requestGift = Resources.LoadAsync<GameObject>("Main/Town/Gift");
        var requestIcon = Resources.LoadAsync<GameObject>("Main/Town/FairyGiftIcon");
        var requestEffect = Resources.LoadAsync<GameObject>("Main/Town/2D_PickItem_05");

        yield return requestGift;
        yield return requestIcon;
        yield return requestEffect;

        giftPrototype = requestGift.asset as GameObject;
        fairyGiftIconPrototype = requestIcon.asset as GameObject;
        effectPrototype = requestEffect.asset as GameObject;
    }

    void Start () {
        StartCoroutine(LoadResources());
    }    

    public void Show() {
        Utils.Show(gameObject);
        SoundManager.SFX.Play(SoundManager.SFX.Menu, false);

        // Passes two callbacks to PageController: one switches navigation and fills the speech
        // text, the other records MainContainer as TownPanel's current page.
        PageController.instance.AnimateSubPageForword(
            TownPanel.instance.TownContainer,
            MainContainer,
            delegate {
                AnimateTownToMainBefore();
            }, delegate {
                AnimateTownToMainAfter();
            }
        );
    }
    
    void AnimateTownToMainBefore() {
        // The state is set between GoTo and setLabel, the same order every navigation callback in
        // this class uses.
        Navigation.instance.GoTo();
        TownPanel.instance.CurrentState = TownPanel.TownState.FAIRY;
        Navigation.instance.setLabel();
        
        SpeechLabel.text = Localization.Get("fairy_speech");
        // Runs on the label after its localized text is assigned, so it works on the finished
        // speech string.
        TownPanel.instance.ReplacePlayerName(SpeechLabel);

        MenuBarController.instance.Show();        
    }

    void AnimateTownToMainAfter() {
        TownPanel.instance.CurrentPageGameObject = MainContainer;
    }

    public void Hide() {
        // Posts only when at least one gift was given. The object is hidden right away, without
        // waiting for the request.
        if(PostData.Count > 0) {
            LoadingPanel.instance.ShowSmall();

            // Every choice goes in one request, as a single "json" field holding PostData's
            // serialized text.
            RequestHelper.sendRequest(ConfigUrl.TownGiftShopLeave,
                (data) => {
                    SendRequestTownGiftShopLeaveCompleted();
                },
                new JSONClass() {
                    {"json", PostData.ToString()}
                }
            );
        }        

        Utils.Hide(gameObject);
    }
        
    void SendRequestTownGiftShopLeaveCompleted() {
        // PostData is reset only once the server call returns, so the next visit starts from an
        // empty set.
        PostData = new JSONClass();

        LoadingPanel.instance.Hide();
    }    

    public void ShowGiftList() {
        SoundManager.SFX.Play(SoundManager.SFX.Menu, false);
        // The list is built before the transition starts, so it is filled when it slides in.
        RenderGiftList();

        PageController.instance.AnimateSubPageForword(
            MainContainer,
            GiftListContainer,
            delegate {
                AnimateMainToGiftListBefore();
            }, delegate {
                AnimateMainToGiftListAfter();
            }
        );
    }

    void AnimateMainToGiftListBefore() {
        Navigation.instance.GoTo();
        TownPanel.instance.CurrentState = TownPanel.TownState.FAIRY_GIFT_LIST;
        Navigation.instance.setLabel();
    }

    void AnimateMainToGiftListAfter() {
        TownPanel.instance.CurrentPageGameObject = GiftListContainer;
    }

    public void RenderGiftList() {
        Utils.Show(GiftListContainer);

        if (!Rendered) {
            Utils.ClearGrid(Grid);

            // One row per entry in FairyGiftData.ByID. Each instance is named with its ID, which
            // lets the refresh branch and SelectGift find the gift again.
            foreach (string ID in GameManager.instance.FairyGiftData.ByID.Keys) {
                var giftInstance = Instantiate(giftPrototype);
                giftInstance.name = ID;

                Transform Instance = giftInstance.transform;
                var ImageName = GameManager.instance.FairyGiftData.ByID[ID].Codename;
                // The sprite name is the gift codename with spaces turned into underscores, e.g.
                // "Red Rose" becomes "Red_Rose".
                Instance.FindChild("ImageContainer").FindChild("Image").GetComponent<UISprite>().spriteName = ImageName.Replace(" ", "_");

                Instance.FindChild("NameLabel").GetComponent<UILabel>().text = GameManager.instance.FairyGiftData.ByID[ID].Name;
                Instance.FindChild("DescriptionLabel").GetComponent<UILabel>().text = GameManager.instance.FairyGiftData.ByID[ID].Description;

                Transform Button = Instance.FindChild("Button");
                // Formats with thousands grouping and no decimals, then swaps the listed separator
                // character for a comma, so 12500 reads "12,500" with either separator.
                Button.FindChild("PriceLabel").GetComponent<UILabel>().text = GameManager.instance.FairyGiftData.ByID[ID].Price.ToString("n0").Replace("٬", ",");

                // A gift is clickable only when its price is no more than the current Karma. For
                // example, price 300 with Karma 250 disables the button and its collider, so no
                // click reaches it.
                if (GameManager.instance.FairyGiftData.ByID[ID].Price <= GameManager.instance.UserObj.Money.Karma) {
                    Button.GetComponent<BoxCollider>().enabled = true;
                    Button.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);

                    UIOnClick UIOC = Button.GetComponent<UIOnClick>(); 
                    // The handler is bound by method name, with the gift row as its one argument,
                    // which matches SelectGift(GameObject).
                    UIOC.onClick = new EventDelegate(this, "SelectGift");                    
                    UIOC.Parameters = new Object[]{ giftInstance };
                } else {
                    Button.GetComponent<BoxCollider>().enabled = false;
                    Button.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
                }

                Grid.AddChild(Instance);
            }
        } else {
            // Refresh path: finds each existing row by its ID name and checks affordability again,
            // since Karma may have dropped after a gift was sent.
            Transform _Grid = Grid.transform;
            
            foreach(string ID in GameManager.instance.FairyGiftData.ByID.Keys) {
                Transform SingleGift = _Grid.FindChild(ID);
                Transform Button = SingleGift.FindChild("Button");

                if (GameManager.instance.FairyGiftData.ByID[ID].Price <= GameManager.instance.UserObj.Money.Karma) {
                    Button.GetComponent<BoxCollider>().enabled = true;
                    Button.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);

                    UIOnClick UIOC = Button.GetComponent<UIOnClick>(); 
                    UIOC.onClick = new EventDelegate(this, "SelectGift");                    
                    UIOC.Parameters = new Object[]{ SingleGift.gameObject };
                } else {
                    Button.GetComponent<BoxCollider>().enabled = false;
                    Button.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
                }
            }
        }
    }

    public void SelectGift(GameObject Gift) {        
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        
        // The row's name is the gift ID that RenderGiftList gave it.
        CurrentGiftID = Gift.name;
        ShowFairyList();
    }

    public void ShowFairyList() {
        SoundManager.SFX.Play(SoundManager.SFX.Select, false);
        RenderFairyList();

        PageController.instance.AnimateSubPageForword(
            GiftListContainer,
            FairyListContainer,
            delegate {
                AnimateGiftListToFairyListBefore();
            }, delegate {
                AnimateGiftListToFairyListAfter();
            }
        );
    }

    void AnimateGiftListToFairyListBefore() {
        Navigation.instance.GoTo();
        TownPanel.instance.CurrentState = TownPanel.TownState.FAIRY_FAIRY_LIST;
        Navigation.instance.setLabel();
    }

    void AnimateGiftListToFairyListAfter() {
        TownPanel.instance.CurrentPageGameObject = FairyListContainer;
    }

    void RenderFairyList() {
        Utils.Show(FairyListContainer);
        
        UILabel HeaderLabel = FairyListContainer.transform.FindChild("HeaderLabel").GetComponent<UILabel>();
        string note = Localization.Get("select_fairy_to_gift");

        // The header shows the localized prompt followed by the selected gift's name.
        FairyGift Gift = GameManager.instance.FairyGiftData.ByID[CurrentGiftID];
        HeaderLabel.text = note + " " + Gift.Name;

        // Each name selects a TownObj resource and also builds child names, e.g. "Farm" gives
        // "FarmContainer" and a "thumb_farm_" sprite.
        string[] Fairies = { "Farm", "River", "Forest", "Mine" };
        foreach(string Name in Fairies) {
            Resource TownResource = null;
            switch (Name) {
                case "Farm":
                    TownResource = GameManager.instance.TownObj.Farm;
                    break;
                case "River":
                    TownResource = GameManager.instance.TownObj.River;
                    break;
                case "Forest":
                    TownResource = GameManager.instance.TownObj.Forest;
                    break;
                case "Mine":
                    TownResource = GameManager.instance.TownObj.Mine;
                    break;
            }

            // A fairy whose resource is null is left as it stands, with no button or heart
            // updates.
            if (TownResource != null) {
                Transform CurrentFairy = BodyContainer.FindChild(Name + "Container");
                UIButton giveButton = CurrentFairy.FindChild("Button").GetComponent<UIButton>();

                // Give stays enabled only if this fairy has not had a gift yet (Send sets CanGive
                // to false) and the selected gift is still affordable.
                if (TownResource.Fairy.CanGive && GameManager.instance.FairyGiftData.ByID[CurrentGiftID].Price <= GameManager.instance.UserObj.Money.Karma) {
                    giveButton.SetState(UIButtonColor.State.Normal, true);
                    giveButton.GetComponent<BoxCollider>().enabled = true;
                } else {
                    giveButton.SetState(UIButtonColor.State.Disabled, true);
                    giveButton.GetComponent<BoxCollider>().enabled = false;
                }

                UISprite Fairy = CurrentFairy.FindChild("ImageEarring").GetComponent<UISprite>();
                // Day is cast to int and increased by one, so a Day of 0 gives "thumb_farm_1" and
                // 2 gives "thumb_farm_3".
                Fairy.spriteName = "thumb_" + Name.ToLower() + "_" + ((int)TownResource.Fairy.Data.Day + 1);

                // One heart fills per 100 points, up to five; for example, Point 250 fills Heart1
                // and Heart2 only. These checks only switch hearts to the filled sprite.
                if (TownResource.Fairy.Point >= 100) {
                    CurrentFairy.FindChild("Heart1").GetComponent<UISprite>().spriteName = "gift_fairy_heart";
                }

                if (TownResource.Fairy.Point >= 200) {
                    CurrentFairy.FindChild("Heart2").GetComponent<UISprite>().spriteName = "gift_fairy_heart";
                }

                if (TownResource.Fairy.Point >= 300) {
                    CurrentFairy.FindChild("Heart3").GetComponent<UISprite>().spriteName = "gift_fairy_heart";
                }

                if (TownResource.Fairy.Point >= 400) {
                    CurrentFairy.FindChild("Heart4").GetComponent<UISprite>().spriteName = "gift_fairy_heart";
                }

                if (TownResource.Fairy.Point >= 500) {
                    CurrentFairy.FindChild("Heart5").GetComponent<UISprite>().spriteName = "gift_fairy_heart";
                }                
            }
        }
    }

    /// <summary>
    /// Ignored while CanHideResult is false. After closing, the fairy list is redrawn, so the fairy
    /// just given a gift shows a disabled button and its new hearts.
    /// </summary>
    public void HideResult() {
        if (CanHideResult) {
            Utils.Hide(ResultPanel);
            RenderFairyList();
        }
    }

    /// <summary>
    /// Place is the tapped fairy container; its name decides which fairy receives CurrentGiftID.
    /// </summary>
    public void Send(GameObject Place) {        
        SoundManager.SFX.Play(SoundManager.SFX.OK);
        string placeName = null;
        int respond = 0;        

        Transform ConsoleContainer = ResultContainer.FindChild("Console");

        // Each case runs the same steps for one fairy. It blocks further gifts, reads the fairy's
        // favor value for the gift codename, sets the particle flag at 100 or more, and adds the
        // favor to Point. It then sets the result panel's name label and lets SetGiftRespond fill
        // the reply text and the body, emotion and earring sprites. For example, favor 120 adds
        // 120 points and sets CreateParticle.
        switch (Place.name) {
            case "FarmContainer":
                GameManager.instance.TownObj.Farm.Fairy.CanGive = false;               
                respond = GameManager.instance.TownObj.Farm.Fairy.Data.Favor[GameManager.instance.FairyGiftData.ByID[CurrentGiftID].Codename].AsInt;                
                CreateParticle = (respond >= 100) ? true : false;
                GameManager.instance.TownObj.Farm.Fairy.Point += respond;

                // Text
                ConsoleContainer.GetChild(0).GetComponent<UILabel>().text = Localization.Get("farm_fairy");
                GameManager.instance.TownObj.Farm.Fairy.Data.SetGiftRespond(
                    ConsoleContainer.GetChild(1).GetComponent<UILabel>(),
                    ResultContainer.FindChild("ImageBody").GetComponent<UISprite>(),
                    ResultContainer.FindChild("ImageEmotion").GetComponent<UISprite>(),
                    ResultContainer.FindChild("ImageEarring").GetComponent<UISprite>(),
                    GameManager.instance.FairyGiftData.ByID[CurrentGiftID]
                );

                placeName = "farm";
                break;
            case "ForestContainer":
                GameManager.instance.TownObj.Forest.Fairy.CanGive = false;                
                respond = GameManager.instance.TownObj.Forest.Fairy.Data.Favor[GameManager.instance.FairyGiftData.ByID[CurrentGiftID].Codename].AsInt;     
                CreateParticle = (respond >= 100) ? true : false;
                GameManager.instance.TownObj.Forest.Fairy.Point += respond;

                // Text
                ConsoleContainer.GetChild(0).GetComponent<UILabel>().text = Localization.Get("forest_fairy");
                GameManager.instance.TownObj.Forest.Fairy.Data.SetGiftRespond(
                    ConsoleContainer.GetChild(1).GetComponent<UILabel>(),
                    ResultContainer.FindChild("ImageBody").GetComponent<UISprite>(),
                    ResultContainer.FindChild("ImageEmotion").GetComponent<UISprite>(),
                    ResultContainer.FindChild("ImageEarring").GetComponent<UISprite>(),
                    GameManager.instance.FairyGiftData.ByID[CurrentGiftID]
                );

                placeName = "forest";
                break;
            case "MineContainer":
                GameManager.instance.TownObj.Mine.Fairy.CanGive = false; 
                respond = GameManager.instance.TownObj.Mine.Fairy.Data.Favor[GameManager.instance.FairyGiftData.ByID[CurrentGiftID].Codename].AsInt;
                CreateParticle = (respond >= 100) ? true : false;

                GameManager.instance.TownObj.Mine.Fairy.Point += respond;

                // Text
                ConsoleContainer.GetChild(0).GetComponent<UILabel>().text = Localization.Get("mine_fairy");
                GameManager.instance.TownObj.Mine.Fairy.Data.SetGiftRespond(
                    ConsoleContainer.GetChild(1).GetComponent<UILabel>(),
                    ResultContainer.FindChild("ImageBody").GetComponent<UISprite>(),
                    ResultContainer.FindChild("ImageEmotion").GetComponent<UISprite>(),
                    ResultContainer.FindChild("ImageEarring").GetComponent<UISprite>(),
                    GameManager.instance.FairyGiftData.ByID[CurrentGiftID]
                );

                placeName = "mine";
                break;
            case "RiverContainer":
                GameManager.instance.TownObj.River.Fairy.CanGive = false;                
                respond = GameManager.instance.TownObj.River.Fairy.Data.Favor[GameManager.instance.FairyGiftData.ByID[CurrentGiftID].Codename].AsInt;     
                CreateParticle = (respond >= 100) ? true : false;
                GameManager.instance.TownObj.River.Fairy.Point += respond;

                // Text
                ConsoleContainer.GetChild(0).GetComponent<UILabel>().text = Localization.Get("river_fairy");
                GameManager.instance.TownObj.River.Fairy.Data.SetGiftRespond(
                    ConsoleContainer.GetChild(1).GetComponent<UILabel>(),
                    ResultContainer.FindChild("ImageBody").GetComponent<UISprite>(),
                    ResultContainer.FindChild("ImageEmotion").GetComponent<UISprite>(),
                    ResultContainer.FindChild("ImageEarring").GetComponent<UISprite>(),
                    GameManager.instance.FairyGiftData.ByID[CurrentGiftID]
                );
                
                placeName = "river";
                break;
        }

        // A container name outside the four cases leaves placeName null, so nothing is recorded or
        // animated.
        if (placeName != null) {
            // The first gift to a place is added as the ID string. A later one overwrites it with
            // the ID parsed as an integer, so int.Parse throws on an ID that is not numeric text.
            if (PostData[placeName] == null) {
                PostData.Add(placeName, CurrentGiftID);
            } else {
                PostData[placeName].AsInt = int.Parse(CurrentGiftID);
            }

            // Karma is taken at the end of the animation, not here.
            StartCoroutine(SendAnimation(placeName));
        }
    }

    IEnumerator SendAnimation(string PlaceName) {
        // Keeps HideResult locked until one of the timers below sets this back to true.
        CanHideResult = false;
        
        FairyGift Gift = GameManager.instance.FairyGiftData.ByID[CurrentGiftID];
        // Rebuilds the container name from the lowercase place name; it must match the
        // "FarmContainer"-style name that RenderFairyList uses.
        Transform ParentContainer = BodyContainer.FindChild(Utils.UpperCaseFirst(PlaceName, ' ', false) + "Container");

        // The blocker stays up for the whole animation and is hidden just before the result panel
        // appears.
        Utils.Show(Blocker);

        GameObject fairyGiftIcon = Instantiate(fairyGiftIconPrototype);
        fairyGiftIcon.transform.parent = ParentContainer;
        fairyGiftIcon.transform.localScale = Vector3.zero;
        fairyGiftIcon.transform.localPosition = Vector3.zero;

        fairyGiftIcon.GetComponent<UISprite>().alpha = 1f;
        fairyGiftIcon.GetComponent<UISprite>().spriteName = Gift.Codename.Replace(" ", "_");

        // Over 0.5 s the gift icon fades from full alpha to zero and grows from scale 0 to 2.5,
        // then it is destroyed.
        TweenAlpha.Begin(fairyGiftIcon, 0.5f, 0);
        TweenScale.Begin(fairyGiftIcon, 0.5f, (Vector3.one * 2.5f));

        yield return new WaitForSeconds(0.5f);
        
        Destroy(fairyGiftIcon);

        var requestStarDustIcon = Resources.LoadAsync<GameObject>("Battle/StarDustIcon");
        yield return requestStarDustIcon;

        GameObject StardustIcon = Instantiate(requestStarDustIcon.asset as GameObject);
        StardustIcon.transform.parent = ParentContainer;
        StardustIcon.transform.localScale = Vector3.one;
        // The stardust icon and the price label start 50 units up, side by side. They rise another
        // 100 units in 1 s and fade over 1.5 s.
        StardustIcon.transform.localPosition = new Vector3(-50f, 50f, 0); 

        TweenAlpha.Begin(StardustIcon, 1.5f, 0);
        TweenPosition.Begin(StardustIcon, 1f, new Vector3(-50f, 150f, 0));

        var requestLabel = Resources.LoadAsync<GameObject>("Battle/Label");
        yield return requestLabel;

        GameObject Label = Instantiate(requestLabel.asset as GameObject);
        Label.transform.parent = ParentContainer;
        Label.transform.localScale = Vector3.one;
        Label.transform.localPosition = new Vector3(25f, 50f, 0); 

        TweenAlpha.Begin(Label, 1.5f, 0);
        TweenPosition.Begin(Label, 1f, new Vector3(25f, 150f, 0));

        UILabel _label = Label.GetComponent<UILabel>();
        // Shows the spent price as a negative number, e.g. price 300 reads "-300", with no
        // thousands grouping.
        _label.text = "-" + Gift.Price.ToString();
        _label.applyGradient = true;
        _label.gradientTop = Color.white;
        _label.gradientBottom = new Color(114f / 255f, 212f / 255f, 1f);
        _label.effectColor = Color.black;

        // Matches the 1.5 s fade, so both objects are fully transparent when destroyed.
        yield return new WaitForSeconds(1.5f);

        Destroy(StardustIcon);
        Destroy(Label);

        Utils.Hide(Blocker);

        Utils.Show(ResultPanel);

        if (CreateParticle == true) {
            GameObject Effect = Instantiate(effectPrototype);
            // The effect is first parented to ResultContainer to take its position there, then
            // moved under the particle camera. Unity keeps world position when the parent changes,
            // so only the scale is reset.
            Effect.transform.parent = ResultContainer.transform;
            Effect.transform.localScale = Vector3.one;
            Effect.transform.localPosition = new Vector3(0, 50f);

            Utils.Show(GameManager.instance.ParticleCameraForword);
            Effect.transform.parent = GameManager.instance.ParticleCameraForword.transform;
            Effect.transform.localScale = Vector3.one;

            // With the particle, the result stays locked for 3 s and the effect and camera are
            // removed together; without it, closing unlocks after 1.5 s.
            Utils.DoNextSecs(3f, delegate {
                HideResultAndParticle(Effect);
            });
        } else {
            Utils.DoNextSecs(1.5f, delegate {
                CanHideResult = true;
            });
        }
        
        // Karma drops by the gift price, e.g. 500 minus 120 leaves 380. The RenderFairyList call
        // in HideResult then checks affordability against the new value.
        GameManager.instance.UpdateKarma(GameManager.instance.UserObj.Money.Karma - GameManager.instance.FairyGiftData.ByID[CurrentGiftID].Price);        
    }

    void HideResultAndParticle(GameObject Effect) {
        Destroy(Effect);
        Utils.Hide(GameManager.instance.ParticleCameraForword);
        
        CanHideResult = true;
    }

    /// <summary>
    /// Drops the prototype references so this component no longer holds the loaded assets.
    /// </summary>
    void OnDestroy() {
        giftPrototype = null;
        fairyGiftIconPrototype = null;
        effectPrototype = null;
    }
}
