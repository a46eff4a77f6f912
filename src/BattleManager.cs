/*
 * Runs the battle scene as a singleton Unity component. It holds the scene's UI, audio and sprite
 * references, and keeps battle and reward state in fields that the other parts of this partial
 * class share. Awake registers the instance, reads game configuration, derives the "_p1"/"_p2"
 * particle variants into the lookup tables and preloads default particles. Start shows the loading
 * panel and then defers Reset. Each frame, Update starts the next command automatically in auto
 * mode and cycles the charge-border sprites. FixedUpdate watches network reachability and slides a
 * warning panel in and out.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;

public partial class BattleManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the most recently awakened BattleManager is the one every other caller
	/// reaches through this field.
	/// </summary>
	public static BattleManager instance;
	public BattleTutorialPanel BattleTutorial;
	
	public GameObject BattleArinPanel;
	public UIWidget ScreenContainer;
	public List<DragableUnit> DragableUnits = new List<DragableUnit>();
	public UISprite[] ChargeBorders;
	//container
	public List<EnemyUnit> EnemyUnits = new List<EnemyUnit>();
	public List<AllyUnit> AllyUnits = new List<AllyUnit>();
	
	public List<GameObject> EnemyHP = new List<GameObject>();
	public GameObject EnemyHPContainer;
	public GameObject BossHPContainer;
	public GameObject UnitCountContainer;
	public GameObject ZenyContainer;
	public GameObject StardustContainer;
	public GameObject ItemContainer;
	public GameObject UnitDropContainer;
	public GameObject SingleAtkDamageContainer;
	public GameObject TotalDamageContainer;
	public GameObject EnemyInfoContainer;
	public GameObject ItemButton;
	public UISprite SpeedButton;
	public UISprite AutoButton;
	public UISprite AutoSkillButton;
	public UILabel SpecialLabel;
	public UILabel WaveLabel;
	public UILabel MoneyLabel;
	public UI2DSprite MoneyRewardIcon;
	public UILabel StarDustLabel;
	public UI2DSprite StardustRewardIcon;
	public UILabel ItemDropLabel;
	public UI2DSprite ItemRewardIcon;
	public UILabel UnitDropLabel;
	public UI2DSprite UnitRewardIcon;
	public GameObject MoneyIcon;
	public GameObject StarDustIcon;
	public GameObject ItemIcon;
	public GameObject UnitIcon;
	public GameObject UnitRarityGetIcon;
	public GameObject DieDust;
	public GameObject MaxChain;
	public UI2DSprite BackgroundNormal;
	public UI2DSprite BackgroundBlur;
	public UIPanel UnitContainer;
	public AttackButton AttackButton;
	public UIButton MenuButton;
	public GameObject SpeedLine;
	
	public AudioClip DamageClip;
	public AudioClip DamageCriticalClip;
	public AudioClip DamageGuardClip;
	public AudioClip DeathClip;
	public AudioClip PickUpClip;
	public AudioClip PickUpRareClip;
	public AudioClip DropClip;
	public AudioClip DashClip;
	
	public UnityEngine.Sprite TreasureBox1;
	public UnityEngine.Sprite TreasureBox2;
	public Sprite UnitGetR;
	public Sprite UnitGetSR;
	public Sprite UnitGetSSR;
	
	public AudioClip OpenTreasureClip1;
	public AudioClip OpenTreasureClip2;
	
	public Sprite[] UnitDropSprites;
	
	public bool isMemberKO = false;
	public bool isBossOverkill = false;
	public bool isBossMegakill = false;
	public int MaxDamageToBoss = 0;
	public int TotalDamageToBoss = 0;
	public int killBossInVarTurn = 0;
	public bool isReviveProhibited = false;
	public bool isKOProhibited = false;
	public IBattleIOProxy IOProxy = null;
	public bool LogBattleLuaInput = false;
	private string LuaObject;
	private string LuaResultJsonString;
	private JSONClass LuaResult;
	private bool IsDebugBuild;
	private bool showDropItem = false;
	private string LuaLog;
	public TurnState CurrentTurnState;
	
	public ItemContainer itemContainer;
	public Transform Center, Left, Right;
	private Dictionary<string, Sprite> itemDropSprites;
	
	[HideInInspector] public Sprite GuestImage;
	[HideInInspector] public bool isInAutoMode = false;
	[HideInInspector] public bool isInAutoSkillMode = false;
	[HideInInspector] public bool isOuttingAutoMode = false;
	[HideInInspector] public Dictionary<string, Sprite> inventorySprites;
	
	[HideInInspector] public int CurrentMoney = 0;
	[HideInInspector] public int CurrentStarDust = 0;
	[HideInInspector] public int LevelBefore;
	[HideInInspector] public int ExpBefore;
	public AudioClip HitSound, DieSound;
	[HideInInspector] public string particleQuality;
	/// <summary>
	/// Charge-border animation state used only by Update. The frame number bounces between 1 and 3,
	/// and Update advances it once every TimeToChangeChargeBorder seconds.
	/// </summary>
	private float LastChargeBorderChange;
	private int ChargeBorderDirection = 1;
	private int CurrentChargeBorderNumber = 1;
	private float TimeToChangeChargeBorder = 0.125f;
	
	
	public GameObject InternetWaningContainer;
	/// <summary>
	/// Starts true, so the first frame with no reachability counts as a loss and shows the warning
	/// once.
	/// </summary>
	private bool internetStatus = true;
	/// <summary>
	/// Time.time at which the loss was first seen. FixedUpdate clears the warning only after 2.5 s
	/// have passed since this moment.
	/// </summary>
	private float notReachableTime = 0f;
	
	[HideInInspector] public int ExpDrop = 0;
	private float LoadingProgress = 0f;
	private float LoadingProgressMax = 2f;
	
	
	SimpleJSON.JSONArray aWaveData;
	private SimpleJSON.JSONClass MoneyDrop, StardustDrop;
	private int BattleSpeed;
	private JSONArray aSpMessageData;
	[HideInInspector] public string DungeonEnterID;
	[HideInInspector] public string DungeonEnterKey;
	
	public SimpleJSON.JSONArray aCondition = new SimpleJSON.JSONArray();
	
	[HideInInspector] public SimpleJSON.JSONArray Inventory;
	[HideInInspector] public SimpleJSON.JSONClass BonusReward;
	private string BackgroundName = "";
	
	private int _currentLoad = 0;
	private int _maxLoad = 0;
	/// <summary>
	/// One of the conditions Update checks before it calls OnCommence automatically in auto mode.
	/// </summary>
	[HideInInspector] public bool isBundleLoaded = false;
	
	//skill
	private Dictionary<string, List<SpriteHelper>> aSpriteHelper = new Dictionary<string, List<SpriteHelper>>();
	private Dictionary<string, List<_param>> aParam = new Dictionary<string, List<_param>>();
	
	//loading
	private List<WWW> wwws = new List<WWW>();
	[HideInInspector] public int currentSkillOrder = 1;
	public SimpleJSON.JSONClass playerData, enemyData, wave, playerDataFirstTime, enemyDataFirstTime, inputPlayerData, inputEnemyData;
	public int CurrentTurn;
	
	/// <summary>
	/// Keyed by the integers 2, 3, 8 and 9 that Awake fills in. When particles are off, the values
	/// are null but the keys are still added.
	/// </summary>
	private Dictionary<int, GameObject> defaultParticles = new Dictionary<int, GameObject>();
	private Dictionary<string, GameObject> skillParticles = new Dictionary<string, GameObject>();
	
	private int[] totalDamaged = new int[6];
	
	[HideInInspector] public string battleMode;
	
	private string[] UnitStat = {"ATK", "DEF", "REC", "HP", "CRT", "HATE", "HATE_SKILL", "MP_MAX", "Rarity", "Element", "codename", "ParticleName"};
	
	/*container*/
	[HideInInspector] public int CurrentTargetPosition = -1;
	[HideInInspector] public int BossStartId = 10000;
	private UnitStruct UnitData = null;
	private JobStruct JobData = null;
	
	/*log*/
	[HideInInspector] public SimpleJSON.JSONArray log;
	private int currentLogIndex = 0;
	private bool isLogEnded = false;
	[HideInInspector] public bool RequestSent = false;
	
	private Dictionary<int, int> PlayerCutScenePlayList = new Dictionary<int, int>();
	private Dictionary<int, int> EnemyCutScenePlayList = new Dictionary<int, int>();
	
	private GameObject WinAnimationGameObject;
	
	#region DEBUG
	private bool isDashing = false;
	
	/* count skill usage */
	private Dictionary<string, int> SkillUsedCount = new Dictionary<string, int>();
	private Dictionary<string, int> SkillRanCount = new Dictionary<string, int>();
	private string lastUnitSkill = string.Empty;
	#endregion
	#region NEW
	
	/*Cutscene*/
	private bool lastPlayCutscene = false;
	private GameObject preloadedParticle;
	private int lastEnemyPosition;
	private bool isDestroyAllParticle;
	private bool waitReserve;
	[HideInInspector] public float lastHitTime;
	private int DropingCount;
	private Coroutine MoneyRewardIconCoroutine;
	private Coroutine StardustRewardIconCoroutine;
	private Coroutine ItemRewardIconCoroutine;
	private Coroutine UnitRewardIconCoroutine;
	private Coroutine ShakeCoroutine;
	/// <summary>
	/// Starts as an empty lambda, so it can be invoked before anything else is assigned without a
	/// null check.
	/// </summary>
	private Action LuaCompletedAction = () => { };
	
	/// <summary>
	/// Per-particle position offsets, keyed by particle name. Awake copies a base entry to its
	/// "_p1"/"_p2" keys only for names listed in P1P2Particle. Keys that are already written here,
	/// such as Slash09_teal_all_p1 at (-175, 0) next to the base Slash09_teal_all at (175, 0), go
	/// through AddIfNotExist rather than Dictionary.Add, which would throw on a duplicate key.
	/// </summary>
	private Dictionary<string, Vector2> ParticleOffset = new Dictionary<string, Vector2>()
	{
		{"rayFall", new Vector2(0, 325)},
		{"rayFallLight", new Vector2(0, 325)},
		{"FrostProjectileSmall_meteor_p1", new Vector2(-400, 450)},
		{"FrostProjectileSmall_meteor_p2", new Vector2(400, 450)},
		{"absolute zero", new Vector2(0, -200)},
		{"thander_lv3", new Vector2(0, -100)},
		{"thander_lv3_dark", new Vector2(0, -100)},
		{"ME04_Circle01", new Vector2(0, -100)},
		{"Slash09_default_small", new Vector2(-125, 65)},
		{"Slash09_blue_small", new Vector2(-125, 65)},
		{"Slash09_dark_small", new Vector2(-125, 65)},
		{"Slash09_gray_small", new Vector2(-125, 65)},
		{"Slash09_green_small", new Vector2(-125, 65)},
		{"Slash09_pink_small", new Vector2(-125, 65)},
		{"Slash09_red_small", new Vector2(-125, 65)},
		{"Slash09_yellow_small", new Vector2(-125, 65)},
		{"Slash03", new Vector2(-200, 80)},
		{"Slash09_default_big", new Vector2(-175, 140)},
		{"Slash09_blue_big", new Vector2(-175, 80)},
		{"Slash09_dark_big", new Vector2(-175, 80)},
		{"Slash09_gray_big", new Vector2(-175, 80)},
		{"Slash09_green_big", new Vector2(-175, 80)},
		{"Slash09_pink_big", new Vector2(-175, 80)},
		{"Slash09_red_big", new Vector2(-175, 80)},
		{"Slash09_yellow_big", new Vector2(-175, 80)},
		{"Slash09_default_all", new Vector2(175, 0)},
		{"Slash09_blue_all", new Vector2(175, 0)},
		{"Slash09_dark_all", new Vector2(175, 0)},
		{"Slash09_teal_all", new Vector2(175, 0)},
		{"Slash09_teal_all_p1", new Vector2(-175, 0)},
		{"Slash09_teal_all_p2", new Vector2(175, 0)},
		{"Slash09_gray_all_p1", new Vector2(-175, 0)},
		{"Slash09_gray_all_p2", new Vector2(175, 0)},
		{"Slash09_green_all", new Vector2(175, 0)},
		{"Slash09_pink_all", new Vector2(175, 0)},
		{"Slash09_red_all", new Vector2(175, 0)},
		{"Slash09_yellow_all", new Vector2(175, 0)},
		{"bang", new Vector2(0, -100)},
		{"whirlpools", new Vector2(0, -100)},
		{"crack_lv2", new Vector2(0, -100)},
		{"crack_lv3", new Vector2(0, -100)},
		{"2D_GroundExplode_04", new Vector2(0, -100)},
		{"2D_GroundExplode_04_rand", new Vector2(0, -100)},
		{"aura2", new Vector2(0, -100)},
		{"aura2red", new Vector2(0, -100)},
		{"chant1music", new Vector2(0, -100)},
		{"chant1music_pink", new Vector2(0, -100)},
		{"shock2", new Vector2(0, -100)},
		{"heailngRitual", new Vector2(0, -100)},
		{"windCircle1blue", new Vector2(0, -100)},
		{"darkCircle", new Vector2(0, -100)},
		{"rainbowCircle", new Vector2(0, -100)},
		{"2D_WaterMagic_03", new Vector2(0, -100)},
		{"fireBreathBase", new Vector2(-30, -20)},
		{"fireBreathBaseDark", new Vector2(-25, -5)},
		{"fireBreathBasePoison", new Vector2(-50, -50)},
		{"water_lv2", new Vector2(-50, -75)},
		{"shotThander", new Vector2(-175, -25)},
		{"groundLightsBaseYellow", new Vector2(-50, -100)},
		{"2D_WaterMagic_01_wave", new Vector2(-50, -100)},
		{"powerUpC", new Vector2(0, -90)},
		{"powerUpE", new Vector2(0, -90)},
		{"powerUpE_light", new Vector2(0, -20)},
		{"healCircle", new Vector2(0, -100)},
		{"windCircle3", new Vector2(0, -100)},
		{"iceSlasher", new Vector2(-500, -50)},
		{"slashComboBase", new Vector2(0, -50)},
		{"water_lv5_short", new Vector2(0, -100)}
	};
	
	/// <summary>
	/// Per-particle float delays, keyed by name. Awake also spreads these to the variants. For
	/// example, shotThander at 0.1 gives shotThander_p1 and shotThander_p2 the value 0.1. The
	/// FrostProjectileSmall_meteor variants have their own entries, because their base name has
	/// none here.
	/// </summary>
	private Dictionary<string, float> ParticleDelay = new Dictionary<string, float>(){
		{"absolute zero", 2.6f},
		{"darkFlare", 1f},
		{"fireBreathBase", 0.15f},
		{"poisonFumeBase", 0.15f},
		{"water_lv2", 0.25f},
		{"shotThander", 0.1f},
		{"shotThander_rand", 0.1f},
		
		{"groundLightsBaseYellow", 0.35f},
		{"2D_WaterMagic_01_wave", 0.35f},
		
		{"iceSlasher", 0.35f},
		{"FrostProjectileSmall_meteor_p1", 0.12f},
		{"FrostProjectileSmall_meteor_p2", 0.12f},
	};
	
	/// <summary>
	/// Text styles for floating numbers, keyed by kind. Critical and normal share colours and
	/// differ only in the last argument for normal and strong damage (50 versus 30). Both weak
	/// styles use 27.
	/// </summary>
	[HideInInspector] public Dictionary<string, LabelTheme> LabelThemes = new Dictionary<string, LabelTheme>{
		{"damage_normal_normal", new LabelTheme(Color.white, Utils.color(189, 230, 214), Utils.color(77, 171, 141), 30)},
		{"damage_normal_critical", new LabelTheme(Color.white, new Color(189 / ColorFraction, 230 / ColorFraction, 214 / ColorFraction), new Color(77 / ColorFraction, 171/ ColorFraction, 141 / ColorFraction), 50)},
		{"damage_strong_normal", new LabelTheme(new Color(255 / ColorFraction, 255 / ColorFraction, 63 / ColorFraction), new Color(255 / ColorFraction, 138 / ColorFraction, 35 / ColorFraction), new Color(221 / ColorFraction, 58 / ColorFraction, 23 / ColorFraction), 30)},
		{"damage_strong_critical", new LabelTheme(new Color(255 / ColorFraction, 255 / ColorFraction, 63 / ColorFraction), new Color(255 / ColorFraction, 138 / ColorFraction, 35 / ColorFraction), new Color(221 / ColorFraction, 58 / ColorFraction, 23 / ColorFraction), 50)},
		{"damage_weak_normal", new LabelTheme(new Color(105 / ColorFraction, 126 / ColorFraction, 143 / ColorFraction), new Color(154 / ColorFraction, 187 / ColorFraction, 220 / ColorFraction), new Color(23 / ColorFraction, 54 / ColorFraction, 101 / ColorFraction), 27)},
		{"damage_weak_critical", new LabelTheme(new Color(105 / ColorFraction, 126 / ColorFraction, 143 / ColorFraction), new Color(154 / ColorFraction, 187 / ColorFraction, 220 / ColorFraction), new Color(23 / ColorFraction, 54 / ColorFraction, 101 / ColorFraction), 27)},
		{"poison", new LabelTheme(new Color(160 / ColorFraction, 160 / ColorFraction, 255 / ColorFraction), new Color(135 / ColorFraction, 96 / ColorFraction, 217 / ColorFraction), new Color(77 / ColorFraction, 61 / ColorFraction, 113 / ColorFraction), 30)},
		{"heal_hp+", new LabelTheme(Color.white, Utils.color(196, 255, 196), Utils.color(45, 195, 45), 30)},
		{"heal_hp-", new LabelTheme(new Color(255 / ColorFraction, 128 / ColorFraction, 157 / ColorFraction), new Color(255 / ColorFraction, 48 / ColorFraction, 96 / ColorFraction), new Color(101 / ColorFraction, 3 / ColorFraction, 12 / ColorFraction), 27)},
		{"heal_mp+", new LabelTheme(Color.white, new Color(107 / ColorFraction, 209 / ColorFraction, 255 / ColorFraction), new Color(9 / ColorFraction, 79 / ColorFraction, 153 / ColorFraction), 27)},
		{"heal_mp-", new LabelTheme(new Color(99 / ColorFraction, 185 / ColorFraction, 255 / ColorFraction), new Color(62 / ColorFraction, 138 / ColorFraction, 208 / ColorFraction), new Color(9 / ColorFraction,  39 / ColorFraction, 86 / ColorFraction), 27)},
	};
	
	/// <summary>
	/// Base names whose variants Awake derives. A name gains variant entries only in the tables
	/// that already hold the base name. FrostProjectileSmall_meteor appears in none of them as a
	/// base, so nothing is derived for it.
	/// </summary>
	private List<string> P1P2Particle = new List<string>(){"Slash03", "Slash09_gray_small", "Slash09_gray_all", "Slash09_teal_all", "Slash09_blue_big", "fireBreathBase", "fireBreathBaseDark", "fireBreathBasePoison", "shotThander", "shotThander_rand", "arcaneMissileBaseGreen_rand", "groundLightsBaseYellow", "FrostProjectileSmall_meteor", "iceSlasher"};
	/// <summary>
	/// Awake appends "_p1"/"_p2" for each listed name that is also in P1P2Particle, for example
	/// fireBreathBase_p1 and fireBreathBase_p2.
	/// </summary>
	private List<string> SelfParticle = new List<string>(){"fireBreathBase", "fireBreathBaseDark", "fireBreathBasePoison", "water_lv2", "shotThander", "shotThander_rand", "iceSlasher", "groundLightsBaseYellow", "2D_WaterMagic_01_wave"};
	private List<string> SingleTimeParticle = new List<string>(){"fireBreathBase", "fireBreathBaseDark", "fireBreathBasePoison", "rayFall", "rayFallLight", "FrostProjectileSmall_meteor_p1", "FrostProjectileSmall_meteor_p2", "shock2", "ME04_Circle01", "groundLightsBaseYellow", "2D_WaterMagic_01_wave", "shotThander", "shotThander_rand", "iceSlasher", "2D_GroundExplode_04", "2D_GroundExplode_04_rand", "crack_lv2_dark", "water_lv5_short"};
	private List<string> GroundParticle = new List<string>(){"2D_Recovery_02", "2D_Recovery_03", "2D_Buff_01", "2D_Buff_02", "2D_Buff_04", "thander_lv1", "heal_lv1", "ME04_Circle01", "bang", "whirlpools", "crack_lv2", "crack_lv3", "2D_GroundExplode_04", "2D_GroundExplode_04_rand", "aura2", "aura2red", "chant1music", "chant1music_pink", "shock2", "heailngRitual", "windCircle1blue", "darkCircle", "rainbowCircle", "2D_WaterMagic_03", "groundImpact", "2D_LightMagic_01", "healCircle", "windCircle3", "water_lv5_short", "2D_FireMagic_01"};
	private List<int> CenterSkillFamilyIDs = new List<int>(){81};
	
	private List<string> ProjectTileParticles = new List<string>(){
		"FrostProjectileSmall",
		"FireProjectileSmall",
		"AirProjectileSmall",
		"EarthProjectileSmall",
		"ShadowProjectileSmall",
		"arcaneMissileBase",
		"arcaneMissileBaseGreen",
		"ChaosMissile",
		"greenFireBallBase",
		"ShadowRedProjectileSmall"
	};
	
	private List<string> multiSizeParticles = new List<string>(){
		"aura2",
		"aura2red",
		"explosion5",
		"flare4",
		"flare5",
		"flashImpact",
		"powerUpA",
		"Slash03",
		"Slash03_p1",
		"Slash03_p2"
	};
	
	[HideInInspector] public SimpleJSON.JSONArray aBattle = new SimpleJSON.JSONArray();
	/// <summary>
	/// Starts with an empty "item" array, so code can add items without creating the key first.
	/// </summary>
	[HideInInspector] public SimpleJSON.JSONClass aAction = new SimpleJSON.JSONClass(){{"item", new SimpleJSON.JSONArray()}};
	/// <summary>
	/// Five slots that Awake resets to 1 each.
	/// </summary>
	[HideInInspector] public int[] GuardQuota = new int[5];
	private int BossIndex = -1;
	[HideInInspector] public MyList CurrentItems = new MyList();
	[HideInInspector] public MyList CurrentUnits = new MyList();
	[HideInInspector] public int CurrentWave = 1;
	[HideInInspector] public SimpleJSON.JSONClass DropOutput = new SimpleJSON.JSONClass();
	private List<string> HiddenNames = new List<string>();
	private Vector3 originalUnitContainerPosition = Vector3.zero;
	
	#endregion
	

	/// <summary>
	/// Reads GameManager.instance and ConfigGame.instance, so both must already exist when this
	/// component wakes. It also records "win" as the last battle result before any fighting
	/// happens.
	/// </summary>
	private void Awake()
	{
		instance = this;
		GameManager.instance.LastBattleResult = "win";
		// Any ShowDropItem value above zero enables drop display. Zero or a negative value
		// disables it.
		showDropItem = ConfigGame.instance.ShowDropItem > 0;
		particleQuality = ConfigGame.instance.ParticleQuality;
		
		// For each base name, each table that contains the base gets the same value or membership
		// under base+"_p1" and base+"_p2". Tables that lack the base get nothing.
		foreach (string baseName in P1P2Particle)
		{
			if (ParticleOffset.ContainsKey(baseName))
			{
				Utils.AddIfNotExist(ParticleOffset, baseName + "_p1", ParticleOffset[baseName]);
				Utils.AddIfNotExist(ParticleOffset, baseName + "_p2", ParticleOffset[baseName]);
			}
			if (ParticleDelay.ContainsKey(baseName))
			{
				Utils.AddIfNotExist(ParticleDelay, baseName + "_p1", ParticleDelay[baseName]);
				Utils.AddIfNotExist(ParticleDelay, baseName + "_p2", ParticleDelay[baseName]);
			}
			if (SelfParticle.Contains(baseName))
			{
				Utils.AddIfNotExist(SelfParticle, baseName + "_p1");
				Utils.AddIfNotExist(SelfParticle, baseName + "_p2");
			}
			if (SingleTimeParticle.Contains(baseName))
			{
				Utils.AddIfNotExist(SingleTimeParticle, baseName + "_p1");
				Utils.AddIfNotExist(SingleTimeParticle, baseName + "_p2");
			}
			if (GroundParticle.Contains(baseName))
			{
				Utils.AddIfNotExist(GroundParticle, baseName + "_p1");
				Utils.AddIfNotExist(GroundParticle, baseName + "_p2");
			}
		}
		// Replaces the field's initial array, so every battle starts with all five quotas at 1.
		GuardQuota = new int[5];
		GuardQuota[0] = 1;
		GuardQuota[1] = 1;
		GuardQuota[2] = 1;
		GuardQuota[3] = 1;
		GuardQuota[4] = 1;

		
		// The "off" branch still adds all four keys, with null values. A later lookup by 2, 3, 8
		// or 9 then finds a key in either mode instead of throwing KeyNotFoundException.
		if (particleQuality != "off")
		{
			defaultParticles.Add(2, Resources.Load<GameObject>(getParticlePath("2D_Recovery_02")));
			defaultParticles.Add(3, Resources.Load<GameObject>(getParticlePath("2D_Buff_02")));
			defaultParticles.Add(8, Resources.Load<GameObject>(getParticlePath("2D_Buff_04")));
			defaultParticles.Add(9, Resources.Load<GameObject>(getParticlePath("2D_Buff_01")));
		}
		else
		{
			defaultParticles.Add(2, null);
			defaultParticles.Add(3, null);
			defaultParticles.Add(8, null);
			defaultParticles.Add(9, null);
		}
	}
	
	/// <summary>
	/// Sets the loading label and shows progress 0 first, then hands Reset to Utils.DoNextFrame
	/// instead of calling it directly.
	/// </summary>
	private void Start()
	{
		LoadingPanel.instance.LabelSet(Localization.Get("loading_unit"));
		LoadingPanel.instance.ShowSceneLoad(0f);
		Utils.DoNextFrame(Reset);
	}
	
	private void Update()
	{
		// These conditions are checked again every frame, so OnCommence is called on each frame
		// where all four still hold.
		if (isBundleLoaded && !waitReserve && CurrentTurnState==TurnState.turnstate_wait && isInAutoMode) {
			OnCommence();
		}
		
		// Advances the frame number once per 0.125 s. The first step can fire as soon as Time.time
		// reaches 0.125, because LastChargeBorderChange starts at 0.
		if(Time.time-LastChargeBorderChange>=TimeToChangeChargeBorder)
		{
			LastChargeBorderChange = Time.time;
			CurrentChargeBorderNumber+=ChargeBorderDirection;
			// Going past either end reflects the number back to 2 and flips the direction. From
			// the initial 1 the sequence runs 2, 3, 2, 1, 2, 3, so the edge frames are never shown
			// twice in a row.
			if(CurrentChargeBorderNumber>3)
			{
				ChargeBorderDirection = -1;
				CurrentChargeBorderNumber = 2;
				
			}
			else if(CurrentChargeBorderNumber<1)
			{
				ChargeBorderDirection = 1;
				CurrentChargeBorderNumber = 2;
			}
			// Every charge border gets the same frame, for example battle_unit_border_skill_2, so
			// all of them animate in step.
			foreach(UISprite UISpr in ChargeBorders)
			{
				UISpr.spriteName = "battle_unit_border_skill_"+CurrentChargeBorderNumber;
			}
		}
	}
	
	private void FixedUpdate()
	{
		// Polled in FixedUpdate. The warning is shown only on the transition from reachable to not
		// reachable, not on every step.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			if (internetStatus)
			{
				notReachableTime = Time.time;
				internetStatus = false;
				ShowInternetWarning();
			}
		}
		else if (!internetStatus && Time.time - notReachableTime > 2.5f)
		{
			internetStatus = true;
			HideInternetWarning();
		}
	}
	
	private void ShowInternetWarning()
	{
		// Slides the panel to x = -200 over 0.5 s. Two seconds later it moves to x = -46 over
		// 0.375 s.
		TweenPosition.Begin(InternetWaningContainer, 0.5f, (new Vector3(-200f, 0f)));
		Utils.DoNextSecs(2f, () => {
			TweenPosition.Begin(InternetWaningContainer, 0.375f, (new Vector3(-46f, 0f)));
		});
	}
	
	private void HideInternetWarning()
	{
		// Moves the panel back to its origin in 0.125 s.
		TweenPosition.Begin(InternetWaningContainer, 0.125f, (Vector3.zero));
	}

	#region override

	/// <summary>
	/// Forwards to the two-argument overload with the flag set to true.
	/// </summary>
	public void BattleInitUpdate(JSONNode data)
	{
		BattleInitUpdate(data, true);
	}

	#endregion
}
