using System.Collections;
using UnityEngine;

public class ArenaResultContainer : UnityEngine.MonoBehaviour {
    public static ArenaResultContainer instance;

    public UnityEngine.GameObject Container;

    public UILabel ZenyLabel;

    public UILabel ArenaPointLabel;

    public UILabel MMRLabel;

    public UnityEngine.GameObject FireworkParticle;

    public GuestAddController GuestController;

    public UnityEngine.GameObject RewardContainer;

    public ImageHelper RewardImageHelper;

    public UI2DSprite Reward2DImage;

    public UISprite RewardImage;

    public UILabel RewardLabel;

    [UnityEngine.HideInInspector]

    public SimpleJSON.JSONClass Data;

    private bool CanClick;

    private bool isShowing;

    public ArenaResultContainer() { }

    private void Awake() {
        instance = this;
        UIEventListener.Get(Container).onClick = delegate (UnityEngine.GameObject _object) { OnContainerClick(); };
    }

    private void OnContainerClick() {
        // Clicks are ignored until the server reply has filled Data and the short delay that sets
        // CanClick has passed, so the result cannot be skipped before it is shown.
        if (Data != null && CanClick) {

            // A result with no guest object, or an empty one, goes straight back to the main scene
            // with the "arena" argument; otherwise the first click opens the guest panel, and
            // further clicks do nothing while that panel is active.
            if (Data["guest"].AsObject == null || Data["guest"].AsObject.Count <= 0) {

                SceneController.instance.LoadLevel("Main", "arena");
            } else if (!GuestController.gameObject.activeSelf) {
                Utils.Show(GuestController.gameObject);
                GuestController.Show(new Friend.Guest(Data["guest"]));
                // The stats shown are those of the enemy army unit at the index given by
                // "character_position" in the enemy data captured when the fight began.
                GuestController.SetStat(BattleManager.instance.enemyDataFirstTime["army"][BattleManager.instance.enemyDataFirstTime["character_position"].AsInt].AsObject);
            }
        }
    }

    public void Show(string result) {
        // Guards against a second call sending the arena result to the server twice; isShowing is
        // never reset, so this screen reports only once.
        if(isShowing) { return; }
        isShowing = true;
        BattleManager.instance.HideChildsByName(new string[]{
            "RewardContainer",
            "EnemyHpContainer",
            "BossHP",
            "ActionButtonContainer",
            "DragableUnitContainer",
            "DamageContainer",
            "SpeedLine",
            "CutSceneContainer",
            "ItemContainer"
        });
        LoadingPanel.instance.ShowSmall(false);
        if (BattleManager.instance == null) {
            Utils.SendErrorToServer("BattleManager instance is null at arena finish fight");
        }
        if (string.IsNullOrEmpty(BattleManager.instance.DungeonEnterID)) {
            Utils.SendErrorToServer("Empty enter id at arena finish fight");
        }
        RequestHelper.sendRequest(
            ConfigUrl.ArenaResult,
            delegate (SimpleJSON.JSONNode data) {
                SendArenaResultRequestComplete(data, result);
            },
            new SimpleJSON.JSONClass() {
                {"json",
                 new SimpleJSON.JSONClass() {
                    {BattleManager.instance.DungeonEnterKey, BattleManager.instance.DungeonEnterID},
                    {"result", result},
                    {"a_battle", BattleManager.instance.aBattle},
                    {"survived_army", BattleManager.instance.playerData["army"]},
                    {"lua_version", BattleManager.instance.IOProxy.LuaVersion.ToString ()}}.ToString()}
            });
    }

