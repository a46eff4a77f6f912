/*
 * Scripts the second tutorial battle as a forced loss. Init logs the start event, plays the boss
 * music and resets both units. Attack plays one chained exchange: the Novice's hit barely dents
 * the Darklord, and the Darklord answers with its cut-in skill. Three seconds after that the loss
 * is saved to PlayerPrefs and the lose animation covers the container.
 */
using UnityEngine;

public class TutorialBattle2Controller : TutorialBattleController {
	
	public GameObject AttackButton;

	public GameObject Novice;
	public DragableUnit NoviceDragableUnit;
	public GameObject NoviceAttackParticle;
	public AudioClip NoviceSwingClip;
	public AudioClip NoviceHitClip;
	public AudioClip NoviceDamagedClip;
	public AudioClip NoviceDeadClip;

	public GameObject Darklord;
	public Sprite DarklordSkill1;
	public Sprite DarklordSkill2;
	public UIProgressBar DarklordHpBar;
	public GameObject DarklordSkillParticle;
	public AudioClip DarklordSwingClip;
	public AudioClip DarklordHitClip1;
	public AudioClip DarklordHitClip2;
	public AudioClip DarklordDamagedClip;

	public CutScene CutSceneController;
	public GameObject LoseAnimation;
	public GameObject TapToContinueLabel;

	public void Init()
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent("beginner_quest_end_1_1_4");
		SoundManager.BGM.Play (SoundManager.BGM.BattleBoss);
		resetFlash (Novice);
		resetFlash (Darklord);
		NoviceDragableUnit.ResetState (true);
		// The skill bar starts empty, and the boss gets a big shadow against the Novice's mid one.
		NoviceDragableUnit.SkillProgressBar.value = 0f;

		Novice.GetComponent<AllyUnit>().SetShadow("mid");
		Darklord.GetComponent<EnemyUnit>().SetShadow("big");
	}

	public void Hide()
	{
		Utils.Hide (Container);
	}

	public void Attack()
	{
		// Hides the button so the sequence cannot be started from it a second time.
		Utils.Hide (AttackButton);
		attack (Novice, NoviceSwingClip, NoviceHitClip, null,
			Darklord, DarklordDamagedClip, null, "p2", NoviceAttackParticle, 2, 0.2f, 1, false, false, false,
			delegate {
				// Scripted chip damage: the bar only falls to 0.99, and the boss's cut-in follows
				// 0.3 later, with its attack 0.65 after that.
				DarklordHpBar.value = 0.99f;
				Utils.DoNextSecs(0.3f, delegate {
					CutSceneController.Show (DarklordSkill1, DarklordSkill2, 1, 0, true);
					Utils.DoNextSecs(0.65f, delegate {
						attack (Darklord, DarklordSwingClip, DarklordHitClip1,DarklordHitClip2, 
							Novice, NoviceDamagedClip, NoviceDeadClip, "p1", DarklordSkillParticle, 18, 0.16f, 9999, true, false, true,
							delegate {	
								Utils.DoNextSecs(3f, delegate {
									PlayerPrefs.SetInt("complete_tutorial_battle_2",1);
									// Removes the draggable unit area by child name, then
									// stretches the lose animation over the container by its four
									// anchors.
									Utils.Hide (Container.transform.FindChild("DragableUnitContainer").gameObject);
									Transform parent = Container.transform;
									SoundManager.BGM.Play(SoundManager.BGM.GameOver, true, false, false);
									GameObject LoseAni = MyObjectPool.instance.Spawn (LoseAnimation, parent);
									UIWidget LoseAniWidget = LoseAni.GetComponent<UIWidget> ();
									LoseAniWidget.leftAnchor.Set (parent, 0, 0);
									LoseAniWidget.rightAnchor.Set (parent, 1, 0);
									LoseAniWidget.bottomAnchor.Set (parent, 0, 0);
									LoseAniWidget.topAnchor.Set (parent, 1, 0);
									Utils.Show (TapToContinueLabel);
								});
							});
					});
				});
			});
	}

	void OnDisable()
	{
		// Clears the cut-in sprite references when the controller is disabled.
		DarklordSkill1 = null;
		DarklordSkill2 = null;
	}
}
