/*
 * Plays a scripted cutscene that the server sends as a JSON array of steps, showing one step per
 * accepted click. Init or InitEvent resets the panel state and requests the steps. LoadAllSprite
 * then works out every asset bundle the steps need, loads them into the Sprites dictionary and
 * renders step 0. OnClick advances through AfterClearNguiMeshMemory and Render until the last
 * step, where EndOfCutscene either chains another cutscene, posts completion and picks the next
 * screen, or destroys the panel. "sc" steps run timed effects and tutorial cursor flows that
 * resume the script themselves, and the CanClick, CanClickOnce and isRendering flags decide which
 * clicks are honoured.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Text;

public class PlotPanel : MonoBehaviour
{
    #region MemberField
    /// <summary>
    /// Singleton set in Awake and cleared in OnDestroy. Several tween and cursor callbacks go
    /// through it rather than through this, so they reach whichever panel is currently live.
    /// </summary>
    public static PlotPanel instance;
    public GameObject Container;
    public GameObject BoundContainer;
    /// <summary>
    /// Holds the literal text "null" when no CG is shown, matching how the step JSON marks empty
    /// fields. Render compares against it so that a CG repeated on consecutive steps is not faded
    /// in again.
    /// </summary>
    public string CurrentCG;
    /// <summary>
    /// Same "null" sentinel as CurrentCG. Render only touches the music when a step's BGM differs
    /// from this value.
    /// </summary>
    public string CurrentBGM;
    public string SpeakerName;
    /// <summary>
    /// Main click gate. Effect and cursor steps turn it off while they play and turn it back on
    /// from their finish callbacks.
    /// </summary>
    public bool CanClick = false;
    public GameObject LogoNext;
    public GameObject Console;
    public UILabel Message;
    public UILabel SpeakerLabel;
    public UI2DSprite SpeakerImage;
    public UISprite SpeakerBorder;
    public GameObject Character;
    public Transform[] Characters;
    public UI2DSprite BG;
    public UI2DSprite CG;
    public GameObject BGBlack;
    public GameObject Overlay;
    public GameObject FadeContainer;
    public GameObject EyeFx;
    public bool ShowTester = false;
    public ImageHelper imageHelper;

    [HideInInspector]
    public TutorialCursor Cursor;
    /// <summary>
    /// Set by OnFinishSound1 when a click is accepted while a sound step's clip is still playing.
    /// It lets exactly one click through, and OnClick clears it after use.
    /// </summary>
    bool CanClickOnce = false;
    /// <summary>
    /// True from the start of Render until AfterRender runs 0.35 seconds later. Unforced clicks in
    /// that window are dropped, so a double tap cannot skip a step.
    /// </summary>
    bool isRendering = false;
    /// <summary>
    /// Maps "url:codename" to the key the loaded sprite is stored under in Sprites. For example,
    /// "cutscene/bg/cave_ice_hot:cave_ice_hot" maps to "hot_animate".
    /// </summary>
    Dictionary<string, String> SpriteNameMapper = new Dictionary<string, string>();
    /// <summary>
    /// Bundle path mapped to the distinct codenames to load from that bundle. BundleMapperAdd fills
    /// it and LoadAllSprite walks it.
    /// </summary>
    Dictionary<String, List<String>> BundleMapper = new Dictionary<string, List<String>>();
    /// <summary>
    /// Every sprite the cutscene can show, keyed by the mapped name. It is filled only by
    /// AddSpriteToSprites and emptied in OnDestroy.
    /// </summary>
    Dictionary<String, Sprite> Sprites = new Dictionary<string, Sprite>();
    /// <summary>
    /// Keyed by slot transform name and by that name plus "_unit". Start fills both variants, and
    /// RenderActor picks one depending on whether the unit codename contains '-'.
    /// </summary>
    Dictionary<string, Vector3> ActorPosition = new Dictionary<string, Vector3>();
    Dictionary<string, Vector3> ActorScale = new Dictionary<string, Vector3>();
    List<int> Tutorials = new List<int> {
        1,
        2,
        3,
        4,
        5,
        6,
        148,
        149,
        150
    };
    /// <summary>
    /// Index into JSON of the step on screen. Init resets it to 0, and AfterClearNguiMeshMemory,
    /// RenderNext and AfterOnFinishCursor01 pre-increment it.
    /// </summary>
    int index = 0;
    /// <summary>
    /// Id of the cutscene being played. EndOfCutscene, CompleteQuestCutscene and several tutorial
    /// branches switch on its value.
    /// </summary>
    int ID = 0;
    JSONArray JSON;
    /// <summary>
    /// Completion endpoint chosen by Init or InitEvent. The complete-cutscene methods post to it
    /// once the last step is passed.
    /// </summary>
    string CompleteURL;
    [HideInInspector]
    public System.Action TempCB = () => { };
    /// <summary>
    /// Runs once after the next accepted click and is then reset to a no-op. Sound and item-reward
    /// steps use it to react to that click.
    /// </summary>
    System.Action OnClickCb = () => { };
    /// <summary>
    /// Rebuilt by InitPositionMapper. It turns the slot names "left", "center" and "right" into
    /// indexes 0 to 2 of Characters.
    /// </summary>
    Dictionary<string, int> PositionMapper = new Dictionary<string, int>();
    [HideInInspector]
    public System.Action OnDestroyCb = () => { };
    /// <summary>
    /// Captured in Awake. Hide destroys this object rather than this.gameObject.
    /// </summary>
    public GameObject SelfObject = null;
    #endregion MemberField

    #region MemberMethod
    #region Public
    void Awake()
    {
        instance = this;
        SelfObject = this.gameObject;
    }

    void Start()
    {
        // Anchors the black backdrop to the UI root so it covers the whole screen whatever the
        // resolution.
        BGBlack.GetComponent<UISprite>().SetAnchor(GameManager.instance.UIRoot);
        // Records two layouts per character slot. One is the plain layout. The "_unit" layout sits
        // 125 units higher and at 1.5 times the scale. The x coordinate is multiplied by
        // getGridScaleY. For example, a slot named "left" at (-200, 0) with a scale factor of 1.2
        // stores left = (-240, 0) and left_unit = (-240, 125). Any duplicate slot name would make
        // Add throw.
        foreach (var i in Characters)
        {
            string name = i.name + "_unit";
          

            ActorPosition.Add(i.name, new Vector3(i.localPosition.x * GameManager.instance.getGridScaleY, i.localPosition.y));
            ActorPosition.Add(name, new Vector3(i.localPosition.x * GameManager.instance.getGridScaleY, i.localPosition.y + 125));

            ActorScale.Add(i.name, i.localScale);
            ActorScale.Add(name, i.localScale * 1.5f);
        }
        // The tutorial cursor is created hidden at depth 99, above the cutscene widgets. It is
        // used only by the tutorial cursor commands in Render.
        Utils.InstantiateEasy(Container, "TutorialCursor", delegate(GameObject cursor)
        {
            cursor.GetComponent<UISprite>().depth = 99;
            Cursor = cursor.GetComponent<TutorialCursor>();
            Cursor.Hide();
        });
    }

    /// <summary>
    /// Event variant of Init. The steps are identical, but the fetch and completion URLs are the
    /// event ones and there are no per-id layout tweaks afterwards.
    /// </summary>
    public void InitEvent(int id)
    {
        // Console and skip button stay hidden and clicks stay disabled until every sprite is
        // loaded. Until then, Render could look up sprites that are not there yet.
        Utils.Hide(Console, Container.transform.FindChild("ButtonSkip").gameObject);
        SoundManager.BGM.Pause();
        LoadingPanel.instance.ShowSmall();

        Message.text = string.Empty;
        SpeakerLabel.text = string.Empty;
        // Resetting to "null" means a first step with no BGM leaves the music paused by the
        // BGM.Pause call above. A first step with a named BGM starts it.
        CurrentCG = "null";
        CurrentBGM = "null";
        CanClick = false;
        index = 0;
        ID = id;

        CompleteURL = ConfigUrl.CompleteCutsceneEvent(id);

        // Hides the next-arrow and all three character slots. Hiding them by index 0 to 2 means
        // Characters must hold at least three slots.
        Utils.Hide(LogoNext, Characters[0].gameObject, Characters[1].gameObject, Characters[2].gameObject);
        Utils.Show(GameManager.instance.ParticleCameraForword);
        // After the steps arrive, sprite loading runs as a coroutine. Only when it finishes is
        // step 0 drawn and the UI revealed.
        RequestHelper.sendRequest(ConfigUrl.GetCutsceneEvent(ID), delegate(JSONNode data)
        {
            JSON = data.AsArray;
            StartCoroutine(LoadAllSprite(delegate()
            {
                Utils.Show(Console, Container.transform.FindChild("ButtonSkip").gameObject);
                Render(JSON[0]);
                // Cutscene 148 starts with clicks off, so its opening step must enable them from
                // one of its own finish callbacks.
                if (ID != 148)
                    CanClick = true;

                Utils.Show(LogoNext);
                // The looping bob on the next-arrow, between y -120 and -130, is added only on the
                // first play. Later plays reuse the existing component.
                if (LogoNext.GetComponent<TweenPosition>() == null)
                {
                    LogoNext.AddComponent<TweenPosition>().style = UITweener.Style.Loop;
                    LogoNext.GetComponent<TweenPosition>().duration = 0.5f;
                    LogoNext.GetComponent<TweenPosition>().from = new Vector3(284 * GameManager.instance.getGridScaleY, -120f);
                    LogoNext.GetComponent<TweenPosition>().to = new Vector3(284 * GameManager.instance.getGridScaleY, -130f);
                }

                LoadingPanel.instance.Hide();
            }));
        });
    }

    /// <summary>
    /// Starts a story or tutorial cutscene by id. It can be called again on a live panel to chain
    /// into the next cutscene, because every piece of per-play state is reset here.
    /// </summary>
    public void Init(int id)
    {
        Utils.Hide(Console, Container.transform.FindChild("ButtonSkip").gameObject);
        SoundManager.BGM.Pause();
        LoadingPanel.instance.ShowSmall();

        Message.text = string.Empty;
        SpeakerLabel.text = string.Empty;
        CurrentCG = "null";
        CurrentBGM = "null";
        CanClick = false;
        index = 0;
        ID = id;

        CompleteURL = ConfigUrl.CompleteCutscene(id);

        Utils.Hide(LogoNext, Characters[0].gameObject, Characters[1].gameObject, Characters[2].gameObject);
        Utils.Show(GameManager.instance.ParticleCameraForword);
        RequestHelper.sendRequest(ConfigUrl.GetCutscene(ID), delegate(JSONNode data)
        {
            JSON = data.AsArray;
            StartCoroutine(LoadAllSprite(delegate()
            {
                Utils.Show(Console, Container.transform.FindChild("ButtonSkip").gameObject);
                Render(JSON[0]);

                if (ID != 148)
                    CanClick = true;

                Utils.Show(LogoNext);
                if (LogoNext.GetComponent<TweenPosition>() == null)
                {
                    LogoNext.AddComponent<TweenPosition>().style = UITweener.Style.Loop;
                    LogoNext.GetComponent<TweenPosition>().duration = 0.5f;
                    LogoNext.GetComponent<TweenPosition>().from = new Vector3(284 * GameManager.instance.getGridScaleY, -120f);
                    LogoNext.GetComponent<TweenPosition>().to = new Vector3(284 * GameManager.instance.getGridScaleY, -130f);
                }

                // Tutorial cutscenes 5, 6 and 148 play over the game screen. They drop the black
                // backdrop and the skip button, and id 5 also hides the navigation bar.
                if (id == 5)
                {
                    Utils.Hide(BGBlack);
                    Navigation.instance.Hide();
                    Utils.Hide(Container.transform.FindChild("ButtonSkip").gameObject);
                }
                else if (id == 6 || id == 148)
                {
                    Utils.Hide(BGBlack);
                    Utils.Hide(Container.transform.FindChild("ButtonSkip").gameObject);
                }

                LoadingPanel.instance.Hide();

                // Of the ids matched here, only 2 writes the NewUserFirstTime preference, setting
                // it to 2.
                if ((id <= 6) && (id != 3))
                {
                    if (id == 2)
                        PlayerPrefs.SetInt("NewUserFirstTime", 2);
                }
            }));
        });
    }
    #endregion Public

    #region Private
    /// <summary>
    /// Registers one sprite to load from a bundle. A codename already listed for that url is
    /// ignored, so the SpriteNameMapper.Add call never sees a duplicate key, and the first
    /// SpriteName registered for a pair wins.
    /// </summary>
    void BundleMapperAdd(String url, String codename, String SpriteName)
    {
        Utils.AddIfNotExist(BundleMapper, url, new List<String>());
        if (!BundleMapper[url].Contains(codename))
        {
            BundleMapper[url].Add(codename);
            SpriteNameMapper.Add(url + ":" + codename, SpriteName);
        }
    }

    /// <summary>
    /// Makes sure the actor lists are cached before emotion and sprite lookups. It then collects
    /// every bundle the steps reference and loads them one codename at a time, in order, before
    /// calling cb.
    /// </summary>
    IEnumerator LoadAllSprite(System.Action cb)
    {
        //1st get all cutscene
        if (!ActorStatic.ListCached())
        {
            yield return StartCoroutine(ActorStatic.ListAsync());
        }
        if (!ActorStatic.RawListCached())
        {
            yield return StartCoroutine(ActorStatic.RawListAsync());
        }

        //2nd create list of Bundle and it's filename
        //Combine multiple BG and CG
        foreach (JSONNode item in JSON)
        {
            string url = string.Empty;

            if (!String.IsNullOrEmpty(item["BG"].AsString))
            {
                // "cave_ice_hot" needs two bundles: the plain cave_ice background plus the hot
                // overlay that RenderHotAnimate fades in on the CG layer, so both are queued here,
                // under the names Render looks them up by.
                if (item["BG"].AsString == "cave_ice_hot")
                {
                    url = "cutscene/bg/cave_ice";
                    BundleMapperAdd(url, "cave_ice", "cave_ice");

                    url = "cutscene/bg/cave_ice_hot";
                    BundleMapperAdd(url, "cave_ice_hot", "hot_animate");
                }
                else
                {
                    url = "cutscene/bg/" + item["BG"].AsString;
                    BundleMapperAdd(url, item["BG"].AsString, item["BG"].AsString);
                }
            }

            if (!String.IsNullOrEmpty(item["CG"].AsString))
            {
                url = "cutscene/cg/" + item["CG"].AsString;
                BundleMapperAdd(url, item["CG"].AsString, item["CG"].AsString);
            }

            // Only chat steps place actors. Effect steps contribute only their BG and CG.
            if (!item["Type"].AsString.Equals("chat")) continue;

            //Combine unit
            if (item.HasKey("unit"))
            {
                // Slots whose value is the text "null" are skipped. For the others, the codename
                // is the slot's unit string if any speaker name appears inside it. Otherwise the
                // actor codename is resolved from the first entry of that unit's emotion array.
                foreach (string key in item["unit"].AsObject.Keys)
                {
                    if (item["unit"][key].AsString != "null")
                    {
                        string Codename = string.Empty;
                        string CodenameByUnit = item["unit"][key].AsString;
                        // Each speaker name taken from the step is tested as a substring of the
                        // slot's unit string. The last match keeps the codename, but every match
                        // sets it to the same value.
                        string[] Speakers = JSONUtils.ToStringArray(item["speaker"], '_');
                        foreach (var Speaker in Speakers)
                        {
                            if (CodenameByUnit.Contains(Speaker))
                                Codename = CodenameByUnit;
                        }

                        if (string.IsNullOrEmpty(Codename))
                            Codename = GameManager.instance.GameData.ActorID[ActorStatic.GetEmotionArray(CodenameByUnit)[0]].Codename;

                        // Body part sprites are registered as "Codename-part". RenderActor later
                        // rebuilds the same key from the speaker name and the part list to find
                        // them.
                        foreach (var part in GameManager.instance.GameData.ActorSpriteList(Codename))
                        {
                            url = "characters/character_sprite/" + Codename;
                            BundleMapperAdd(url, Codename + "-" + part, Codename + "-" + part);
                        }

                        // Portrait images for every emotion of the actor are loaded under the
                        // image name held in Item2, from the img_character bundle folder.
                        foreach (var emotion in ActorStatic.GetEmotionArray(Codename))
                        {
                            var image = ActorStatic.Get(Codename, emotion)["Item2"];
                            url = "cutscene/img_character/images/" + image;
                            BundleMapperAdd(url, image, image);
                        }
                    }
                }
            }
        }

        // Loads bundles sequentially. Each yield waits for one LoadImageSprite coroutine, and
        // item.Key is passed on so AddSpriteToSprites can rebuild the "url:codename" key.
        foreach (var item in BundleMapper)
        {
            var SearchItem = item.Value;

            foreach (var codename in SearchItem)
            {
                yield return StartCoroutine(imageHelper.LoadImageSprite(codename, s => AddSpriteToSprites(s, item.Key), ImageHelper.ImageLoadType.UI));
            }
        }

        // Called only after every bundle has been tried. A bundle that yields no sprite simply
        // leaves its names out of Sprites.
        cb();
    }

    /// <summary>
    /// Stores each non-null sprite from one bundle under its mapped name. A later bundle mapped to
    /// the same name overwrites the earlier one. Every key the loader returns must have been
    /// registered for that url through BundleMapperAdd, or the mapper lookup throws.
    /// </summary>
    void AddSpriteToSprites(Dictionary<string, Sprite> _sprites, string url)
    {
        foreach (var i in _sprites.Keys)
        {
            if (_sprites[i] != null)
            {
                if (Sprites.ContainsKey(SpriteNameMapper[url + ":" + i]))
                {
                    Sprites[SpriteNameMapper[url + ":" + i]] = _sprites[i];
                }
                else
                {
                    Sprites.Add(SpriteNameMapper[url + ":" + i], _sprites[i]);
                }
            }
        }
    }

    /// <summary>
    /// Public forced advance. It bypasses isRendering and CanClick, but a pending CanClickOnce
    /// still turns it into an ordinary accepted click.
    /// </summary>
    public void Hook()
    {
        OnClick(true);
    }

    /// <summary>
    /// Unforced click, used as the panel's click handler and by finish callbacks that have just
    /// re-enabled CanClick. It is dropped while isRendering is set.
    /// </summary>
    void OnClick()
    {
        OnClick(false);
    }

    /// <summary>
    /// Force skips the rendering guard and the CanClick check. When nothing allows the click it
    /// does nothing, and OnClickCb is left pending.
    /// </summary>
    void OnClick(bool Force)
    {
        if (isRendering && !Force)
            return;

        // A click remembered during a sound clip is consumed as a normal click, so Force is
        // cleared and CanClickOnce alone lets it through.
        if (CanClickOnce)
            Force = false;

        if (CanClick || Force || CanClickOnce)
        {
            // Console visible means the current line has been read, so the click advances. Labels
            // are cleared, one frame passes, then the next step renders. With the console hidden,
            // for example after a CG fade, the first click only brings the console back.
            if (Console.activeSelf)
            {
                ClearNguiMeshMemory(() =>
                {
                    AfterClearNguiMeshMemory();
                });
            }
            else//Next
            {
                if (index < (JSON.Count - 1))
                {
                    Utils.Show(Console);
                }
                else
                {
                    // On the final step, the full_13 CG goes to the to-be-continued fade. The
                    // early return also skips resetting CanClickOnce and OnClickCb.
                    if (JSON[index]["CG"].AsString == "full_13")
                    {
                        RenderToBeContinue();
                        return;
                    }
                    else 
                        EndOfCutscene();
                }
            }

            // After any accepted click, the once-only permission is spent, and the pending click
            // callback runs and is cleared.
            CanClickOnce = false;
            OnClickCb();
            OnClickCb = () => { };
        }
    }

    /// <summary>
    /// Pre-increments index before the bounds test. With 3 steps and index 2, the index becomes 3,
    /// which is not below 3, so clicks stop, the arrow hides and the cutscene ends.
    /// </summary>
    void AfterClearNguiMeshMemory()
    {
        if (++index < JSON.Count)
            Render(JSON[index]);
        else
        {
            CanClick = false;
            Utils.Hide(LogoNext);
            EndOfCutscene();
        }
    }

    /// <summary>
    /// Blanks both labels, then waits a frame so NGUI rebuilds without the old text before inactive
    /// draw calls and unused assets are released. cb runs after that release.
    /// </summary>
    public void ClearNguiMeshMemory(System.Action cb)
    {
        Message.text = string.Empty;
        SpeakerLabel.text = string.Empty;
        Utils.DoNextFrame(() =>
        {
            AfterClearNguiMeshMemoryAFrame(cb);
        });
    }

    void AfterClearNguiMeshMemoryAFrame(System.Action cb)
    {
        UIDrawCall.ReleaseInactive();
        Resources.UnloadUnusedAssets();
        cb();
    }

    /// <summary>
    /// Redraws the current step's background at native size and removes any CG. The step's BG must
    /// be a key in Sprites.
    /// </summary>
    public void UpdateBG()
    {
        BG.sprite2D = Sprites[JSON[index]["BG"].AsString];
        BG.MakePixelPerfect();

        CG.sprite2D = null;
    }

    /// <summary>
    /// Decides what follows the last step. If the cutscene test panel exists, it only destroys this
    /// panel. On the menu page it chains story cutscenes. Otherwise it treats the cutscene as a
    /// tutorial or in-game one and reports completion.
    /// </summary>
    void EndOfCutscene()
    {
        System.GC.Collect();
        if (CutSceneTestPanel.instance == null)
        {
            // On the menu, 1 chains to 2 and 3 chains to 4. Any other id plays the post cutscene
            // of the first dungeon, in ByID order, whose PreCutsceneID equals ID. The search stops
            // without chaining at a matching dungeon with no post cutscene, or at one whose post
            // cutscene is ID itself. In those cases the panel closes and the saved music is
            // restored.
            if (Navigation.instance != null && Navigation.instance.Current == Navigation.GamePage.Menu)
            {
                if (ID == 1)
                    Init(2);
                else if (ID == 3)
                    Init(4);
                else
                {
                    foreach (DungeonData i in GameManager.instance.DungeonData.ByID.Values)
                    {
                        if (i.PreCutsceneID == ID)
                            if (i.PostCutsceneID > 0)
                            {
                                Init(i.PostCutsceneID);
                                return;
                            }
                            else
                                break;

                        if (i.PostCutsceneID == ID)
                            break;
                    }

                    Hide();
                    SoundManager.BGM.RestoreClip();
                }
            }
            else//Tutorial Cutscenes
            {
                // Tutorial 6 continues into 148 only when the player has at least 100 honor
                // points; otherwise 148 is just marked complete on the server and the panel closes.
                if (ID == 6)
                {
                    if (GameManager.instance.UserObj.HonorPoint < 100)
                    {
                        RequestHelper.sendRequest(ConfigUrl.CompleteCutscene(148));
                        Hide();
                    }
                    else
                        Init(148);
                }
                else
                {
                    // Keeps the small loader up until the completion request returns. The mode
                    // chooses which completion handler runs, and both post CompleteURL.
                    LoadingPanel.instance.ShowSmall();
                    if (GameManager.instance.BattleMode == "event_sp")
                        CompleteEventCutscene();
                    else
                        CompleteQuestCutscene();
                }
            }
        }
        else
        {
            // Under the test panel, nothing is reported to the server. The panel is simply
            // removed.
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Posts completion, then chooses what comes next. Fixed tutorial ids 1, 3, 4, 5 and 148 each
    /// have their own path, checked before the generic battle and navigation checks.
    /// </summary>
    void CompleteQuestCutscene()
    {
        RequestHelper.sendRequest(CompleteURL, delegate(JSONNode data)
        {
            LoadingPanel.instance.Hide();
            if (ID == 1)
            {
                // Cutscene 1 leads straight into the first quest dungeon's battle.
                GameManager.instance.UserObj.CurrentDungeonID = 1;
                GameManager.instance.BattleMode = "quest";
                GameManager.instance.LoadBattle();
                return;
            }

            if (ID == 3)
            {
                GameManager.instance.BattleMode = "darklord";
                GameManager.instance.LoadBattle();
                return;
            }

            if (ID == 4)
            {
                // Cutscene 4 chains to 5 when already in the Main scene. Otherwise it loads Main
                // at the town page.
                if (Application.loadedLevelName == "Main")
                    Init(5);
                else
                    SceneController.instance.LoadLevel("Main", "town");
                return;
            }

            if (ID == 5)
            {
                Hide();
                GameManager.instance.StartCoroutine(GameManager.instance.loadQuestPanel());
                return;
            }

            if (ID == 148)
            {
                // Cutscene 148 grants the beginner daily bonus starting at day 1 with its popup.
                // It hides the panel, then defers LoadHomePanel through Utils.DoNextFrame with a
                // count of 10.
                GameManager.instance.UserObj.DailyBonus.Day = 1;
                GameManager.instance.UserObj.DailyBonus.Type = "beginner";
                GameManager.instance.UserObj.DailyBonus.Popup = true;
                Hide();
                Utils.DoNextFrame(10, () =>
                {
                    GameManager.instance.LoadHomePanel();
                });

                return;
            }

            // Inside a battle the music stays paused, because the battle owns the audio.
            if (BattleManager.instance != null)
            {
                Hide();
                SoundManager.BGM.Pause();
                return;
            }

            if (Navigation.instance == null)
            {
                Hide();
                SoundManager.BGM.RestoreClip();
                return;
            }
            else if (Navigation.instance.Current == Navigation.GamePage.Quest)
            {
                SoundManager.BGM.Pause();
                GameManager.instance.BattleMode = "quest";
                GameManager.instance.LoadBattle();
                return;
            }
            else
            {
                Hide();
                SoundManager.BGM.RestoreClip();
                return;
            }
        });
    }

    /// <summary>
    /// Event-mode counterpart of CompleteQuestCutscene. It posts CompleteURL and decides between
    /// closing, returning from the stored post cutscene, or starting the vortex battle.
    /// </summary>
    void CompleteEventCutscene()
    {
        RequestHelper.sendRequest(CompleteURL, delegate(JSONNode data)
        {
            LoadingPanel.instance.Hide();
            if (BattleManager.instance != null)
            {
                Hide();
                SoundManager.BGM.Pause();
                return;
            }
            else if (Navigation.instance == null)
            {
                Hide();
                SoundManager.BGM.RestoreClip();
                return;
            }
            else if (ID == PlayerPrefs.GetInt("event_post_cutscene_id"))
            {
                // The post-cutscene played on the return from the won stage ends there; its key
                // is cleared.
                PlayerPrefs.SetInt("event_post_cutscene_id", 0);
                Hide();
                SoundManager.BGM.RestoreClip();
                return;
            }
            else if (Navigation.instance.Current == Navigation.GamePage.Vortex)
            {
                SoundManager.BGM.Pause();
                GameManager.instance.LoadBattle();
                return;
            }
            else
            {
                Hide();
                SoundManager.BGM.RestoreClip();
                return;
            }
        });
    }

    /// <summary>
    /// Shows the hot overlay on the CG layer, fading from 0 to 1 over 1 second, then hands over to
    /// PingPongHotAnimate. While this TweenAlpha exists, Render treats the overlay as running and
    /// does not start it again.
    /// </summary>
    void RenderHotAnimate()
    {
        CG.sprite2D = Sprites["hot_animate"];
        CG.alpha = 0;
        CG.gameObject.AddComponent<TweenAlpha>().style = UITweener.Style.Once;
        TweenAlpha alpha = CG.gameObject.GetComponent<TweenAlpha>();
        alpha.duration = 1;
        alpha.from = 0;
        alpha.to = 1;
        alpha.onFinished.Add(new EventDelegate(PingPongHotAnimate));
        alpha.PlayForward();
    }

    /// <summary>
    /// Reuses the same tween to pulse alpha between 1 and 0.8 forever. The tween is only stopped
    /// when Render destroys the component.
    /// </summary>
    void PingPongHotAnimate()
    {
        TweenAlpha alpha = CG.GetComponent<TweenAlpha>();
        alpha.style = UITweener.Style.PingPong;
        alpha.duration = 1;
        alpha.from = 1;
        alpha.to = 0.8f;
        alpha.PlayForward();
    }
    /// <summary>
    /// Ends a full_13 cutscene by hiding the background and playing the CG's fade tween backwards,
    /// from visible to clear, before FadeEye runs. The CG must still carry the TweenAlpha that
    /// Render added for it.
    /// </summary>
    public void RenderToBeContinue()
    {
        Utils.Hide(BG.gameObject);
        TweenAlpha tweenAlpha = CG.GetComponent<TweenAlpha>();
        tweenAlpha.onFinished.Clear();
        tweenAlpha.onFinished .Add(new EventDelegate(instance.FadeEye));
        tweenAlpha.PlayReverse();
    }

    /// <summary>
    /// Removes whatever tween EyeFx had, waits one second, then starts a fresh fade in FadeEyeCb.
    /// </summary>
    public void FadeEye()
    {
        Destroy(EyeFx.GetComponent<TweenAlpha>());
        Utils.DoNextSecs(1, () =>
        {
            FadeEyeCb();
        });
        
    }

    /// <summary>
    /// Fades EyeFx from 1 to 0 over 2 seconds. EndOfCutscene runs when the fade finishes, so this
    /// path never goes through OnClick.
    /// </summary>
    void FadeEyeCb()
    {
        instance.EyeFx.AddComponent<TweenAlpha>().style = UITweener.Style.Once;
        TweenAlpha alpha = instance.EyeFx.GetComponent<TweenAlpha>();
        alpha.from = 1;
        alpha.to = 0;
        alpha.duration = 2;
        alpha.onFinished.Clear();
        alpha.onFinished.Add(new EventDelegate(EndOfCutscene));

        alpha.PlayForward();
    }

    /// <summary>
    /// Draws one step. It handles the background effects, backdrop sizing, music, and then either a
    /// chat line or a scripted command. isRendering stays set until AfterRender runs 0.35 seconds
    /// after this call returns.
    /// </summary>
    void Render(JSONNode data)
    {
        isRendering = true;
        // Step 12 of cutscene 5 closes the navigation bar.
        if (ID == 5 && index == 12)
        {
            Navigation.instance.Close(true);
        }

        // A "warpgate" background gets the plasma cloud effect as a child, and it is created only
        // once. Any other background removes the effect.
        Transform twirl = BG.transform.FindChild("TwirlyPlasmaCloudUI(Clone)");
        string newBG = data["BG"].AsString;
        string cgName = data["CG"].AsString;
        string bgm = data["BGM"].AsString;

        if (newBG == "warpgate")
        {
            if (twirl == null)
                Utils.InstantiateEasy(BG.gameObject, "Main/Summon/TwirlyPlasmaCloudUI");
        }
        else
        {
            if (twirl != null)
                Destroy(twirl.gameObject);
        }

        // The hot overlay tween survives only while the background stays "cave_ice_hot". Any other
        // background drops it before the step is drawn.
        if ((newBG != "cave_ice_hot") && (CG.GetComponent<TweenAlpha>() != null))
            Destroy(CG.GetComponent<TweenAlpha>());

        // With neither BG nor CG, the backdrop is hidden and the container may stretch freely.
        // Otherwise a ContainerAdjust is added, if there is not one already, with a 2:3 forced
        // ratio.
        if (cgName == "null" && newBG == "null")
        {
            Utils.Hide(BG.gameObject);
            ContainerAdjust containerAdjust = Container.GetComponent<ContainerAdjust>();
            if (containerAdjust)
                Destroy(Container.GetComponent<ContainerAdjust>());
            Container.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.Free;
        }
        else
        {
            Utils.Show(BG.gameObject);
            ContainerAdjust containerAdjust = Container.GetComponent<ContainerAdjust>();
            if (!containerAdjust)
            {
                containerAdjust = Container.AddComponent<ContainerAdjust>();
                containerAdjust.forceWidthRatio = 2;
                containerAdjust.forceHeightRatio = 3;
            }
        }

        // Music changes only when the step's BGM differs from the last one. Consecutive "fast"
        // steps keep the track playing without restarting it. "null" pauses the music, and an
        // unlisted name throws.
        if (CurrentBGM != bgm)
        {
            CurrentBGM = bgm;
            if (bgm != "null")
            {
                switch (CurrentBGM)
                {
                    case "normal":
                        SoundManager.BGM.Play(SoundManager.BGM.Menu, true, true);
                        break;
                    case "fast":
                        SoundManager.BGM.Play(SoundManager.BGM.StoryFast, true, true);
                        break;
                    case "slow":
                        SoundManager.BGM.Play(SoundManager.BGM.StorySlow, true, true);
                        break;
                    case "sad":
                        SoundManager.BGM.Play(SoundManager.BGM.Sad, true, true);
                        break;
                    case "funny":
                        SoundManager.BGM.Play(SoundManager.BGM.StoryFunny, true, true);
                        break;
                    case "character":
                        SoundManager.BGM.Play(SoundManager.BGM.StoryCharacter, true, true);
                        break;
                    case "secret":
                        SoundManager.BGM.Play(SoundManager.BGM.StorySecret, true, true);
                        break;
                    case "arena":
                        SoundManager.BGM.Play(SoundManager.BGM.Arena, true, true);
                        break;
                    case "victory":
                        SoundManager.BGM.Play(SoundManager.BGM.Victory, true, true);
                        break;
                    case "boss":
                        SoundManager.BGM.Play(SoundManager.BGM.BattleBoss, true, true);
                        break;
                    default:
                        throw new UnityException("Undefined BGM Type:" + CurrentBGM);
                }
            }
            else
                SoundManager.BGM.Pause();
        }

        // Each step is either "chat", a dialogue line with actors, or "sc", a scripted command.
        // Any other type throws.
        switch (data["Type"]) 
        {
            case "chat":
                SetMessage(data);
                RenderActor(data);

                if (Overlay.activeSelf)
                {
                    Overlay.SetActive(false);
                }
                // A new CG disables clicks, hides the backdrop and console, and fades the CG in
                // over 1 second. OnFinishCG then re-enables clicks. A CG equal to CurrentCG is
                // left as it is, and in both cases the characters are hidden.
                if (cgName != "null") //cg not null
                {
                    if (CG.GetComponent<TweenAlpha>() != null)
                        Destroy(CG.GetComponent<TweenAlpha>());

                    if (cgName != CurrentCG)
                    {
                        CanClick = false;
                        CurrentCG = cgName;
                        CG.sprite2D = Sprites[cgName];
                        CG.MakePixelPerfect();
                        CG.alpha = 0;
                        Utils.Hide(BG.gameObject);
                        TweenAlpha.Begin(CG.gameObject, 1f, 1f).SetOnFinished(() =>
                        {
                            OnFinishCG(cgName);
                        });
                        Utils.Hide(Console);
                    }
                    Utils.Hide(Character.gameObject);
                }
                else //cg null
                {
                    // With no CG, the background is resolved by name. "cave_ice_hot" draws the
                    // plain cave_ice image underneath its overlay. An unknown name is reported to
                    // the server and the old background stays.
                    if (newBG == "cave_ice_hot")
                    {
                        BG.sprite2D = Sprites["cave_ice"];
                        BG.MakePixelPerfect();
                    }
                    else if (Sprites.ContainsKey(newBG))
                    {
                        BG.sprite2D = Sprites[newBG];
                        BG.MakePixelPerfect();
                    }
                    else if (newBG == "null")
                    {
                        BG.sprite2D = null;
                    }
                    else
                    {
                        Utils.SendErrorToServer("Cannot find BG: " + newBG);
                    }

                    Utils.Show(Character.gameObject);

                    // The hot overlay starts only if no CG tween exists yet. Any other background
                    // clears the CG sprite and its tween.
                    if (newBG == "cave_ice_hot")
                    {
                        if (CG.GetComponent<TweenAlpha>() == null)
                            RenderHotAnimate();
                    }
                    else
                    {
                        if (CG.GetComponent<TweenAlpha>() != null)
                            Destroy(CG.GetComponent<TweenAlpha>());

                        CG.sprite2D = null;
                    }
                }

                break;
            case "sc":
                // Commands take over control of clicks. Each branch re-enables them from its own
                // finish callback, except the end credit branch.
                CanClick = false;
                string command = data["command"];
                // The scene moves to the centre in 0.25 seconds, while a forced click at 0.25
                // seconds advances the script behind it. After 1 more second it slides to the
                // mirrored x, and OnFinishMoveScene then snaps it home. For example, a container
                // at (-800, 0) goes to (0, 0), then to (800, 0), then back to (-800, 0).
                if (command == "move scene")
                {
                    Vector3 OriginalPosition = FadeContainer.transform.localPosition;
                    Utils.DoNextSecs(0.25f, () => OnClick(true));

                    TweenPosition.Begin(FadeContainer, 0.25f, Vector3.zero).SetOnFinished(() =>
                    {
                        Utils.DoNextSecs(1f, () =>
                        {
                            try
                            {
                                TweenPosition.Begin(FadeContainer, 0.25f, new Vector3(-OriginalPosition.x, OriginalPosition.y)).SetOnFinished(() =>
                                {
                                    OnFinishMoveScene(OriginalPosition);
                                });
                            }
                            catch { }
                        });
                    });
                }
                else if (command == "shake screen")
                {
                    // Shows the black screens of the header panel and the battle bound panel,
                    // whichever exist, under a 0.75 second shake of this panel.
                    // OnFinishShakeScreen hides them again.
                    float time = 0.75f;

                    if (HeaderFooterPanel.instance != null)
                    {
                        Utils.Show(HeaderFooterPanel.instance.transform.FindChild("BlackScreen").gameObject);
                    }
                    if (BattleManager.instance != null)
                    {
                        Utils.Show(GameManager.instance.UIRoot.transform.FindChild("BoundPanel").FindChild("BlackScreen").gameObject);
                    }

                    Utils.GroundShakeTime(time, this.gameObject.GetComponent<UIPanel>(), OnFinishShakeScreen);
                }
                else if (command == "end credit")
                {
                    // Spawns the credit roll one depth above this panel. CanClick stays false
                    // here.
                    Utils.InstantiateEasy(this.gameObject, "Prefabs/Credit", delegate(GameObject Credit)
                    {
                        Credit.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 1;
                    });
                }
                else if (command == "White screen")
                {
                    // A white circle grows to 20 times its scale and fades in within the first
                    // second. OnFinishWhiteScreen1 shrinks and fades it out, and at 1.5 seconds
                    // OnFinishWhiteScreen2 removes it and advances.
                    Utils.InstantiateEasy(this.gameObject, "Main/Unit/UnitOverlayWhiteCircle", delegate(GameObject Effect)
                    {
                        Effect.name = "Effect";
                        Effect.GetComponent<UISprite>().alpha = 0;
                        TweenScale.Begin(Effect, 1f, Vector3.one * 20f).method = UITweener.Method.EaseOut;
                        TweenAlpha.Begin(Effect, 0.5f, 1f).method = UITweener.Method.EaseOut;
                        SoundManager.SFX.Play(SoundManager.SFX.Warp);

                        Utils.DoNextSecs(1f, () => OnFinishWhiteScreen1(Effect));
                        Utils.DoNextSecs(1.5f, () => OnFinishWhiteScreen2(Effect));
                    });
                }
                else if (command == "Warp gate Animate")
                {
                    // Same flash as the white screen, starting from zero scale. It is removed at
                    // its peak after 1 second, and the script advances immediately.
                    Utils.InstantiateEasy(this.gameObject, "Main/Unit/UnitOverlayWhiteCircle", delegate(GameObject Effect)
                    {
                        Effect.name = "Effect";
                        Effect.GetComponent<UISprite>().alpha = 0;
                        Effect.transform.localScale = Vector3.zero;
                        TweenScale.Begin(Effect, 1f, Vector3.one * 20f).method = UITweener.Method.EaseOut; ;
                        TweenAlpha.Begin(Effect, 0.5f, 1f).method = UITweener.Method.EaseOut; ;
                        SoundManager.SFX.Play(SoundManager.SFX.Warp);

                        Utils.DoNextSecs(1f, () => OnFinishWarpGateAnimate(Effect));
                    });
                }
                else if (command.Contains("sound : "))
                {
                    // Extracts the clip name from "sound : [name]". For example, "sound : [door]"
                    // becomes "door".
                    PlaySound(data["command"].AsString.Replace("sound : [", string.Empty).Replace("]", string.Empty).Trim());
                }
                else if (command.Contains("atk"))
                {
                    // Named pairings lunge left to right or right to left. "Me atk X" strikes the
                    // slot holding X without a lunge, and any other command drops "atk " and
                    // strikes the remainder, so "atk goblin" hits the slot whose unit contains
                    // "goblin".
                    switch (command)
                    {
                        case "Hero Dark atk Devilo":
                        case "Hero Fire atk minotaur":
                        case "Shiva atk Jon":
                        case "left atk right":
                            LeftAtkRight(data["unit"]);
                            break;
                        case "Hero Dark atk Mayor Dark":
                        case "Mina atk bandit":
                        case "Mina atk Mayor Dark":
                        case "Mina atk Assassin":
                        case "mina atk vega underling light":
                        case "hero thunder atk bahamut":
                        case "Mina atk Jon":
                        case "right atk left":
                            RightAtkLeft(data["unit"]);
                            break;
                        case "Me atk Assassin":
                        case "Me atk Hero Water":
                        case "Me atk bandit":
                            Attack(command.Replace("Me atk ", string.Empty), data["unit"]);
                            break;
                        default:
                            Attack(command.Replace("atk ", string.Empty), data["unit"]);
                            break;
                    }
                }
                else if (command.ToLower().Contains("you get "))
                {
                    // Builds the reward text by replacing "you get" with its localized form. Most
                    // reward names are turned into keys by trimming quotes and changing spaces to
                    // underscores, so "you get gold coin" looks up the key "gold_coin".
                    string message = command.ToLower().Replace("you get", Localization.Get("you_get"));
                    UILabel Message = Console.transform.FindChild("Message").GetComponent<UILabel>();
                    if (message.Contains("honor point")
                        || message.Contains("summon ticket")
                        || message.Contains("metal key")
                        || message.Contains("ap mushroom"))
                        Message.text = message.Replace("you get", Localization.Get("you_get"));
                    else if (message.Contains("key of darkness"))
                        Message.text = message.Replace("you get", Localization.Get("you_get"))
                            .Replace("key of darkness", Localization.Get("key_of_dark"));
                    else
                    {
                        string normal = command.ToLower().Replace("you get", string.Empty).Replace("\"", string.Empty).Trim();
                        string key = normal.Replace(" ", "_");
                        Message.text = message.Replace("you get", Localization.Get("you_get")).Replace(normal, Localization.Get(key));
                    }

                    SpeakerLabel.text = string.Empty;
                    SpeakerImage.sprite2D = null;
                    Utils.Show(Overlay);
                    // The reward icon is a new sprite under UpperContainer at depth 16. It is
                    // found only when Sprites holds a key equal to the raw command; otherwise the
                    // error is logged and the icon stays empty.
                    GameObject ItemGet = new GameObject();
                    ItemGet.transform.parent = transform.FindChild("Container").FindChild("UpperContainer");

                    UI2DSprite itemSprite = ItemGet.AddComponent<UI2DSprite>();
                    if (Sprites.ContainsKey(command))
                        itemSprite.sprite2D = Sprites[command];
                    else
                    {
                        Debug.LogError("Cannot find Image: " + command);
                        itemSprite.sprite2D = null;
                    }

                    itemSprite.MakePixelPerfect();
                    itemSprite.depth = 16;
                    itemSprite.transform.localPosition = Vector3.zero;
                    itemSprite.alpha = 0;
                    CanClick = false;
                    // The icon fades in over 1 second, after which OnFinishYouGet waits for the
                    // next click to remove it.
                    TweenAlpha.Begin(ItemGet, 1f, 1f).SetOnFinished(() =>
                    {
                        OnFinishYouGet(command, ItemGet);
                    });
                }
                else if (command.Contains("ลูกศรชี้ที่"))
                {
                    // Tutorial cursor commands hide the dialogue UI and disable clicks. Each case
                    // hooks a callback into the cursor or another panel, and that callback later
                    // shows the cursor or resumes the script through RenderNext. The command is
                    // lowercased before the switch, and an unmatched command throws.
                    Utils.Hide(Character.gameObject, Console, BoundContainer);
                    CanClick = false;

                    command = command.ToLower();
                    switch (command)
                    {
                        case "ลูกศรชี้ที่fairyในtown":
                            Transform TownContainer = TownPanel.instance.TownContainer.transform;
                            Utils.Hide(TownContainer.FindChild("MineContainer").GetChild(0).GetChild(0).GetChild(0).gameObject,
                                TownContainer.FindChild("RiverContainer").GetChild(0).GetChild(0).GetChild(0).gameObject,
                                TownContainer.FindChild("ForestContainer").GetChild(0).GetChild(0).GetChild(0).gameObject,
                                TownContainer.FindChild("FarmContainer").GetChild(0).GetChild(0).GetChild(0).gameObject);

                            Transform Farm = TownContainer.FindChild("FarmContainer");
                            Cursor.SetOnClick(() => OnFinishCursor01(Farm.gameObject));
                            Cursor.Show(Farm.position);
                            break;
                        case "ลูกศรชี้ที่ร้านalchemist":
                            Cursor.SetOnClick(OnFinishCursor02);
                            Cursor.Show(TownPanel.instance.TownContainer.transform.FindChild("AlchemistHouseContainer").position);
                            break;
                        case "ลูกศรชี้ที่ปุ่มcreate1":
                            TownPanel.instance.alchemist.AfterShowCb = OnFinishCursor03;
                            break;
                        case "ลูกศรชี้ที่potion1":
                            TownPanel.instance.alchemist.AfterEnterList = OnFinishCursor04;
                            break;
                        case "ลูกศรชี้ที่ปุ่มcreate2":
                            TownPanel.instance.alchemist.AfterEnterCreate = OnFinishCursor05;
                            break;
                        case "ลูกศรชี้ที่บ้าน":
                            Cursor.SetOnClick(OnFinishCursor06);
                            Cursor.Show(TownPanel.instance.TownContainer.transform.FindChild("HomeContainer").position);
                            break;
                        case "ลูกศรชี้ที่ปุ่มinventory":
                            TownPanel.instance.home.AfterShow = OnFinishCursor07;
                            break;
                        case "ลูกศรชี้ที่tab manage bag":
                            TownPanel.instance.home.AfterEnterInventory = OnFinishCursor08;
                            break;
                        case "ลูกศรชี้ที่ช่องแรกของกระเป๋า":
                            TownPanel.instance.home.AfterButtonManageBag = OnFinishCursor09;
                            break;
                        case "ลูกศรชี้ที่potion2":
                            Utils.DoNextFrame(OnFinishCursor10);
                            break;
                        case "ลูกศรชี้ที่ปุ่มdone":
                            Utils.DoNextFrame(OnFinishCursor11);
                            break;
                        case "ลูกศรชี้ที่เมนูunit":
                        case "ลูกศรชี้ที่เมนูUnit":
                            HeaderFooterPanel.instance.MenuBar.Show(true);
                            Utils.DoNextSecs(0.5f, OnFinishCursor12);
                            instance.Cursor.SetOnClick(OnFinishCursor13);
                            break;
                        case "ลูกศรชี้ที่ปุ่มupgrade1":
                            instance.Cursor.SetOnClick(OnFinishCursor14);
                            break;
                        case "ลูกศรชี้ที่character":
                            Utils.DoNextFrame(OnFinishCursor15);
                            break;
                        case "ลูกศรชี้ที่unitกาก1":
                            Utils.DoNextFrame(OnFinishCursor16);
                            break;
                        case "ลูกศรชี้ที่unitกาก2":
                            Utils.DoNextFrame(OnFinishCursor17);
                            break;
                        case "ลูกศรชี้ที่ปุ่มupgrade2":
                            Utils.DoNextFrame(OnFinishCursor18);
                            break;
                        case "ลูกศรชี้ที่ปุ่มbegin":
                            UnitPanel.instance.UnitFuse.AfterAnimateMaterial = OnFinishCursor19;
                            break;
                        case "ลูกศรชี้ที่เมนูsummon":
                        case "ลูกศรชี้ที่เมนูSummon":
                            // If the home panel is not loaded yet, the cursor step waits for it
                            // through AfterLoadHome. Otherwise it points at the summon menu at
                            // once.
                            if (HomePanel.instance == null)
                            {
                                GameManager.instance.AfterLoadHome.Add(OnFinishCursor20);
                                HeaderFooterPanel.instance.Show();
                                GameManager.instance.LoadHomePanel();
                            }
                            else
                            {
                                instance.Cursor.SetOnClick(OnFinishCursor21);
                                instance.Cursor.Show(MenuBarController.instance.transform.FindChild("Grid").FindChild("Summon").FindChild("Pointer").position, Quaternion.Euler(0, 0, 60));
                            }
                            break;
                        case "ลูกศรชี้ที่ปุ่ม honor summon x1":
                        case "ลูกศรชี้ที่ปุ่ม Honor Summon x1":
                            instance.Cursor.SetOnClick(OnFinishCursor22);
                            instance.TempCB = OnFinishCursor23;
                            instance.Cursor.Show(SummonPanel.instance.ButtonHonorX1.transform.FindChild("Pointer").position);
                            break;
                        case "ลูกศรชี้ที่ปุ่ม ลูกศรไปหน้า rare summon":
                        case "ลูกศรชี้ที่ปุ่ม ลูกศรไปหน้า Rare Summon":
                            instance.Cursor.SetOnClick(OnFinishCursor24);
                            instance.Cursor.Show(SummonPanel.instance.ButtonRight.transform.position, Quaternion.Euler(0, 0, -60));
                            break;
                        case "ลูกศรชี้ที่ปุ่ม rare summon x1":
                        case "ลูกศรชี้ที่ปุ่ม Rare Summon x1":
                            Utils.DoNextSecs(0.25f, OnFinishCursor25);
                            break;
                        case "ลูกศรชี้ที่ปุ่ม manage team":
                        case "ลูกศรชี้ที่ปุ่ม Manage Team":
                            instance.Cursor.SetOnClick(OnFinishCursor26);
                            break;
                        case "ลูกศรชี้ที่ช่อง unit เปล่า1":
                        case "ลูกศรชี้ที่ช่อง Unit เปล่า1":
                            Utils.DoNextSecs(1f, OnFinishCursor27);
                            break;
                        case "ลูกศรชี้ที่unit 1":
                        case "ลูกศรชี้ที่Unit 1":
                            Utils.DoNextSecs(1f, OnFinishCursor28);
                            break;
                        case "ลูกศรชี้ที่ช่อง unit เปล่า2":
                        case "ลูกศรชี้ที่ช่อง Unit เปล่า2":
                            Utils.DoNextSecs(1f, OnFinishCursor29);
                            break;
                        case "ลูกศรชี้ที่unit 2":
                        case "ลูกศรชี้ที่Unit 2":
                            Utils.DoNextSecs(1f, OnFinishCursor30);
                            break;
                        default:
                            throw new UnityException("Undefined Command:" + command);
                    }
                }
                else
                {
                    // An unrecognized command is logged and clicks are re-enabled, so the player
                    // can still move past the step.
                    Debug.LogError("Cannot find command: " + command);
                    CanClick = true;
                }
                break;
            default:
                throw new UnityException("Undefined Type:" + data["Type"]);
        }

        // Clears isRendering after 0.35 seconds, which is the window in which unforced clicks are
        // ignored.
        Utils.DoNextSecs(0.35f, AfterRender);
    }

    void AfterRender()
    {
        isRendering = false;
    }

    #region OnFinishCutSceneCG
    /// <summary>
    /// The full_13 CG reveals the eye effect instead of the background, ready for
    /// RenderToBeContinue. Either way, clicks are re-enabled.
    /// </summary>
    void OnFinishCG(string cgName)
    {
        if (cgName == "full_13")
            Utils.Show(EyeFx);
        else
            Utils.Show(BG.gameObject);
        instance.CanClick = true;
    }

    /// <summary>
    /// Removes the slide tween and restores the saved position. Clicks stay off when the current
    /// step's CG is full_13.
    /// </summary>
    void OnFinishMoveScene(Vector3 OriginalPosition)
    {
        Destroy(FadeContainer.GetComponent<TweenPosition>());
        FadeContainer.transform.localPosition = OriginalPosition;

        if (instance.JSON[instance.index]["CG"].AsString != "full_13")
            CanClick = true;
    }

    /// <summary>
    /// Re-enables clicks and hides whichever black screens the shake command showed.
    /// </summary>
    void OnFinishShakeScreen()
    {
        instance.CanClick = true;
        if (HeaderFooterPanel.instance != null)
        {
            Utils.Hide(HeaderFooterPanel.instance.transform.FindChild("BlackScreen").gameObject);
        }
        if (BattleManager.instance != null)
        {
            Utils.Hide(GameManager.instance.UIRoot.transform.FindChild("BoundPanel").FindChild("BlackScreen").gameObject);
        }
    }

    /// <summary>
    /// Second stage of the white flash: shrinks to normal scale and fades out over 0.5 seconds.
    /// </summary>
    void OnFinishWhiteScreen1(GameObject Effect)
    {
        TweenScale.Begin(Effect, 0.5f, Vector3.one).method = UITweener.Method.EaseOut; ;
        TweenAlpha.Begin(Effect, 0.5f, 0f).method = UITweener.Method.EaseOut;
    }

    /// <summary>
    /// Final stage of the white flash: removes it and advances with an unforced click. By 1.5
    /// seconds isRendering has already cleared, so the click is honoured.
    /// </summary>
    void OnFinishWhiteScreen2(GameObject Effect)
    {
        Destroy(Effect);
        CanClick = true;
        OnClick();
    }

    /// <summary>
    /// Warp effect end: removes the flash and advances at once.
    /// </summary>
    void OnFinishWarpGateAnimate(GameObject Effect)
    {
        Destroy(Effect);
        CanClick = true;
        OnClick();
    }

    /// <summary>
    /// Runs as OnClickCb when a click is accepted during a sound clip, and records that the player
    /// wants to continue.
    /// </summary>
    void OnFinishSound1()
    {
        CanClickOnce = true;
    }

    /// <summary>
    /// Runs when the clip ends. It advances automatically only if a click was accepted during the
    /// clip. Either way it then enables ordinary clicking.
    /// </summary>
    void OnFinishSound2()
    {
        OnClick(CanClickOnce);
        CanClick = true;
    }

    /// <summary>
    /// The item icon stays until the next accepted click, whose OnClickCb removes it. Clicks become
    /// possible 0.25 seconds after the fade-in ends.
    /// </summary>
    void OnFinishYouGet(string command, GameObject ItemGet)
    {
        OnClickCb = () => AfterOnFinishYouGet01(command, ItemGet);
        Utils.DoNextSecs(0.25f, () => AfterOnFinishYouGet02());
    }

    /// <summary>
    /// Removes the icon. The overlay is hidden only when the command contains "Key" with a capital
    /// K.
    /// </summary>
    void AfterOnFinishYouGet01(string command, GameObject ItemGet)
    {
        Destroy(ItemGet);
        if (command.Contains("Key"))
            Utils.Hide(Overlay);
    }

    void AfterOnFinishYouGet02()
    {
        instance.CanClick = true;
    }
    #endregion OnFinishCutSceneCG

    #region OnFinishTutorialCursor
    /// <summary>
    /// Collects the farm resource the cursor pointed at, then after 1 second restores the dialogue
    /// UI and draws the next step.
    /// </summary>
    void OnFinishCursor01(GameObject Farm)
    {
        TownPanel.instance.ResoruceCollect(Farm);
        Utils.DoNextSecs(1f, () => AfterOnFinishCursor01());
    }
    void AfterOnFinishCursor01()
    {
        Utils.Show(Character.gameObject, Console, BoundContainer);
        Render(JSON[++index]);
        CanClick = true;
    }

    /// <summary>
    /// The cursor tutorial steps follow one pattern. The callback named in Render fires when the
    /// target UI appears and places the cursor there. The cursor click then performs the real
    /// button action and calls RenderNext, so each tutorial script must contain one step per link
    /// in the chain.
    /// </summary>
    void OnFinishCursor02()
    {
        TownPanel.instance.alchemist.Show();
        RenderNext();
    }

    void OnFinishCursor03()
    {
        Navigation.instance.Show();
        Cursor.SetOnClick(() => AfterOnFinishCursor03());
        Cursor.Show(TownPanel.instance.alchemist.MainContainer.transform.FindChild("ButtonGrid").FindChild("CreateButton").position);
    }
    void AfterOnFinishCursor03()
    {
        TownPanel.instance.alchemist.EnterCreateItemList();
        RenderNext();
    }

    void OnFinishCursor04()
    {
        Cursor.SetOnClick(AfterOnFinishCursor04);
        Cursor.Show(TownPanel.instance.alchemist.ListGrid.transform.GetChild(0).position);
    }
    void AfterOnFinishCursor04()
    {
        TownPanel.instance.alchemist.EnterCreateByID(1);
        RenderNext();
    }

    /// <summary>
    /// Points at screen x 0 at the height of the alchemist cost label, where the create action is
    /// triggered.
    /// </summary>
    void OnFinishCursor05()
    {
        Cursor.SetOnClick(AfterOnFinishCursor05_01);
        Cursor.Show(new Vector3(0, TownPanel.instance.alchemist.CostLabel.transform.position.y));
    }
    /// <summary>
    /// Crafts the item, then after 1.5 seconds brings back the dialogue UI and the next step.
    /// </summary>
    void AfterOnFinishCursor05_01()
    {
        TownPanel.instance.alchemist.Create();
        Utils.DoNextSecs(1.5f, AfterOnFinishCursor05_02); ;
    }
    void AfterOnFinishCursor05_02()
    {
        Utils.Show(Character.gameObject, Console, BoundContainer);
        RenderNext();
        CanClick = true;
    }

    void OnFinishCursor06()
    {
        TownPanel.instance.home.Show();
        RenderNext();
    }

    void OnFinishCursor07()
    {
        Navigation.instance.Show();
        Cursor.SetOnClick(() => AfterOnFinishCursor07());
        Transform InventoryButton = TownPanel.instance.home.MainContainer.transform.FindChild("InventoryButton");
        Cursor.Show(new Vector3(InventoryButton.position.x, InventoryButton.position.y + 0.1f));
    }
    void AfterOnFinishCursor07()
    {
        TownPanel.instance.home.EnterInventory();
        RenderNext();
    }

    void OnFinishCursor08()
    {
        Cursor.SetOnClick(() => AfterOnFinishCursor08());
        Cursor.Show(TownPanel.instance.home.InventoryBottomBar.transform.FindChild("ButtonManageBag").position);
    }
    void AfterOnFinishCursor08()
    {
        TownPanel.instance.home.ButtonManageBag();
        RenderNext();
    }

    void OnFinishCursor09()
    {
        Cursor.SetOnClick(() => AfterOnFinishCursor09());
        // Points at the second entry of the first bag row.
        Cursor.Show(TownPanel.instance.home.BagContainer.GetComponent<BagContainer>().Bags[0][1].position);
    }
    void AfterOnFinishCursor09()
    {
        // RenderNext is handed to the home panel, which calls it once the bag change completes.
        TownPanel.instance.home.ManageBagReal(RenderNext);
    }

    void OnFinishCursor10()
    {
        Cursor.SetOnClick(() => AfterOnFinishCursor10());
        Cursor.Show(BagSelectItemContainer.instance.Grid.transform.GetChild(1).position);
    }
    void AfterOnFinishCursor10()
    {
        BagSelectItemContainer.instance.Select(BagSelectItemContainer.instance.Grid.transform.GetChild(1).gameObject);
        RenderNext();
    }

    void OnFinishCursor11()
    {
        Cursor.SetOnClick(() =>
        {
            BagSelectItemContainer.instance.Hide();
            Utils.DoNextSecs(1.5f, () => AfterOnFinishCursor11()); ;
        });
        // The back button hides the item picker. The dialogue returns 1.5 seconds later.
        Cursor.Show(Navigation.instance.Container.transform.FindChild("BackButton").FindChild("Label").position);
    }
    void AfterOnFinishCursor11()
    {
        Utils.Show(Character.gameObject, Console, BoundContainer);
        RenderNext();
        CanClick = true;
    }

    /// <summary>
    /// Runs 0.5 seconds after the menu bar is shown and points at its second entry.
    /// </summary>
    void OnFinishCursor12()
    {
        Cursor.Show(HeaderFooterPanel.instance.MenuBar.Grid.GetChild(1).FindChild("Pointer").position, Quaternion.Euler(0, 0, 60));   
    }

    /// <summary>
    /// Opens the unit panel sorted by acquisition order. Once it has loaded, it waits 0.5 seconds
    /// before the next cursor.
    /// </summary>
    void OnFinishCursor13()
    {
        GameManager.instance.SortBy = GlobalEnum.UnitSort.ACQUIRED;
        GameManager.instance.AfterLoadUnitPanel = () =>
        {
            Utils.DoNextSecs(0.5f, () => AfterOnFinishCursor13());
        };
        GameManager.instance.LoadUnitPanel();
    }
    void AfterOnFinishCursor13()
    {
        // In cutscene 148 the cursor points at team management. Other cutscenes point at the first
        // unit command button.
        if (instance.ID == 148)
            Cursor.Show(UnitPanel.instance.UnitController.transform.FindChild("TeamManage").FindChild("Pointer").position, Quaternion.Euler(0, 0, 60));
        else
            Cursor.Show(UnitPanel.instance.UnitController.Command[0].transform.position);
        RenderNext();
    }

    /// <summary>
    /// Restores the dialogue and presses the first unit command button for the player.
    /// </summary>
    void OnFinishCursor14()
    {
        Utils.Show(Character.gameObject, Console, BoundContainer);
        CanClick = true;
        UnitPanel.instance.UnitController.Command[0].GetComponent<UnitMenuBarButton>().OnClick();
        RenderNext();
    }

    void OnFinishCursor15()
    {
        Cursor.SetOnClick(() => AfterOnFinishCursor15());
        Cursor.Show(UnitPanel.instance.UnitController.UnitGrid.transform.GetChild(0).position);
    }
    void AfterOnFinishCursor15()
    {
        Utils.Show(Character.gameObject, Console, BoundContainer);
        CanClick = true;
        UnitPanel.instance.UnitController.UnitGrid.transform.GetChild(0).GetComponent<CharacterIcon>().OnClick();
        RenderNext();
    }

    void OnFinishCursor16()
    {
        Cursor.SetOnClick(() => AfterOnFinishCursor16());
        Cursor.Show(UnitPanel.instance.UnitController.UnitGrid.transform.GetChild(1).position);
    }
    void AfterOnFinishCursor16()
    {
        UnitPanel.instance.UnitController.UnitGrid.transform.GetChild(1).GetComponent<UnitIcon>().OnClick();
        RenderNext();
    }

    void OnFinishCursor17()
    {
        Cursor.SetOnClick(() => AfterOnFinishCursor17());
        Cursor.Show(UnitPanel.instance.UnitController.UnitGrid.transform.GetChild(2).position);
    }
    void AfterOnFinishCursor17()
    {
        UnitPanel.instance.UnitController.UnitGrid.transform.GetChild(2).GetComponent<UnitIcon>().OnClick();
        RenderNext();
    }

    void OnFinishCursor18()
    {
        Cursor.SetOnClick(() => AfterOnFinishCursor18());
        Cursor.Show(UnitPanel.instance.UnitUpgrade.UpgradeButton.transform.position);
    }
    void AfterOnFinishCursor18()
    {
        UnitPanel.instance.UnitUpgrade.UpgradeButton.GetComponent<ButtonUpgradePrepare>().OnClick();
        RenderNext();
    }

    void OnFinishCursor19()
    {
        Cursor.SetOnClick(() => AfterOnFinishCursor19());
        Cursor.Show(UnitPanel.instance.UnitFuse.ButtonContainer.transform.FindChild("Begin").position,
            Quaternion.Euler(0, 0, 120));
    }
    /// <summary>
    /// Marks tutorial cutscene 6 complete on the server before committing the fuse. When the fuse
    /// result shows, the dialogue returns 1.5 seconds later.
    /// </summary>
    void AfterOnFinishCursor19()
    {
        UnitPanel.instance.UnitFuse.AfterResult = () => Utils.DoNextSecs(1.5f, () => AfterAfterOnFinishCursor19());
        RequestHelper.sendRequest(ConfigUrl.CompleteCutscene(6), delegate(JSONNode a)
        {
            UnitPanel.instance.UnitFuse.CommitButton();
        });
    }
    void AfterAfterOnFinishCursor19()
    {
        Utils.Show(Character.gameObject, Console, BoundContainer);
        CanClick = true;
        RenderNext();
    }

    void OnFinishCursor20()
    {
        Cursor.SetOnClick(() => AfterOnFinishCursor20());
        Cursor.Show(MenuBarController.instance.transform.FindChild("Grid").FindChild("Summon").FindChild("Pointer").position, Quaternion.Euler(0, 0, 60));
    }
    void AfterOnFinishCursor20()
    {
        GameManager.instance.LoadSummonPanel();
        CanClick = true;
        Utils.Show(Console);
        RenderNext();
    }

    void OnFinishCursor21()
    {
        GameManager.instance.LoadSummonPanel();
        CanClick = true;
        Utils.Show(Console);
        RenderNext();
    }

    /// <summary>
    /// Starts an honor summon. It disables this panel's collider and hides the container so the
    /// summon animation can take input. OnFinishCursor23, assigned as TempCB, undoes both.
    /// </summary>
    void OnFinishCursor22()
    {
        SummonPanel.instance.SummonHonor1();
        instance.GetComponent<BoxCollider>().enabled = false;
        Utils.Hide(instance.Container);
    }
    void OnFinishCursor23()
    {
        Utils.Show(instance.Container);
        Utils.Show(instance.Console);
        instance.GetComponent<BoxCollider>().enabled = true;
        instance.CanClick = true;
        RenderNext();
    }

    /// <summary>
    /// Moves the summon panel to the rare page and resumes the dialogue.
    /// </summary>
    void OnFinishCursor24()
    {
        SummonPanel.instance.Next();
        Utils.Show(instance.Console);
        instance.CanClick = true;
        RenderNext();
    }

    /// <summary>
    /// Rare summon follows the same hide-and-restore pattern as the honor summon, with the restore
    /// callback again stored in TempCB.
    /// </summary>
    void OnFinishCursor25()
    {
        Cursor.SetOnClick(() => AfterOnFinishCursor25_01());
        instance.TempCB = () => AfterOnFinishCursor25_02();
        Cursor.Show(SummonPanel.instance.ButtonRareX1.transform.FindChild("Pointer").position, Quaternion.Euler(0, 0, 60));
    }
    void AfterOnFinishCursor25_01()
    {
        SummonPanel.instance.SummonRare1();
        instance.GetComponent<BoxCollider>().enabled = false;
        Utils.Hide(instance.Container);
    }
    void AfterOnFinishCursor25_02()
    {
        Utils.Show(instance.Container);
        Utils.Show(instance.Console);
        instance.GetComponent<BoxCollider>().enabled = true;
        instance.CanClick = true;
        RenderNext();
    }

    /// <summary>
    /// Selects team 1 and opens team management before continuing.
    /// </summary>
    void OnFinishCursor26()
    {
        GameManager.instance.UserObj.ActiveTeamID = 1;
        SoundManager.SFX.Play(SoundManager.SFX.Menu);
        UnitPanel.instance.Show(UnitPanel.UnitStage.TEAM_MANAGE);
        CanClick = true;
        RenderNext();
    }

    void OnFinishCursor27()
    {
        Cursor.SetOnClick(AfterOnFinishCursor27);
        Cursor.Show(UnitPanel.instance.TeamController.TeamGrid.transform.GetChild(0).GetChild(1).position);
    }
    void AfterOnFinishCursor27()
    {
        UnitPanel.instance.TeamController.TeamGrid.transform.GetChild(0).GetChild(1).GetComponent<UnitThumbnailSlotSelect>().OnClick();
        RenderNext();
    }

    void OnFinishCursor28()
    {
        Cursor.SetOnClick(AfterOnFinishCursor28);
        Cursor.Show(UnitPanel.instance.TeamSelectController.UnitGrid.transform.GetChild(1).position);
    }
    void AfterOnFinishCursor28()
    {
        UnitPanel.instance.TeamSelectController.UnitGrid.transform.GetChild(1).GetComponent<UnitIcon>().OnClick();
        RenderNext();
    }

    void OnFinishCursor29()
    {
        Cursor.SetOnClick(AfterOnFinishCursor29);
        Cursor.Show(UnitPanel.instance.TeamController.TeamGrid.transform.GetChild(0).GetChild(2).position);
    }
    void AfterOnFinishCursor29()
    {
        UnitPanel.instance.TeamController.TeamGrid.transform.GetChild(0).GetChild(2).GetComponent<UnitThumbnailSlotSelect>().OnClick();
        RenderNext();
    }

    void OnFinishCursor30()
    {
        Cursor.SetOnClick(AfterOnFinishCursor30);
        Cursor.Show(UnitPanel.instance.TeamSelectController.UnitGrid.transform.GetChild(2).position);
    }
    void AfterOnFinishCursor30()
    {
        UnitPanel.instance.TeamSelectController.UnitGrid.transform.GetChild(2).GetComponent<UnitIcon>().OnClick();
        Utils.Show(Console);
        RenderNext();
        CanClick = true;
    }
    #endregion OnFinishTutorialCursor

    /// <summary>
    /// Advances to the next step without clearing labels, console checks or end-of-script handling.
    /// Callers must know that another step follows the current one.
    /// </summary>
    public void RenderNext()
    {
        Render(JSON[++index]);
    }

    /// <summary>
    /// Looks for the clip under Sound_Cutscene, then under Sounds. A clip found in either place
    /// plays, and OnFinishSound2 is scheduled for its length. If no clip is found, the step is
    /// skipped with a forced click and clicks are re-enabled.
    /// </summary>
    void PlaySound(string Name)
    {
        Utils.LoadAsync("Sound_Cutscene/" + Name, (Clip1) =>
        {
            if (Clip1 == null)
            {
                Utils.LoadAsync("Sounds/" + Name, (Clip2) =>
                {
                    if (Clip2 == null)
                    {
                        Debug.LogError("Cannot find sound: " + Name);
                        OnClick(true);
                        CanClick = true;
                    }
                    else
                    {
                        SoundManager.SFX.Play(Clip2);
                        OnClickCb = OnFinishSound1;
                        Utils.DoNextSecs(Clip2.length, OnFinishSound2);
                    }
                });
            }
            else
            {
                SoundManager.SFX.Play(Clip1);
                OnClickCb = OnFinishSound1;
                Utils.DoNextSecs(Clip1.length, OnFinishSound2);
            }
        });
    }

    void LeftAtkRight(JSONNode actorData)
    {
        Attack("left", "right", actorData);
    }

    void RightAtkLeft(JSONNode actorData)
    {
        Attack("right", "left", actorData);
    }

    /// <summary>
    /// Rebuilt on every use. Clear runs before the Adds, so the Adds never hit duplicate keys.
    /// </summary>
    void InitPositionMapper()
    {
        PositionMapper.Clear();
        PositionMapper.Add("left", 0);
        PositionMapper.Add("center", 1);
        PositionMapper.Add("right", 2);
    }

    /// <summary>
    /// The attacker lunges to the defender's x in 0.1 seconds with ease-out and reverses back.
    /// After 0.1 seconds, the unit string in the defender's slot is used as the hit target, so
    /// every slot holding that unit is struck.
    /// </summary>
    void Attack(string Attacker, string Defender, JSONNode actorData)
    {
        InitPositionMapper();
        Transform AttackerTransform = Characters[PositionMapper[Attacker]];
        Transform DefenderTransform = Characters[PositionMapper[Defender]];

        TweenPosition tweenForward = TweenPosition.Begin(AttackerTransform.gameObject, 0.1f,
            new Vector3(DefenderTransform.localPosition.x, AttackerTransform.localPosition.y));
        tweenForward.method = UITweener.Method.EaseOut;
        tweenForward.SetOnFinished(new EventDelegate.Callback(tweenForward.PlayReverse));

        Utils.DoNextSecs(0.1f, () => Attack(actorData[Defender], actorData));
    }

    /// <summary>
    /// Every slot whose unit string contains target, compared case-insensitively, gets a hit
    /// particle and a 0.5 second shake. Each shake ends with AfterAttack, so one unforced click is
    /// attempted per matching slot.
    /// </summary>
    void Attack(string target, JSONNode actorData)
    {
        InitPositionMapper();
        foreach (var Key in actorData.AsObject.Keys)
        {
            if (actorData[Key].AsString.ToLower().Contains(target.ToLower()))
            {
                StartCoroutine(ParticleSet(Characters[PositionMapper[Key]]));

                Utils.Shake(0.5f, Characters[PositionMapper[Key]], () => AfterAttack());
            }
        }
    }

    /// <summary>
    /// Re-enables clicks and advances after the hit animation.
    /// </summary>
    void AfterAttack()
    {
        instance.CanClick = true;
        OnClick();
    }

    /// <summary>
    /// Fills the speaker label and portrait. Names come from the CharacterName table, "me" becomes
    /// the player name, and any other name is used as written. Multiple speakers are joined with
    /// commas, so "me" and "ifrit" give the player name followed by ",Ifrit" in its display form.
    /// </summary>
    void SetMessage(JSONNode data)
    {
        int SpeakerCount = 0;
        StringBuilderConcat SpeakerName = new StringBuilder();
        foreach (JSONNode i in data["speaker"].AsArray)
        {
            string name = i["name"].AsString;
            if (GameManager.instance.GameData.CharacterName.ContainsKey(name.ToLower()))
            {
                SpeakerName += GameManager.instance.GameData.CharacterName[name.ToLower()];
            }
            else if(name.ToLower()=="me")
            {
                SpeakerName += GameManager.instance.UserObj.Name;
            }
            else
            {
                SpeakerName += i["name"].AsString;
            }
            if (data["speaker"].AsArray.Count > 1)
            {
                if (++SpeakerCount < data["speaker"].AsArray.Count)
                {
                    SpeakerName += ",";
                }
            }
        }

        #region SpeakerImage
        // The portrait is chosen by the first speaker. Its depth is set one below the border and
        // it is anchored to its parent. "null" or an empty name clears both the portrait and the
        // label text.
        switch (data["speaker"][0]["name"].AsString.ToLower())
        {
            case "me":
                SpeakerImage.sprite2D = Sprites["Me"];
                SpeakerImage.depth = SpeakerBorder.depth - 1;
                SpeakerImage.SetAnchor(SpeakerImage.parent.gameObject);
                break;
            case "null":
            case "":
                SpeakerImage.sprite2D = null;
                SpeakerName = new StringBuilder();
                break;
            case "bahamut":
            case "villager":
                // These speakers use the icon of the unit in their slot. The unit codename is cut
                // at the first '-' and "_icon" is appended, so a unit "x-2" looks up "x_icon".
                SpeakerImage.sprite2D = Sprites[data["unit"][data["speaker"][0]["position"]].AsString.Split('-').GetValue(0).ToString() + "_icon"];
                SpeakerImage.depth = SpeakerBorder.depth - 1;
                SpeakerImage.SetAnchor(SpeakerImage.parent.gameObject);
                break;
            case "nun":
                SpeakerImage.sprite2D = Sprites["fake_nun_icon"];
                SpeakerImage.depth = SpeakerBorder.depth - 1;
                SpeakerImage.SetAnchor(SpeakerImage.parent.gameObject);
                break;
            case GlobalString.SPEAKER_NAME_UNKNOWN:
                SpeakerImage.sprite2D = Sprites["princess_2_icon"];
                SpeakerImage.depth = SpeakerBorder.depth - 1;
                SpeakerImage.SetAnchor(SpeakerImage.parent.gameObject);
                break;
            default:
                if (data["speaker"][0]["position"].AsString == "null")
                {
                    SpeakerImage.sprite2D = null;
                    break;
                }

                bool FoundSprite = false;
                // A speaker icon is searched as the name with underscores plus "_icon", then
                // lowercased, then as the speaker slot unit's data name. If none is found, the
                // error is reported to the server and the portrait is cleared.
                string SpeakerSpriteName = data["speaker"][0]["name"].AsString.Replace(" ", "_") + "_icon";
                string SpeakerSpriteNameLower = SpeakerSpriteName.ToLower();
                if (Sprites.ContainsKey(SpeakerSpriteName))
                {
                    FoundSprite = true;
                    SpeakerImage.sprite2D = Sprites[SpeakerSpriteName];
                    SpeakerImage.depth = SpeakerBorder.depth - 1;
                    SpeakerImage.SetAnchor(SpeakerImage.parent.gameObject);
                }
                else if (Sprites.ContainsKey(SpeakerSpriteNameLower))
                {
                    FoundSprite = true;
                    SpeakerImage.sprite2D = Sprites[SpeakerSpriteNameLower];
                    SpeakerImage.depth = SpeakerBorder.depth - 1;
                    SpeakerImage.SetAnchor(SpeakerImage.parent.gameObject);
                }
                else
                {
                    string SpeakerCodename = data["unit"][data["speaker"][0]["position"].AsString].AsString;
                    UnitData? SpeakerUnit = GameManager.instance.UnitData.getCodename(SpeakerCodename);
                    if (SpeakerUnit.HasValue)
                    {
                        string UnitSpriteName = SpeakerUnit.Value.Name.ToLower().Replace(" ", "_") + "_icon";
                        if (Sprites.ContainsKey(UnitSpriteName))
                        {
                            FoundSprite = true;
                            SpeakerImage.sprite2D = Sprites[UnitSpriteName];
                            SpeakerImage.depth = SpeakerBorder.depth - 1;
                            SpeakerImage.SetAnchor(SpeakerImage.parent.gameObject);
                        }
                    }
                }

                if (!FoundSprite)
                {
                    Utils.SendErrorToServer("Missing icon: " + SpeakerSpriteName);
                    SpeakerImage.sprite2D = null;
                }
                break;
        }
        #endregion SpeakerImage

        // When the joined names read "imp,ifrit" in any case, the label is collapsed to "Imp".
        if (SpeakerName.ToLower() == "imp,ifrit")
        {
            SpeakerName = new StringBuilder("Imp");
        }
        SpeakerLabel.text = Utils.UpperCaseFirst(SpeakerName.ToString(), ' ', false);
        // Both "[name]" and "[Name]" in the line are replaced with the player's name.
        Message.text = data["text"].AsString.Replace("[name]", GameManager.instance.UserObj.Name).Replace("[Name]", GameManager.instance.UserObj.Name);;
    }

    /// <summary>
    /// Shows, hides and dresses each character slot from the step's unit map. A slot key "null" is
    /// skipped, and any other key must be "left", "center" or "right".
    /// </summary>
    void RenderActor(JSONNode data)
    {
        InitPositionMapper();
        foreach (var i in data["unit"].AsObject.Keys)
        {
            if (i == "null")
                continue;

            Transform character = Characters[PositionMapper[i]];
            Actor actor = character.GetComponent<Actor>();

            string charName = data["unit"][i].AsString;
            if (charName == "null")
            {
                // An emptied slot resets its remembered emotion, so a returning actor starts from
                // "default".
                Utils.Hide(Characters[PositionMapper[i]].gameObject);
                actor.CurrentEmotion = "default";
            }
            else
            {
                Utils.Show(Characters[PositionMapper[i]].gameObject);
                bool isSpeaker = false;
                string speakerName = string.Empty;
                string emotion;
                // An actor who stays in the same slot keeps its current emotion. A new actor
                // starts at "default" unless it is speaking.
                if (charName == actor.Name)
                    emotion = actor.CurrentEmotion;
                else
                    emotion = "default";

                // If this slot is a speaker, its name and emotion come from the speaker entry and
                // the emotion is remembered. Otherwise the slot's own unit name is used for the
                // sprite lookup.
                foreach (JSONNode j in data["speaker"].AsArray)
                {
                    if (i == j["position"].AsString)
                    {
                        isSpeaker = true;
                        speakerName = j["name"];
                        emotion = j["emotion"];
                        actor.CurrentEmotion = emotion;
                    }
                    else if (!isSpeaker)
                    {
                        speakerName = charName;
                    }
                }

                // Highlights speakers. The second argument is true only for codenames without '-'.
                actor.Focus(isSpeaker, !charName.Contains("-"));

                List<string> sprite = GameManager.instance.GameData.ActorSpriteList(speakerName, emotion);

                character.localScale = ActorScale[i];
                character.localPosition = ActorPosition[i];

                // Actors with no part list are drawn from a single sprite named by the unit.
                // Codenames with '-' use the raised, enlarged "_unit" layout, and those containing
                // "goblin" go another 100 units higher.
                if (sprite.Count <= 0)
                {
                    if (Sprites.ContainsKey(charName))
                    {
                        actor.SetImage(Sprites[charName]); 
                    }
                    else
                    {
                        Debug.LogError("Cannot find " + charName);
                    }

                    if (charName.Contains("-"))
                    {
                        string name = i + "_unit";
                        character.localScale = ActorScale[name];
                        character.localPosition = ActorPosition[name];
                        if (charName.Contains("goblin"))
                        {
                            character.localPosition = new Vector3(ActorPosition[name].x, ActorPosition[name].y + 100);
                        }
                    }
                }
                else
                {
                    // At most three parts are assembled, from keys "speakerName-part". A part with
                    // no loaded sprite is passed as null.
                    Sprite[] s = new Sprite[3];
                    for (int j = 0; j < sprite.Count && j < s.Length; j++)
                    {
                        if (!Sprites.TryGetValue(speakerName + "-" + sprite[j], out s[j]))
                            s[j] = null;
                    }

                    actor.SetPart(s[0], s[1], s[2]);
                }

                actor.Name = charName;
            }
        }
    }

    /// <summary>
    /// True only when every space-separated word of speaker occurs inside actor. An empty speaker
    /// string splits into one empty word, which every string contains.
    /// </summary>
    bool isSpeaker(JSONNode actor, JSONNode speaker)
    {
        foreach (string name in speaker.AsString.Split(' '))
        {
            if(actor.AsString.Contains(name))
                continue;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Skipping goes straight to the same end-of-cutscene decision as finishing the last step.
    /// </summary>
    public void ButtonSkip()
    {
        EndOfCutscene();
    }

    /// <summary>
    /// Loads the hit particle asynchronously and places it at the struck slot under the particle
    /// camera. The ParticleSystem is taken from the root or, failing that, the first child.
    /// Non-looping systems are destroyed once they stop; looping ones are left in place.
    /// </summary>
    IEnumerator ParticleSet(Transform ParticleParent)
    {
        ResourceRequest requestHitParticle = Resources.LoadAsync<GameObject>("Main/HitParticle");
        yield return requestHitParticle;

        GameObject particle = Instantiate(requestHitParticle.asset) as GameObject;
        particle.transform.parent = GameManager.instance.ParticleCameraForword.transform;
        particle.transform.position = ParticleParent.position;
        particle.transform.localScale = Vector3.one;

        ParticleSystem _Particle = particle.GetComponent<ParticleSystem>();
        if (_Particle == null)
            _Particle = particle.transform.GetChild(0).GetComponent<ParticleSystem>();

        if (!_Particle.loop)
        {
            while (_Particle.isPlaying)
            {
                yield return null;
            }
            Destroy(particle);
        }
    }

    /// <summary>
    /// If a quest panel exists, it reopens on the prepare stage for the current dungeon. Then the
    /// panel object is destroyed, which runs OnDestroy.
    /// </summary>
    void Hide()
    {
        if (QuestPanel.instance)
        {
            QuestPanel.instance.Show(QuestPanel.QuestStage.Prepare, () =>
            {
                PreparePanel.instance.Enter(PreparePanel.DungeonType.QUEST, GameManager.instance.UserObj.CurrentDungeon.AP);
            });
        }
        
        if (SelfObject)
        {
            Destroy(SelfObject);
        }
    }

    /// <summary>
    /// Drops the loaded sprites and widget references, forgets the saved music clip, hides the
    /// particle camera and unloads unused assets. It then fires OnDestroyCb once and clears the
    /// singleton.
    /// </summary>
    void OnDestroy()
    {
        if (Sprites != null)
        {
            Sprites.Clear();
        }
        Sprites = null;
        SpeakerImage = null;
        BG = null;
        CG = null;

        SoundManager.BGM.UnsetOriginalClip();

        Utils.Hide(GameManager.instance.ParticleCameraForword);
        Resources.UnloadUnusedAssets();

        OnDestroyCb();
        OnDestroyCb = () => { };

        instance = null;
    }
    #endregion Private
    #endregion MemberMethod
}