    private void SendArenaResultRequestComplete(SimpleJSON.JSONNode data, string result) {
        Data = data.AsObject;
        ZenyLabel.text = "+" + data["money"].AsInt.ToString();
        ArenaPointLabel.text = "+" + data["arena_point"].AsInt.ToString();
        // Positive and zero rating changes get an explicit "+"; negative values already carry
        // their "-" sign.
        if (data["mmr"].AsInt >= 0)
            MMRLabel.text = "+" + data["mmr"].AsInt.ToString();
        else
            MMRLabel.text = data["mmr"].AsInt.ToString();
        
        
        if(data["mile_reward"] != null) {
            Utils.Show(RewardContainer);
            // mile_reward is read as an index into the ArenaMileReward table.
            Reward RewardData = GameManager.instance.GameData.Arena.ArenaMileReward[data["mile_reward"].AsInt].RewardData;
            switch (RewardData.Type) {
            case  GlobalEnum.RewardType.MONEY:
                RewardImage.spriteName = "zeny";
                // "n0" can emit the Arabic thousands separator under some cultures, so it is
                // replaced with a comma to keep the label uniform across device locales.
                RewardLabel.text = RewardData.Count.ToString("n0").Replace("٬", ",") + " Zeny";
                break;
            case GlobalEnum.RewardType.UNIT:
                UnitData unitData = GameManager.instance.UnitData.get(RewardData.ID.Value);
                RewardImageHelper.Load(unitData.BundleName, unitData.CodeName);
                RewardLabel.text = unitData.Name;
                break;
            case GlobalEnum.RewardType.STARDUST:
                RewardImage.spriteName = "stardust";
                RewardLabel.text = RewardData.Count.ToString("n0").Replace("٬", ",") + " Stardust";
                break;
            case GlobalEnum.RewardType.HONOR_POINT:
                RewardImage.spriteName = "honor_pts";
                RewardLabel.text = RewardData.Count.ToString("n0").Replace("٬", ",") + " Honor Points";
                break;
            case GlobalEnum.RewardType.INVENTORY:
                ItemData inventoryData = GameManager.instance.ItemData.get(RewardData.ID.Value);
                RewardImageHelper.Load(inventoryData.BundleName, inventoryData.Codename);
                // Inventory rewards show the raw count, for example "x3", without the grouped
                // number format used for currencies.
                RewardLabel.text = inventoryData.Name + " x"+RewardData.Count;
                break;
            case GlobalEnum.RewardType.PEARL:
                RewardImage.spriteName = "pearl";
                RewardLabel.text = RewardData.Count.ToString("n0").Replace("٬", ",") + " Pearl";
                break;
            default:
                UnityEngine.Debug.LogError("Cannot find Arena Reward type: " + RewardData.Type.ToString());
                break;
            }

            
            
        }

        Utils.Show(Container);
        LoadingPanel.instance.Hide();
        // On a win, fireworks appear at 1 s and 1.5 s and clicks unlock at 2 s, after both have
        // spawned; a loss or any other result unlocks clicks after 1 s.
        if (result == "win") {
            Utils.Show(GameManager.instance.ParticleCameraForword);
            Utils.DoNextSecs(1f, ShowFireWork1);
            Utils.DoNextSecs(1.5f, ShowFireWork2);
            Utils.DoNextSecs(2f, () => {
                CanClick = true;
            });
        }else {
            Utils.DoNextSecs(1f, () => {
                CanClick = true;
            });
        }

    }

    private void ShowFireWork1() {
        // The delayed callback can fire after this screen is destroyed; OnDestroy clears instance,
        // so a late callback spawns nothing.
        if (instance) {
            UnityEngine.GameObject firework = UnityEngine.GameObject.Instantiate(FireworkParticle);
            firework.transform.parent = GameManager.instance.ParticleCameraForword.transform;
            firework.transform.localScale = UnityEngine.Vector3.one;
            // The two fireworks sit at mirrored x offsets of -225 and 225, with the second one 375
            // units higher.
            firework.transform.localPosition = new UnityEngine.Vector3(-225f, 0f, 0f);
        }
    }

    private void ShowFireWork2() {
        if (instance) {
            UnityEngine.GameObject firework = UnityEngine.GameObject.Instantiate(FireworkParticle);
            firework.transform.parent = GameManager.instance.ParticleCameraForword.transform;
            firework.transform.localScale = UnityEngine.Vector3.one;
            firework.transform.localPosition = new UnityEngine.Vector3(225f, 375f, 0f);
        }
    }

    /// <summary>
    /// Spawned fireworks are children of the shared particle camera, so they are removed and the
    /// camera hidden here, not by destroying this object.
    /// </summary>
    private void OnDestroy() {
        instance = null;
        Reward2DImage.sprite2D = null;
        Utils.RemoveAllChildren(GameManager.instance.ParticleCameraForword.transform, true);
        Utils.Hide(GameManager.instance.ParticleCameraForword);
        UnityEngine.Resources.UnloadUnusedAssets();
    }
}

public class BattleTestWaitForDeadP1 : UnityEngine.MonoBehaviour {
    public int ExpectedDeadPostion;

    public BattleTestWaitForDeadP1() { }

    void Start() {
        Messenger.AddListener<int>("P1Dead", Assert);
    }

    /// <summary>
    /// The listener is removed after the first "P1Dead" event whatever its outcome, so only the
    /// first death is checked.
    /// </summary>
    void Assert(int position) {
        if (position == ExpectedDeadPostion) {
            IntegrationTest.Pass();
        } else {
            IntegrationTest.Fail("Wrong position dead. Expected : " + ExpectedDeadPostion + " Result: " + position);
        }
        Messenger.RemoveListener<int>("P1Dead", Assert);
    }
}

public class BattleTestWaitForDeadP2 : UnityEngine.MonoBehaviour {
    public int ExpectedDeadPostion;

    public BattleTestWaitForDeadP2() { }

