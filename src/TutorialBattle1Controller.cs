/*
 * Scripts the first tutorial battle as a fixed sequence of numbered steps. Show(step) puts one
 * tutorial panel over an overlay. The public action methods (Attack1 to Attack4, UseItem1 to
 * UseItem4, ChargeNovice) play scripted attacks through the inherited attack helper, then request
 * the next step from the callback they pass to it. HP and skill bars are set to hard-coded values
 * rather than derived from damage. Attack4 ends the battle by saving completion to PlayerPrefs and
 * spawning the win animation, with ChargeParticleObj as the state carried over from ChargeNovice.
 */
using UnityEngine;

public class TutorialBattle1Controller : TutorialBattleController 
{
	public GameObject Novice;
	public DragableUnit NoviceDragableUnit;
	public Sprite NoviceSkill1;
	public Sprite NoviceSkill2;
	public GameObject NoviceAttackParticle;
	public GameObject NoviceSkillParticle;
	public AudioClip NoviceSwingClip;
	public AudioClip NoviceHitClip;
	public AudioClip NoviceDamagedClip;

	public GameObject ChargeParticle;

	public GameObject Rollo1;
	public UIProgressBar Rollo1HpBar;
	public GameObject Rollo2;
	public UIProgressBar Rollo2HpBar;
	public GameObject RolloAttackParticle;
	public AudioClip RolloSwingClip;
	public AudioClip RolloHitClip;
	public AudioClip RolloDamagedClip;
	public AudioClip RolloDeadClip;

	public CutScene CutSceneController;
	public GameObject WinAnimation;
	public GameObject HealParticle;
	public GameObject TapToContinueLabel;

	public UIPanel OverlayPanel;
	public GameObject Tutorial1;
	public GameObject Tutorial2;
	public GameObject Tutorial3;
	public GameObject Tutorial4;
	public GameObject Tutorial5;
	public GameObject Tutorial6;
	public GameObject Tutorial7;
	public GameObject Tutorial8;
	public GameObject Tutorial9;
	public GameObject Tutorial10;
	public GameObject Tutorial11;

	/// <summary>
	/// Last step passed to Show, including values outside 1 to 11, which hide the container.
	/// </summary>
	[HideInInspector]public int CurrentStep;

	/// <summary>
	/// Charge effect stored by the ParticleSet callback in ChargeNovice and destroyed in Attack4,
	/// so Attack4 only removes an effect if ChargeNovice ran first.
	/// </summary>
	GameObject ChargeParticleObj;

	public void Init()
	{
		SoundManager.BGM.Play (SoundManager.BGM.BattleStage);
		resetFlash (Novice);
		resetFlash (Rollo1);
		resetFlash (Rollo2);
		NoviceDragableUnit.ResetState (true);
		// The skill bar starts empty, and the scripted enemy hits raise it by 0.2 each: 0.2 and
		// 0.4 in Attack1, 0.6 and 0.8 in Attack2, then 1 in Attack3.
		NoviceDragableUnit.SkillProgressBar.value = 0f;

		Novice.GetComponent<AllyUnit>().SetShadow("mid");
		Rollo1.GetComponent<EnemyUnit>().SetShadow("mid");
		Rollo2.GetComponent<EnemyUnit>().SetShadow("mid");
	}

