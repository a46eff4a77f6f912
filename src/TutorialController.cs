using System.Collections;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The tutorial's flow over the battle test scene's battle: the first tutorial battle not yet
/// complete (PlayerPrefs "complete_tutorial_battle_1", then "_2") is set up once the battle under
/// it has loaded, and again when the first one's win is tapped (Next). The first plays on the
/// battle's tutorial panel, which the fake proxy opens at step 1; the second is the one held here,
/// its fighters loaded as the battle's units are (the player's character and the darklord battle's
/// Darklord). With both complete neither shows. While this is in the scene, a defeat leads on to
/// the tutorial's story (LoseAnimation).
/// </summary>
public class TutorialController : MonoBehaviour
{
    public static TutorialController instance;

    public TutorialBattle2Controller Battle2Controller;

    void Awake()
    {
        instance = this;
    }

    static int NextBattle()
    {
        return PlayerPrefs.GetInt("complete_tutorial_battle_1", 0) != 1 ? 1 : PlayerPrefs.GetInt("complete_tutorial_battle_2", 0) != 1 ? 2 : 0;
    }

    IEnumerator Start()
    {
        Utils.SetActive(BattleManager.instance.BattleTutorial.gameObject, NextBattle() == 1);
        Utils.Hide(Battle2Controller.gameObject);
        while (!BattleManager.instance.isBundleLoaded)
            yield return null;
        Next();
    }

    public void Next()
    {
        int next = NextBattle();
        Utils.SetActive(BattleManager.instance.BattleTutorial.gameObject, next == 1);
        if (next == 1)
        {
            BattleManager.instance.BattleTutorial.Init();
        }
        else if (next == 2)
        {
            Utils.Show(Battle2Controller.gameObject);
            StartCoroutine(BattleManager.instance.LoadSprites(Battle2Controller.Novice.GetComponentInChildren<SpriteHelper>(true), "p1", new JSONClass()));
            StartCoroutine(BattleManager.instance.LoadSprites(Battle2Controller.Darklord.GetComponentInChildren<SpriteHelper>(true), "p2", new JSONClass() { { "unit_id", "272" }, { "name", "Darklord" } }));
            Battle2Controller.Init();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }
}