    void Start() {                 
        Messenger.AddListener<int>("P2Dead", Assert);
    }

    /// <summary>
    /// Only a matching position passes, another fails; the listener is removed after the first
    /// "P2Dead" event either way.
    /// </summary>
    void Assert(int position) {
        if (position == ExpectedDeadPostion) {
            IntegrationTest.Pass();
        } else {
            IntegrationTest.Fail("Wrong position dead. Expected : " + ExpectedDeadPostion + " Result: " + position);
        }
        Messenger.RemoveListener<int>("P2Dead", Assert);
    }
}

public class BattleTestWaitForEvent : UnityEngine.MonoBehaviour {
    public string EventName;

    public BattleTestWaitForEvent.EventType Params;

    public int Times = 1;

    public string ExpectedResult;

    private int Count;

    public BattleTestWaitForEvent() { }

    /// <summary>
    /// Params must match the signature the event is broadcast with, or the listener never fires; it
    /// is read again on removal, so it must not change while the listener is registered.
    /// </summary>
    protected void OnEnable() {
        switch (Params) {
        case EventType.None:
            Messenger.AddListener(EventName, Assert);
            break;
        case EventType.Int:
            Messenger.AddListener<int>(EventName, Assert);
            break;
        case EventType.JSONNode:
            Messenger.AddListener<SimpleJSON.JSONNode>(EventName, Assert);
            break;
        }
    }
    private void Assert(int data) {
        // Any int event fails the test unless ExpectedResult is set and parses to the same value;
        // a non-numeric ExpectedResult makes int.Parse throw.
        if (ExpectedResult != null && ExpectedResult != string.Empty && data == int.Parse(ExpectedResult)) {
            Assert();
        } else {
            IntegrationTest.Fail(name + " failed. Expected: " + ExpectedResult + " result: " + data);
        }
    }

    private void Assert(SimpleJSON.JSONNode data) {
        Assert();
    }

    /// <summary>
    /// The test passes only on the Times-th matching event; with Times = 3, the first two events
    /// just raise Count.
    /// </summary>
    private void Assert() {
        Count++;
        if (Count >= Times) {
            switch (Params) {
            case EventType.None:
                Messenger.RemoveListener(EventName, Assert);
                break;
            case EventType.Int:
                Messenger.RemoveListener<int>(EventName, Assert);
                break;
            case EventType.JSONNode:
                Messenger.RemoveListener<SimpleJSON.JSONNode>(EventName, Assert);
                break;
            }
            IntegrationTest.Pass();
        }
    }

    public enum EventType {
        None,
        Int,
        JSONNode
    }
}

public class BattleTestWaitForReserveP1 : UnityEngine.MonoBehaviour {
    public int ExpectedReservedPostion;

    public BattleTestWaitForReserveP1() { }

    void Start() {                
        Messenger.AddListener<int>("P1ReserveJoined", Assert);
    }

    void Assert(int position) {
        if (position == ExpectedReservedPostion) {
            IntegrationTest.Pass();
        } else {
            IntegrationTest.Fail("Incorrect expected reserve position Expected: " + ExpectedReservedPostion + " Result: " + position);
        }
        Messenger.RemoveListener<int>("P1ReserveJoined", Assert);
    }
}

public class AttackButton : UnityEngine.MonoBehaviour {
    public GameObject Container;

    [HideInInspector]
    public bool isShowing = false;

    private Vector3 OriginalPosition;

    private Vector3 HidePosition;

    private UIButton Button;

    private bool isShownArinPanel;

    private float FadeTime = 0.25f;

    public AttackButton() { }

    private void Start() {
        Button = gameObject.GetComponent<UIButton>();
    }

    public void KeepVariableValue() {
        isShowingSet(true);
        OriginalPosition = Container.transform.localPosition;
        // The hidden position is the shown position shifted right by one and a half widget widths,
        // so with a width of 200 it moves 300 units off to the side.
        HidePosition = new Vector3(Container.transform.localPosition.x + Container.GetComponent<UIWidget>().width * 1.5f,
                                   Container.transform.localPosition.y,
                                   Container.transform.localPosition.z);
    }

    public void Show() {
        Utils.Show(Container);
    }

    public void Hide() {
        Utils.Hide(Container);
        isShowingSet(false);
    }

