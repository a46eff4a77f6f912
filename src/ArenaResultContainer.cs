/*
 * Shows the arena result screen after a fight. Show hides the battle UI and posts the result, the
 * battle's enter key and id, the surviving army and the script version to the arena result
 * endpoint. The callback stores the response in Data, fills the money, arena point and MMR labels
 * and an optional milestone reward, then turns clicks on after a delay. A click either loads the
 * Main scene or opens the guest panel when the response has a guest. A win also spawns two
 * fireworks under the shared particle camera, which OnDestroy empties and hides.
 */
using System.Collections;
using UnityEngine;

public class ArenaResultContainer : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the delayed firework methods check it, so they do
    /// nothing once this component is destroyed.
    /// </summary>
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

    /// <summary>
    /// Only the delayed callbacks in SendArenaResultRequestComplete set this: 2 seconds after a win
    /// result, 1 second after any other.
    /// </summary>
    private bool CanClick;

    /// <summary>
    /// Stops repeat calls to Show from sending a second result request; nothing here resets it.
    /// </summary>
    private bool isShowing;

    private void Awake() {
        instance = this;
        UIEventListener.Get(Container).onClick = delegate (UnityEngine.GameObject _object) { OnContainerClick(); };
    }

    private void OnContainerClick() {
        if (Data != null && CanClick) {

            // A missing or empty "guest" object returns to the Main scene with "arena". Otherwise
            // the guest panel opens, and further clicks do nothing while it is active.
            if (Data["guest"].AsObject == null || Data["guest"].AsObject.Count <= 0) {

                SceneController.instance.LoadLevel("Main", "arena");
            } else if (!GuestController.gameObject.activeSelf) {
                Utils.Show(GuestController.gameObject);
                GuestController.Show(new Friend.Guest(Data["guest"]));
                // The guest stats come from the enemy's first-time data: the army entry at the
                // index given by character_position.
                GuestController.SetStat(BattleManager.instance.enemyDataFirstTime["army"][BattleManager.instance.enemyDataFirstTime["character_position"].AsInt].AsObject);
            }
        }
    }

    public void Show(string result) {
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
        // These checks only report to the server; the request below is still sent either way.
        if (BattleManager.instance == null) {
            Utils.SendErrorToServer("BattleManager instance is null at arena finish fight");
        }
        if (string.IsNullOrEmpty(BattleManager.instance.DungeonEnterID)) {
            Utils.SendErrorToServer("Empty enter id at arena finish fight");
        }
        // The body's "json" field is a serialized object string. Its first key is the battle's
        // enter key name, and that key maps to the enter id.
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
        // Positive values get a "+" prefix and negative ones keep their own sign, so 12 shows
        // "+12" and -12 shows "-12".
        if (data["mmr"].AsInt >= 0)
            MMRLabel.text = "+" + data["mmr"].AsInt.ToString();
        else
            MMRLabel.text = data["mmr"].AsInt.ToString();
        
        
        // The mile_reward value indexes ArenaMileReward. Currency rewards use a fixed sprite name,
        // while unit and inventory rewards load their image through RewardImageHelper.
        if(data["mile_reward"] != null) {
            Utils.Show(RewardContainer);
            Reward RewardData = GameManager.instance.GameData.Arena.ArenaMileReward[data["mile_reward"].AsInt].RewardData;
            switch (RewardData.Type) {
            case  GlobalEnum.RewardType.MONEY:
                RewardImage.spriteName = "zeny";
                // "n0" groups thousands, and Replace turns the Arabic thousands separator into a
                // comma, so 12500 shows "12,500 Zeny".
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

        // The container is shown only after the labels are filled, and it stays unclickable until
        // CanClick is set below.
        Utils.Show(Container);
        LoadingPanel.instance.Hide();
        // The exact string "win" is the only result that enables the particle camera and schedules
        // the two fireworks, at 1 and 1.5 seconds.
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
        if (instance) {
            // The firework is parented to the particle camera at unit scale and placed at a fixed
            // local offset. ShowFireWork2 uses (225, 375) instead.
            UnityEngine.GameObject firework = UnityEngine.GameObject.Instantiate(FireworkParticle);
            firework.transform.parent = GameManager.instance.ParticleCameraForword.transform;
            firework.transform.localScale = UnityEngine.Vector3.one;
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
    /// Destroys every child of the particle camera, which includes any fireworks spawned here, then
    /// hides the camera and unloads unused assets.
    /// </summary>
    private void OnDestroy() {
        instance = null;
        Reward2DImage.sprite2D = null;
        Utils.RemoveAllChildren(GameManager.instance.ParticleCameraForword.transform, true);
        Utils.Hide(GameManager.instance.ParticleCameraForword);
        UnityEngine.Resources.UnloadUnusedAssets();
    }
}
