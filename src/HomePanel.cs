/*
 * Runs the home screen. Awake registers the singleton, wires the menu and gift buttons, sets the
 * notification badges and queues the start-up popups. Show and UpdateNotification refresh the gift
 * and emblem badges. The _loadImage coroutine fills the team slots, waits until every sprite load
 * has called back, and then picks the next tutorial step from the completed cutscenes. Badges are
 * dismissed by writing the current date to a "lastSeen…" PlayerPrefs key, and Utils.IsToday keeps
 * a badge hidden for the rest of that day. FixedUpdate keeps the offer button and its countdown
 * current.
 */
using SimpleJSON;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using Firebase.Analytics;

public class HomePanel : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; HomeUnitSprite and MissionContainer reach this panel
	/// through it.
	/// </summary>
	public static HomePanel			instance;
	
	public GameObject				Container;
	public UIButton					MenuButton;
	public UIButton					GiftButton;
	public UIButton					GameCenterButton;
	public Transform				EmblemButton;
	public Transform				EventButton;
	public GameObject[]				UnitContainer;
	public GameObject				FacebookSyncNotification;
	public GameObject				DimentionGateNotification;
	public GameObject				EmblemNotification;
	public UI2DSprite				CharacterButtonImage;
	public GameObject				mEmblemPanel;
	public GameObject				OfferButton;
	public GameObject				OfferDiscountLabelContainer;
	public UILabel					OfferDiscountLabel;
	public GameObject				OfferBonusLabelContainer;
	public UILabel					OfferBonusLabel;
	public GameObject				OfferEventLabelContainer;
	public UILabel					OfferExpiredLabel;
	public GameObject				AnniversaryButton;

	public UITable					ButtonTableLeft;
	public UITable					ButtonTableRight;

	public UILabel					DealLabel;

	public GameObject				BeginnerMissionButton;
	public GameObject				BeginnerMissionNotification;
	public GameObject				BeginnerMissionCursor;
	public UILabel					BeginnerMissionNotificationLabel;	
	public GameObject				MissionNotification;
	public UILabel					MissionNotificationLabel;
	public MissionContainer			NormalMission;
	public BeginnerMissionContainer	BeginnerMission;
	
	public GameObject				APEventButton;
	public UILabel					APEventTimeLabel;
	public UILabel					APEventUsageLabel;

	public GameObject				QuestCursor;
	public GameObject				VortexCursor;
	public GameObject				CharacterCursor;
	public GameObject				APPanelCursor;

	void Awake()
	{
		instance = this;

		// EventDelegate binds by method name string, so renaming ShowMenu or Show breaks the click
		// without a compile error.
		MenuButton.onClick.Add(	new EventDelegate(MenuPanel.instance, "ShowMenu")	);
		
		GiftButton.onClick.Add(
			new EventDelegate(
				GiftPanel.instance,
				"Show"
			)
		);

		// Any other device type keeps the sprite set in the scene.
		switch (ConfigGame.deviceType)
		{
			case "ios":
				GameCenterButton.GetComponent<UISprite>().spriteName = "gamecenter";
				GameCenterButton.GetComponent<UIButton>().pressedSprite = "gamecenter";
				break;
			case "android":
				GameCenterButton.GetComponent<UISprite>().spriteName = "game_services";
				GameCenterButton.GetComponent<UIButton>().pressedSprite = "game_services";
				break;		
		}

		// Shown only for non-Facebook logins that have not dismissed the badge today.
		FacebookSyncNotification.SetActive(
			PlayerPrefs.GetString("LoginType") != "facebook"	&&
			!Utils.IsToday(PlayerPrefs.GetString("lastSeenFacebookSyncNotification"))
		);

		// The badge shows the number of unit quests, and is hidden when there are none or it was
		// already dismissed today.
		if (GameManager.instance.UserObj.OUnit.CountUnitQuest() > 0 &&
			!Utils.IsToday(PlayerPrefs.GetString("lastSeenDimentionGateNotification"))
			)
		{
			Utils.Show(DimentionGateNotification);
			DimentionGateNotification.transform.GetChild(0).GetComponent<UILabel>().text = GameManager.instance.UserObj.OUnit.CountUnitQuest().ToString();
		}
		else
		{
			Utils.Hide(DimentionGateNotification);
		}

		// The popups, deal label and review gating below run only once cutscene 148 is in
		// CompleteCutscene.
		if (GameManager.instance.UserObj.CompleteCutscene.Contains(148))
		{
			// Moves NewUserFirstTime forward only from 2; any other value is left alone.
			if (PlayerPrefs.GetInt("NewUserFirstTime") == 2)
			{
				PlayerPrefs.SetInt("NewUserFirstTime", 3);
			}

			// 광고 팝업
			if (GameManager.instance.IsShowPopupAds)
			{
				// The flag is cleared before the check, so the ad panel is considered once per
				// time the flag is set, even when there is nothing to show.
				GameManager.instance.IsShowPopupAds = false;
				var hasAds = GameManager.instance.GameData.Ads.Count > 0;
				// For example, Day 7 with the opt-out pref at 0 gives true, while Day 8 gives
				// false.
				var hasBonus = GameManager.instance.UserObj.DailyBonus.Day <= 7 && PlayerPrefs.GetInt("DoNotShowLoginBonusPopupAds").Equals(0);
				if (hasAds || hasBonus)
				{
					GameManager.instance.LoadPanel("Main/PopupAdPanel");
				}
			}

			// 로긴 보너스 팝업
			if (GameManager.instance.UserObj.DailyBonus.Popup)
			{
				GameManager.instance.LoadPanel("Main/LoginBonusPanel");
			}

			// deal
			DealLabel.text = Utils.NumberFormat(GameManager.instance.UserObj.DealLeft);
			// For example, 3 days left turns the label red and 4 leaves the current color; nothing
			// here resets it.
			if (GameManager.instance.UserObj.DealLeft <= 3)
			{
				DealLabel.color = Color.red;
			}

			//	리뷰
			if (PlayerPrefs.GetInt("ReadyToReview", 0) == 1 && PlayerPrefs.GetInt("reviewAppComplete", 0) == 0)
			{
				// Needs fewer than 3 review prompts and more than 259200 seconds (72 hours) since
				// the last one. The default "0" lets a first prompt through, and double.Parse
				// throws if the stored value is not numeric.
				if (PlayerPrefs.GetInt("reviewAppCount", 0) < 3 &&
					Utils.Timestamp() - double.Parse(PlayerPrefs.GetString("lastReviewPanel", "0")) > 72 * 3600
				){
					GameManager.instance.LoadReviewPanel();
					GameManager.instance.LoadPopupDeal();
					if ( GameManager.instance.UserObj.Offer.isEnable )
					{
						PlayerPrefs.SetInt("PopupOfferSaw", 1);
						ShowOffer();						
					}
				}


				else if (GameManager.instance.UserObj.Offer.isEnable && PlayerPrefs.GetInt("PopupOfferSaw", 0) == 0)
				{
					PlayerPrefs.SetInt("PopupOfferSaw", 1);	
					ShowOffer();
				}
			}

			// Readiness is set when exactly one beginner mission remains and its key is 13. The
			// review check above has already run, so this takes effect on a later Awake. int.Parse
			// throws on a non-numeric key.
			if (GameManager.instance.UserObj.Mission["beginner"].AsObject.Count == 1 &&
				int.Parse(GameManager.instance.UserObj.Mission["beginner"].AsObject.FirstKey) == 13)
			{
				PlayerPrefs.SetInt("ReadyToReview", 1);
			}
		}

		EmblemButton.gameObject.SetActive(GameManager.instance.GameData.Item.EmblemSystem);

		// 에이피 이벤트
		APEventUsageLabel.text = GameManager.instance.UserObj.ApUsageEvent.Current + "/" + GameManager.instance.UserObj.ApUsageEvent.Max;
		APEventTimeLabel.text  = GameManager.instance.UserObj.ApUsageEvent.RemainTime;

		// 애니버서리
		double timestamp = Utils.Timestamp();
		// The window is half-open: TimeBegin is included and TimeEnd is excluded.
		Utils.SetActive(AnniversaryButton, (timestamp >= GameManager.instance.GameData.AnniversaryEvent.TimeBegin && timestamp < GameManager.instance.GameData.AnniversaryEvent.TimeEnd));

		Utils.Hide(APPanelCursor);

		// The right table is repositioned after its buttons are shown or hidden; the left table is
		// handled in UpdateMission.
		ButtonTableRight.Reposition();
		UpdateMission();

		// 큐브원 튜토리얼
		if (GameManager.instance.UserObj.Level <= 15)
		{
			// Deferred one frame. The cursor shows when current AP is below the AP of dungeon
			// CurrentDungeonID + 1. The empty catch swallows any exception, such as a failed
			// lookup of that dungeon, and the cursor then stays hidden.
			Utils.DoNextFrame(delegate {
				try
				{
					if (GameManager.instance.UserObj.Ap.Current < GameManager.instance.DungeonData[GameManager.instance.UserObj.CurrentDungeonID + 1].AP)
					{
						Utils.Show(APPanelCursor);
					}
				}
				catch {}
			});
		}

	}

	public void GameCenterShow()
	{
		// Checks the Google Play Games login state and branches on it.
		bool loginStatus = GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated();
		
		if (loginStatus)
		{
			// The loading panel is hidden only inside the response callback, after achievements
			// are updated from badge_progress and their UI is opened.
			LoadingPanel.instance.ShowSmall(false);
			RequestHelper.sendRequest("user/badge_progress", delegate(JSONNode data) {
				GameManager.instance.UpdateGameCenter(data);
				Social.ShowAchievementsUI();
				LoadingPanel.instance.Hide();
			});
		}
		else
		{
			GameCenter.instance.Login();
		}
	}

	public void UpdateMission()
	{
		// The beginner section needs a non-empty "beginner" object; otherwise its button is
		// hidden.
		if (GameManager.instance.UserObj.Mission.HasKey("beginner") && GameManager.instance.UserObj.Mission["beginner"].Count > 0)
		{

			int notificationCount = 0;
			foreach (JSONClass mission in GameManager.instance.UserObj.Mission["beginner"].Children)
			{
				// Counts completed beginner missions, whether or not they were received.
				if (mission["complete"].AsBool) notificationCount++;
			}

			if (notificationCount > 0 && !Utils.IsToday(PlayerPrefs.GetString("lastSeenBeginnerMissionNotification")))
			{
				BeginnerMissionNotificationLabel.text = notificationCount.ToString();
			}
			else
			{
				Utils.Hide(BeginnerMissionNotification);
			}

			// The cursor shows only when exactly one beginner mission remains and its numeric key
			// is 14 or higher.
			BeginnerMissionCursor.SetActive(GameManager.instance.UserObj.Mission["beginner"].AsObject.Count == 1 && int.Parse(GameManager.instance.UserObj.Mission["beginner"].AsObject.FirstKey) >= 14);
		}
		else
		{
			Utils.Hide(BeginnerMissionButton);
		}

		int missionNotification = 0;
		// Counts completed but unreceived missions across all three types. For example, 2 daily
		// and 1 weekly give "3". Each of the three keys is read directly from Mission.
		foreach (string type in (new[] {"daily", "weekly", "monthly"}).ToList())
		{
			foreach (JSONClass mission in GameManager.instance.UserObj.Mission[type].Children)
			{
				// "recieve" is the key name as stored in the mission data.
				if (!mission["recieve"].AsBool && mission["complete"].AsBool)
				{
					missionNotification++;
				}
			}
		}

		if (missionNotification > 0 && !Utils.IsToday(PlayerPrefs.GetString("lastSeenMissionNotification"))) {
			MissionNotificationLabel.text = missionNotification.ToString();
		}
		else
		{
			Utils.Hide(MissionNotification);
		}

		// Deferred one frame so the table lays out after the badges are shown or hidden.
		Utils.DoNextFrame(ButtonTableLeft.Reposition);
	}

	public void BeginnerMissionButtonClick()
	{
		Utils.Hide(BeginnerMissionCursor);
		// More than one beginner mission opens the list container. Otherwise the single-mission
		// panel loads and is initialized from the first entry once loaded.
		if (GameManager.instance.UserObj.Mission["beginner"].Count > 1)
		{
			BeginnerMission.Show();
		}
		else
		{
			GameManager.instance.LoadPanel("Main/BeginnerMissionPanel", delegate {
				BeginnerMissionPanel.instance.Init(GameManager.instance.UserObj.Mission["beginner"].AsObject.FirstValue.AsObject);
			});
		}
		// Stamps today as dismissed so UpdateMission keeps the badge hidden until tomorrow.
		PlayerPrefs.SetString("lastSeenBeginnerMissionNotification", Utils.DateTimeNow().ToString());
		Utils.Hide(BeginnerMissionNotification);
	}

	public void ShowOffer() {
		GameManager.instance.LoadPopupOffer();
	}

	void FixedUpdate() {
		// Runs every fixed step, so the offer button and countdown track Offer state without
		// explicit refresh calls.
		UpdateOffer();
	}

	void UpdateOffer() {
		if (GameManager.instance.UserObj.Offer.isEnable)
		{
			Utils.Show(OfferButton);
			// Exactly one label container is shown per type. Event and unrecognized types share a
			// branch that sets no label text.
			switch (GameManager.instance.UserObj.Offer.Type)
			{
				case Offer.OfferType.Discount:
					Utils.Hide(new GameObject[]{
						OfferBonusLabelContainer,
						OfferEventLabelContainer
					});
					Utils.Show(OfferDiscountLabelContainer);
					OfferDiscountLabel.text = GameManager.instance.UserObj.Offer.Label;
					break;
				case Offer.OfferType.Bonus:
					Utils.Hide(new GameObject[]{
						OfferDiscountLabelContainer,
						OfferEventLabelContainer
					});
					Utils.Show(OfferBonusLabelContainer);
					OfferBonusLabel.text = GameManager.instance.UserObj.Offer.Label;
					break;
				case Offer.OfferType.Event:
				default:
					Utils.Hide(new GameObject[]{
						OfferBonusLabelContainer,
						OfferDiscountLabelContainer
					});
					Utils.Show(OfferEventLabelContainer);
					break;
			}
			// Offer.TimeLeft is formatted as the countdown text.
			OfferExpiredLabel.text	= Utils.timeToLongString(GameManager.instance.UserObj.Offer.TimeLeft, true, true);
		}
		else
		{
			Utils.Hide(OfferButton);
		}
	}

	public void OnClickOfferButton() {
		SoundManager.SFX.Play(SoundManager.SFX.Menu);
		if (GameManager.instance.UserObj.Offer.isEnable)
		{
			// Discount offers open the offer popup and every other type opens the shop; a disabled
			// offer only plays the sound.
			switch (GameManager.instance.UserObj.Offer.Type)
			{
				case Offer.OfferType.Discount:
					GameManager.instance.LoadPopupOffer();
					break;
				case Offer.OfferType.Bonus:
				case Offer.OfferType.Event:
				default:
					ShopPanel.instance.Show();
					break;
			}			
		}
	}

	public IEnumerator _loadImage()
	{
		// The character button uses the "job" icon for the character's CodeName, sized 60x60.
		CharacterButtonImage.sprite2D = IconManager.instance.Get(GameManager.instance.UserObj.Character.CodeName, "job");
		CharacterButtonImage.SetDimensions(60, 60);

		// sum counts the sprite loads started and progress counts their callbacks; the routing
		// below waits until the two match.
		int sum = 0;
		int progress = 0;
		Team	team       = GameManager.instance.UserObj.OUnit.Team(GameManager.instance.UserObj.ActiveTeamID);
		var		teamUnitID = team.TeamUnitStorageID;

		// TeamUnitStorageID is indexed by slot, so it needs at least as many entries as
		// UnitContainer.
		for (int i = 0; i < UnitContainer.Length; i++)
		{
			if (teamUnitID[i] != null)
			{
				Utils.Show(UnitContainer[i]);

				UnitData unit = GameManager.instance.UserObj.OUnit.Unit((int)teamUnitID[i]).Data;
				unit.SetShadow(UnitContainer[i].transform.GetChild(0).GetComponent<UISprite>(), false);

				// The storage ID makes HomeUnitSprite treat this slot as a unit.
				UnitContainer[i].GetComponent<HomeUnitSprite>().StorageID = teamUnitID[i];
				sum++;

				StartCoroutine(UnitContainer[i].GetComponent<SpriteHelper>().LoadUnitInfo(unit, delegate() {
					progress++;
				}));
			}
			else
			{
				Utils.Hide(UnitContainer[i]);
			}
		}

		// 캐릭터가 들어갈 자리
		Utils.Show(UnitContainer[team.CharacterPosition]);
		GameManager.instance.UserObj.Character.SetShadow(UnitContainer[team.CharacterPosition].transform.GetChild(0).GetComponent<UISprite>(), false);
		sum++;
		StartCoroutine(UnitContainer[team.CharacterPosition].GetComponent<SpriteHelper>().LoadCharacterInfo(delegate() {
			progress++;
		}));

		// Yields one frame at a time until every started load has reported back.
		while(progress < sum)
		{
			yield return null;
		}

		// Tutorial routing runs only when no plot panel is open. The cutscene checks go in order
		// and the first missing one decides, so with 1 and 2 done and 3 missing, the quest panel
		// opens after 0.5 s.
		if (PlotPanel.instance == null)
		{
			if (	!GameManager.instance.UserObj.CompleteCutscene.Contains(1) ||
				!GameManager.instance.UserObj.CompleteCutscene.Contains(2)
			)
			{
				Loader.plotPanel(
					HeaderFooterPanel.instance.gameObject,
					delegate {
						PlotPanel.instance.Init(1);
					}
				);
			}
			else if (!GameManager.instance.UserObj.CompleteCutscene.Contains(3))
			{
				Utils.DoNextSecs(0.5f, GameManager.instance.LoadQuestPanel);
			}
			else if (	!GameManager.instance.UserObj.CompleteCutscene.Contains(4) ||
				!GameManager.instance.UserObj.CompleteCutscene.Contains(5)
			)
			{
				Utils.DoNextSecs(0.5f, delegate {
					GameManager.instance.LoadTownPanel();
				});
			}
			else if (!GameManager.instance.UserObj.CompleteCutscene.Contains(6))
			{
				Utils.DoNextSecs(0.5f, GameManager.instance.LoadQuestPanel);
			}
			else if (!GameManager.instance.UserObj.CompleteCutscene.Contains(148))
			{
				/////////////////////////////////
				// 주의 ::  cutscene ID 바뀔 때마다 손봐줘야함!! 
				if (GameManager.instance.UserObj.HonorPoint < 100)
				{
					RequestHelper.sendRequest(ConfigUrl.CompleteCutscene(148));
					// 1~3-13 컷신이 끝나고, 큐브원 컷신을 보여주기 전 
					// 서버의 튜토리얼 BGM 처리를 *잠시* 강제로 리셋함
					SoundManager.BGM.Play(SoundManager.BGM.Menu, true);
				}
				else
				{
					Loader.plotPanel(
						HeaderFooterPanel.instance.gameObject,
						delegate {
							PlotPanel.instance.Init(148);
						}
					);
				}
				/////////////////////////////////
			}
			else
			{
				// With every checked cutscene complete, only the menu music starts.
				SoundManager.BGM.Play(SoundManager.BGM.Menu, true);
			}
		}
	}


	public void Show()
	{
		// Navigates first, then shows the menu bar and container, and refreshes badges last.
		Navigation.instance.GoTo(Navigation.GamePage.Home);

		HeaderFooterPanel.instance.MenuBar.Show();

		Utils.Show(Container);

		UpdateNotification();
	}

	public void UpdateNotification()
	{
		// The gift badge is the first child of the gift button, and its label is that child's
		// first child.
		if (GameManager.instance.UserObj.Gifts.ByID.Count > 0 && !Utils.IsToday(PlayerPrefs.GetString("lastSeenGiftNotification")))
		{
			Transform	NotificationParent = GiftButton.transform.GetChild(0);
			Utils.Show(NotificationParent.gameObject);
			NotificationParent.GetChild(0).GetComponent<UILabel>().text = GameManager.instance.UserObj.Gifts.ByID.Count.ToString();
		}
		else
		{
			Utils.Hide(GiftButton.transform.GetChild(0).gameObject);
		}

		bool emblemNotification = false;
		if (GameManager.instance.UserObj.NewEmblem.Count > 0)
		{
			// With fewer than 5 equipped emblems, any new emblem raises the badge. Otherwise the
			// best rarities are compared.
			if (GameManager.instance.UserObj.Emblem.Count < 5)
			{
				emblemNotification = true;
			}
			else
			{
				int newEmblemRarity = 0; // uc rare_a...
				int charEmblemRarity = 0;
				for (int i = 0; i < GameManager.instance.UserObj.NewEmblem.Count; i++)
				{
					// IDs missing from OItem.Items are skipped, so they count as rarity 0. For
					// example, best new 4 against best equipped 3 raises the badge, and 3 against
					// 3 does not.
					if (GameManager.instance.UserObj.OItem.Items.ContainsKey(GameManager.instance.UserObj.NewEmblem[i]))
					{
						int rarity = GameManager.instance.UserObj.OItem.Items[GameManager.instance.UserObj.NewEmblem[i]].Data.Rarity;
						if (rarity > newEmblemRarity)
						{
							newEmblemRarity = rarity;
						}
					}
				}

				for (int i = 0; i < GameManager.instance.UserObj.Emblem.Count; i++)
				{
					if (GameManager.instance.UserObj.OItem.Items.ContainsKey(GameManager.instance.UserObj.Emblem[i].AsString))
					{
						int rarity = GameManager.instance.UserObj.OItem.Items[GameManager.instance.UserObj.Emblem[i].AsString].Data.Rarity;
						if (rarity > charEmblemRarity)
						{
							charEmblemRarity = rarity;
						}
					}
				}

				// The badge shows only when the best new rarity exceeds the best equipped rarity.
				if (newEmblemRarity > charEmblemRarity)
				{
					emblemNotification = true;
				}
			}
		}
		EmblemNotification.SetActive(emblemNotification);
	}


	public void QuestButton()
	{
		SoundManager.SFX.Play(SoundManager.SFX.OK);
		GameManager.instance.LoadQuestPanel();
	}

	public void DimensionButton()
	{
		SoundManager.SFX.Play(SoundManager.SFX.OK);
		GameManager.instance.LoadVortextPanel();
		// Stamps today so Awake hides the dimension gate badge until tomorrow.
		PlayerPrefs.SetString("lastSeenDimentionGateNotification", Utils.DateTimeNow().ToString());
		Utils.Hide(DimentionGateNotification);
	}

	public void Hide()
	{
		Utils.Hide(Container);
		// Destroying the object triggers OnDestroy, which clears instance. Unused assets are
		// unloaded after the panel is released.
		Destroy(this.gameObject);

		Resources.UnloadUnusedAssets();
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void BattleTestLoad()
	{
		SceneController.instance.LoadLevel("BattleTest");
	}

	public void CutSceneTestLoad()
	{
		SceneController.instance.LoadLevel("CutSceneTest");
	}

	public void DarklordLoad()
	{
		SoundManager.BGM.Pause();
		// BattleMode is set before LoadBattle is called.
		GameManager.instance.BattleMode = "darklord";
		GameManager.instance.LoadBattle();
	}

	// 캐릭터 버튼 누르면 바로 캐릭터 화면이 나오도록 콜백함수 추가
	public void CharacterButtonClick()
	{
		// Both hooks are registered before LoadCharacterInfo starts. Once the character info has
		// loaded, this panel is destroyed and the unit panel loads in the background, marked as
		// opened from home.
		GameManager.instance.AfterLoadUnitPanel	= delegate {
			LoadingPanel.instance.Hide();
			UnitPanel.instance.isFromHome			= true;
		};

		GameManager.instance.AfterLoadCharacterInfo = delegate {
			instance.Hide();
			GameManager.instance.LoadUnitPanelInBackground();
			LoadingPanel.instance.Block(false);
		};

		SoundManager.SFX.Play(SoundManager.SFX.OK);
		GameManager.instance.LoadCharacterInfo();
		// Raises the loading panel's stay count after the load has started.
		LoadingPanel.instance.stayCount++;
	}

	public void LoadEmblemPanel()
	{
		GameObject emblemPanel = Instantiate(mEmblemPanel);
		UIPanel myPanel = emblemPanel.GetComponent<UIPanel>();
		// One depth above the home panel, so the emblem panel draws over it.
		myPanel.depth = gameObject.GetComponent<UIPanel>().depth+1;
		Transform myPanelTransform = emblemPanel.transform;
		// Parenting under Container hides the emblem panel along with the home screen. Reparenting
		// keeps the world scale, so localScale is reset to one.
		myPanelTransform.parent = Container.transform;
		myPanelTransform.localScale = Vector3.one;	
	}

	public void DealButtonClick()
	{
		// Logs the analytics event on every click, before branching on days left.
		FirebaseAnalytics.LogEvent("shop_30d_show");
		SoundManager.SFX.Play(SoundManager.SFX.Menu);

		// 0 or fewer days opens the deal popup. 1 to 3 days asks to extend and opens the shop on
		// Yes, so 2 days gets the question. More than 3 days only shows the count.
		if (GameManager.instance.UserObj.DealLeft <= 0)
		{
			GameManager.instance.LoadPopupDeal();
		}
		else
		{
			string message = "30d Deal: " + Localization.Get("var_days_left", GameManager.instance.UserObj.DealLeft);
			if (GameManager.instance.UserObj.DealLeft <= 3)
			{
				MessageBoxPanel.instance.Show(
					string.Empty,
					message + "\n" + Localization.Get("extend_deal_question"),
					MessageBoxPanel.Type.YesNo,
					ShopPanel.instance.Show
				);
			}
			else
			{
				MessageBoxPanel.instance.Show(
					string.Empty,
					message
				);
			}
		}
	}



	public void ApUsageEventButtonClick()
	{
		SoundManager.SFX.Play(SoundManager.SFX.Menu);

		GameManager.instance.LoadPanel("Main/PopupApEventPanel");

	}	

	public void EventButtonClick()
	{
		// Toggles the description; the notification mirrors ThreeDayEventNew on each click.
		GameObject description = EventButton.FindChild("Description").gameObject;
		description.SetActive(!description.activeSelf);

		// 현재 보고있는 이벤트의 ID가, 사용자가 보았던 이벤트 ID보다 최신 이벤트면 ture
		bool newEvent = GameManager.instance.GameData.Event.ThreeDayEventNew;
		EventButton.FindChild("Notification").gameObject.SetActive(newEvent);

		if (description.activeSelf)
		{
			if (newEvent)
			{
				EventButton.FindChild("Description/Label").GetComponent<UILabel>().text = "[D5B742FF](New)[-]" + Localization.Get(string.Format("data_3_day_event_name_{0}", GameManager.instance.GameData.Event.ThreeDayEventID));
			}
			else
			{
				EventButton.FindChild("Description/Label").GetComponent<UILabel>().text = Localization.Get(string.Format("data_3_day_event_name_{0}", GameManager.instance.GameData.Event.ThreeDayEventID));
			}
		}

		// Records the current event ID as seen on every click, whether or not the description is
		// open.
		PlayerPrefs.SetInt("SeenThreeDayEvent", GameManager.instance.GameData.Event.ThreeDayEventID);
	}

	public void AnniversaryButtonClick()
	{
		Utils.InstantiateEasy(gameObject, "Main/GamePopupFull", delegate(GameObject popup) {
			// The popup is reparented to the UI root and anchored to the object tagged
			// SizeReferenceContainer, with the container inset by -2 and 2 on the left and right.
			popup.transform.parent	= GameManager.instance.UIRoot.transform;
			GamePopupFull Full			= popup.GetComponent<GamePopupFull>();
			GameObject popupContainer	= Full.Container;
			GameObject SizeReference	= GameObject.FindGameObjectWithTag("SizeReferenceContainer");
			Full.TitleBar.GetComponent<UISprite>().SetAnchor(SizeReference);
			popupContainer.GetComponent<UIWidget>().SetAnchor(SizeReference, -2, 0, 2, 0);
			popupContainer.transform.localScale = Vector3.one;

			SoundManager.SFX.Play(SoundManager.SFX.OK);
			// Closing plays the cancel sound, destroys the popup and goes back one navigation
			// step.
			Full.Show(GlobalEnum.GamePopupFullState.LUCKY_ANNIVERSARY_DETAIL, delegate() {
				SoundManager.SFX.Play(SoundManager.SFX.Cancel);
				Destroy(popup);
				Navigation.instance.BackButton();
			});
		});
	}

	public void LoginBonusButtonClick()
	{
		// Sets the same Popup flag that Awake checks, then opens the login bonus panel.
		GameManager.instance.UserObj.DailyBonus.Popup = true;
		GameManager.instance.LoadPanel("Main/LoginBonusPanel");
	}

	public void APPanelShow()
	{
		// Hides the tutorial AP cursor that Awake may have shown.
		Utils.Hide(APPanelCursor);
		GameManager.instance.LoadApWarningPanel(HeaderFooterPanel.instance.gameObject);
	}
}