	public void Show(int Step)
	{
		Utils.Show (Container);
		// HideAll also hides the overlay, so it has to run before the overlay is shown again;
		// steps 1 to 3 keep whatever overlay depth was last set.
		HideAll ();

		Utils.Show (OverlayPanel.gameObject);

		CurrentStep = Step;
		switch (Step) 
		{
		case 1:
			Utils.Show (Tutorial1);
			break;
		case 2:
			Utils.Show (Tutorial2);
			break;
		case 3:
			Utils.Show (Tutorial3);
			break;
		case 4:
			// Even steps 4 to 10 drop the overlay to depth 3, while odd steps 5 to 11 raise it to
			// 15.
			OverlayPanel.depth = 3;
			Utils.Show (Tutorial4);
			break;
		case 5:
			OverlayPanel.depth = 15;
			Utils.Show (Tutorial5);
			break;
		case 6:
			OverlayPanel.depth = 3;
			Utils.Show (Tutorial6);

			// Adds a looping tween to the arrow's first child that keeps x at 45 and moves y from
			// 60 to -60 over one second, ignoring time scale so it still moves when Time.timeScale
			// is 0.
			TweenPosition tweenPos1 = Tutorial6.transform.FindChild ("ArrowDown").GetChild (0).gameObject.AddComponent<TweenPosition> ();
			tweenPos1.from = new Vector3 (45f, 60f);
			tweenPos1.to = new Vector3 (45f, -60f);
			tweenPos1.style = UITweener.Style.Loop;
			tweenPos1.duration = 1f;
			tweenPos1.ignoreTimeScale = true;
			tweenPos1.ResetToBeginning ();
			tweenPos1.PlayForward ();
			break;
		case 7:
			Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_1_2");
			OverlayPanel.depth = 15;
			Utils.Show(Tutorial7);
			break;
		case 8:
			OverlayPanel.depth = 3;
			Utils.Show(Tutorial8);

			// Same loop as step 6 but reversed, with y going from -60 up to 60 for the upward
			// arrow.
			TweenPosition tweenPos2 = Tutorial8.transform.FindChild("ArrowUp").GetChild(0).gameObject.AddComponent<TweenPosition>();
			tweenPos2.from = new Vector3(45f, -60f);
			tweenPos2.to = new Vector3(45f, 60f);
			tweenPos2.style = UITweener.Style.Loop;
			tweenPos2.duration = 1f;
			tweenPos2.ignoreTimeScale = true;
			tweenPos2.ResetToBeginning();
			tweenPos2.PlayForward();
			break;
		case 9:
			OverlayPanel.depth = 15;
			Utils.Show(Tutorial9);
			break;
		case 10:
			OverlayPanel.depth = 3;
			Utils.Show(Tutorial10);
			break;
		case 11:
			OverlayPanel.depth = 15;
			Utils.Show(Tutorial11);
			break;
		default:
			// Any step outside 1 to 11 hides the whole container, even though the overlay inside
			// it was just shown.
			Hide ();
			break;
		}
	}

	public void Hide()
	{
		// Only the container is hidden; the tutorial panels inside it keep their current
		// visibility.
		Utils.Hide (Container);
	}

	void HideAll()
	{
		Utils.Hide (new GameObject[]{OverlayPanel.gameObject, Tutorial1, Tutorial2, Tutorial3, Tutorial4, Tutorial5
			, Tutorial6, Tutorial7, Tutorial8, Tutorial9, Tutorial10, Tutorial11});
	}
		
	public void Attack1()
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_1_1");

		// Clears the step 1 panel and the overlay so the scripted exchange plays uncovered.
		HideAll ();

