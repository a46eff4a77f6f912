/*
 * Plays the game-over music once the lose screen exists. On click, it hands off to the tutorial
 * plot panel, or it leaves the battle.
 */
using UnityEngine;

public class LoseAnimation : MonoBehaviour
{
    private void Awake()
    {
        SoundManager.BGM.Play(SoundManager.BGM.GameOver, true, true, false);
    }

    /// <summary>
    /// In the tutorial, this hides the battle controller and calls Init(4). Otherwise it returns
    /// this object to the pool, then shows the arena lose result or loads the Main scene.
    /// </summary>
    private void OnClick()
    {
        if (TutorialController.instance)
        {
            Utils.Hide(TutorialController.instance.Battle2Controller.gameObject);
            TutorialPlotPanel.instance.Init(4);
        }
        else
        {
            MyObjectPool.instance.Recycle(gameObject);
            if (GameManager.instance.BattleMode == "arena")
                ArenaResultContainer.instance.Show("lose");
            else
                SceneController.instance.LoadLevel("Main", BattleManager.instance.battleMode);
        }
    }
}