    /// <summary>
    /// Draggable units are blocked at once so they cannot be dragged while the button slides away;
    /// the callback runs only after the position tween ends.
    /// </summary>
    public void FadeOut(System.Action cb) {
        foreach (var unit in BattleManager.instance.DragableUnits) {
            unit.Block.SetActive(true);
        }

        SoundManager.SFX.Play(SoundManager.SFX.Select);

        BattleManager.instance.HideMenuButton();
        Button.isEnabled = false;
        // Alpha fades out in half the slide time, 0.125 s against 0.25 s, so the button is
        // invisible before it stops moving.
        TweenAlpha _tweenAlpha = TweenAlpha.Begin(gameObject, FadeTime / 2, 0);
        _tweenAlpha.method = UITweener.Method.EaseOut;
        TweenPosition _tweenPosition = TweenPosition.Begin(Container, FadeTime, HidePosition);
        _tweenPosition.method = UITweener.Method.EaseIn;
        _tweenPosition.SetOnFinished(() => {
            FadeOutCompleted(cb, _tweenAlpha, _tweenPosition);
        });
    }

    private void FadeOutCompleted(System.Action cb, TweenAlpha _tweenAlpha, TweenPosition _tweenPosition) {
        Destroy(_tweenAlpha);
        Destroy(_tweenPosition);
        cb();
    }

    public void FadeIn() {
        GameManager.instance.StartCoroutine(fadeIn());
    }

    IEnumerator fadeIn() {
        // The panel is shown at most once per AttackButton, and only in dungeon 3 while that
        // dungeon is not complete.
        if (GameManager.instance.UserObj.CurrentDungeonID == 3 && !isShownArinPanel && !GameManager.instance.UserObj.Dungeon.isComplete(3)) {
            isShownArinPanel = true;
            Utils.Show(BattleManager.instance.BattleArinPanel);
        }

        // The coroutine runs on GameManager, so it keeps waiting for bundle loading even if this
        // object is disabled.
        while (!BattleManager.instance.isBundleLoaded) {
            yield return null;
        }

        // Leaving auto mode shows the button at once without tweens; while auto mode stays on, the
        // button stays hidden, but the turn state is still set to READY.
        if (BattleManager.instance.isOuttingAutoMode) {
            Show();
            BattleManager.instance.ShowMenuButton();
            BattleManager.instance.isOuttingAutoMode = false;
            Button.isEnabled = true;
            isShowingSet(true);
        } else if (!BattleManager.instance.isInAutoMode) {
            TweenPosition _tweenPosition = TweenPosition.Begin(Container, FadeTime, OriginalPosition);
            _tweenPosition.method = UITweener.Method.EaseOut;
            _tweenPosition.SetOnFinished(() => {
                OnFinishedTweenPos(_tweenPosition);
            });
            
            // The alpha fade starts halfway through the slide-in and lasts half as long, so both
            // end at FadeTime.
            Utils.DoNextSecs(FadeTime / 2, () => {
                OnFinishedFade();
            });
        }

        BattleManager.instance.CurrentTurnState = BattleManager.TurnState.READY;
    }

    void OnFinishedTweenPos(TweenPosition _tweenPosition) {
        Destroy(_tweenPosition);
    }

    void OnFinishedFade() {
        TweenAlpha _tweenAlpha = TweenAlpha.Begin(gameObject, FadeTime / 2, 1);
        _tweenAlpha.method = UITweener.Method.EaseOut;
        _tweenAlpha.SetOnFinished(() => {
            OnFinishedTweenAlpha(_tweenAlpha);
        });
    }

    void OnFinishedTweenAlpha(TweenAlpha _tweenAlpha) {
        Button.isEnabled = true;
        BattleManager.instance.ShowMenuButton();
        Destroy(_tweenAlpha);
        // The broadcast and the unit unblocking are delayed 0.1 s after the fade finishes.
        Utils.DoNextSecs(0.1f, () => {
            Messenger.Broadcast("AttackButtonFadeIn", false);
            isShowingSet(true);
        });

    }
    
    public void Attack() {
        // These tutorial steps have their overlay closed when the player attacks.
        if (BattleManager.instance.BattleTutorial.CurrentStep == 1 ||
            BattleManager.instance.BattleTutorial.CurrentStep == 7 ||
            BattleManager.instance.BattleTutorial.CurrentStep == 9 ||
            BattleManager.instance.BattleTutorial.CurrentStep == 11) {
            BattleManager.instance.BattleTutorial.Hide();
        }
        BattleManager.instance.AttackButton.FadeOut(BattleManager.instance.OnCommence);        
    }
    
    private void isShowingSet(bool active) {
        isShowing = active;
        // Exactly six draggable units are assumed. On show, paralyzed or knocked-out units stay
        // blocked; on hide, every unit is blocked.
        for (int i = 0; i < 6; i++) {
            if (active) {
                if(BattleManager.instance.DragableUnits[i].battleControllState != GlobalEnum.BattleControllState.PARALYZE && BattleManager.instance.DragableUnits[i].battleState != GlobalEnum.BattleState.KO)
                    BattleManager.instance.DragableUnits[i].Block.SetActive(false);
            } else {
                BattleManager.instance.DragableUnits[i].Block.SetActive(true);
            }
        }
    }
}