		attack (Novice, NoviceSwingClip, NoviceHitClip, null,
			Rollo1, RolloDamagedClip, RolloDeadClip, "p2", NoviceAttackParticle, 2, 0.2f, 50, false, false, false,
			delegate {			
				// Rollo1's bar drops to half. Rollo1 answers after the 0.25 delay given to
				// Utils.DoNextSecs, and Rollo2 follows 0.75 after that, 1 in total after this
				// callback.
				Rollo1HpBar.value = 0.5f;
				Utils.DoNextSecs(0.25f, delegate {
					attack (Rollo1, RolloSwingClip, RolloHitClip, null, 
						Novice, NoviceDamagedClip, null, "p1", RolloAttackParticle, 1, 0.2f, 100, false, false, false,
						delegate {
							NoviceDragableUnit.HPProgressBar.value = 0.9f;
							NoviceDragableUnit.SkillProgressBar.value = 0.2f;
						});
					Utils.DoNextSecs(0.75f, delegate {
						attack (Rollo2, RolloSwingClip, RolloHitClip, null,
							Novice, NoviceDamagedClip, null, "p1", RolloAttackParticle, 1, 0.2f, 100, false, false, false,
							delegate {							
								NoviceDragableUnit.HPProgressBar.value = 0.8f;
								NoviceDragableUnit.SkillProgressBar.value = 0.4f;
								// Step 2 is requested only from the last callback, after both
								// counter-attacks.
								Show(2);
							});
					});

				});
						
			});	
	}

	public void UseItem1()
	{
		Show (3);
	}

	public void UseItem2()
	{
		Show (4);
	}

	public void UseItem3()
	{
		// Full heal: HP goes back to 1, so the later hits in Attack2 and Attack3 leave it at 0.95,
		// then 0.9, then 0.8.
		NoviceDragableUnit.HPProgressBar.value = 1f;
		healSet (Novice, "p1", 1500);
		Novice.GetComponent<AllyUnit> ().ParticleSet (HealParticle, Vector2.zero);
		Show (5);
	}

	public void UseItem4()
	{
		Show (6);
	}

	public void Attack2()
	{
        HideAll();

        // Rollo2's attack is scheduled 0.75 after Rollo1's starts rather than chained to its
        // callback, so the two can overlap; only Rollo2's callback moves on to step 8.
        attack (Rollo1, RolloSwingClip, RolloHitClip, null, 
			Novice, NoviceDamagedClip, null, "p1", RolloAttackParticle, 1, 0.2f, 50, false, true, false,
			delegate {
				NoviceDragableUnit.HPProgressBar.value = 0.95f;
				NoviceDragableUnit.SkillProgressBar.value = 0.6f;
			});			
		Utils.DoNextSecs (0.75f, delegate {
			attack (Rollo2, RolloSwingClip, RolloHitClip, null, 
				Novice, NoviceDamagedClip, null, "p1", RolloAttackParticle, 1, 0.2f, 50, false, true, false,
				delegate {
					NoviceDragableUnit.HPProgressBar.value = 0.9f;
					NoviceDragableUnit.SkillProgressBar.value = 0.8f;
					Show(8);
				});
		});

			
	}

	public void Attack3()
	{
        HideAll();

        // The Novice's hit empties Rollo1's bar, and Rollo2 counter-attacks straight from that
        // callback with no delay before step 10.
        attack(Novice, NoviceSwingClip, NoviceHitClip, null,
			Rollo1, RolloDamagedClip, RolloDeadClip, "p2", NoviceAttackParticle, 2, 0.2f, 50, true, false, false,
		delegate {
			Rollo1HpBar.value = 0f;
			attack (Rollo2, RolloSwingClip, RolloHitClip, null, 
				Novice, NoviceDamagedClip, null, "p1", RolloAttackParticle, 1, 0.2f, 100, false,false, false,
				delegate {
					NoviceDragableUnit.HPProgressBar.value = 0.8f;
					NoviceDragableUnit.SkillProgressBar.value = 1f;
					Show(10);					
				});
		});
	}

	public void ChargeNovice()
	{
		animate (Novice, "charge");
		// ChargeParticleObj is assigned only inside this callback, so it stays unset until
		// ParticleSet hands over the spawned object.
		Novice.GetComponent<AllyUnit>().ParticleSet (ChargeParticle, Vector2.zero, delegate(GameObject chargeParticleObj) {
			ChargeParticleObj = chargeParticleObj;
		}, false);
	}

	public void Attack4()
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_1_3");
		HideAll ();

		// Resets the unit and sets CanClick to false while the scripted finish plays.
		NoviceDragableUnit.ResetState (true);
		NoviceDragableUnit.CanClick = false;

		// Shows the skill cut-in and removes the charge effect, then fires the skill attack on
		// Rollo2 after a 0.55 delay.
		CutSceneController.Show (NoviceSkill1, NoviceSkill2, 1, 0);
		Destroy (ChargeParticleObj);
		Utils.DoNextSecs (0.55f, delegate {
			attack (Novice, NoviceSwingClip, NoviceHitClip, null, 
				Rollo2, RolloDamagedClip, RolloDeadClip, "p2", NoviceSkillParticle, 3, 0.15f, 150, true, false, true,
			delegate {
				// Completion is saved in the attack callback, one second before the win animation
				// is spawned.
				PlayerPrefs.SetInt("complete_tutorial_battle_1",1);


				Rollo2HpBar.value = 0f;
				Utils.DoNextSecs (1f, delegate {
					Transform parent = Container.transform;
					SoundManager.BGM.Play(SoundManager.BGM.Victory);
					GameObject WinAni = MyObjectPool.instance.Spawn (WinAnimation, parent);
					UIWidget WinAniWidget = WinAni.GetComponent<UIWidget> ();
					// Anchors all four edges to the container with zero offset, so the win
					// animation is stretched across the container.
					WinAniWidget.leftAnchor.Set (parent, 0, 0);
					WinAniWidget.rightAnchor.Set (parent, 1, 0);
					WinAniWidget.bottomAnchor.Set (parent, 0, 0);
					WinAniWidget.topAnchor.Set (parent, 1, 0);
					Utils.Show (TapToContinueLabel);

				});
			});
		});

	}

	void OnDisable()
	{
		// Clears the cut-in sprite references on disable; after that, Attack4 would pass nulls to
		// the cut-in unless they are assigned again.
		NoviceSkill1 = null;
		NoviceSkill2 = null;
	}
}
