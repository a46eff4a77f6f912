/*
 * Slides the battle's attack button out and back between turns, and keeps the fighters' cards
 * blocked while it is away. A tap blocks the cards and slides the Container off while the button
 * fades. Only when the slide ends does it run the callback that starts the turn. FadeIn waits for
 * the battle's bundles, slides the Container back to the spot KeepVariableValue recorded, fades
 * the button in and unblocks the cards. KeepVariableValue must run first, with the Container in
 * place.
 */
using System.Collections;
using UnityEngine;

public class AttackButton : UnityEngine.MonoBehaviour {
    public GameObject Container;

    [HideInInspector]
    public bool isShowing = false;

    private Vector3 OriginalPosition;

    private Vector3 HidePosition;

    private UIButton Button;

    private bool isShownArinPanel;

    /// <summary>
    /// Slide length in seconds; each alpha fade takes half of it, so with 0.25 a fade lasts 0.125s.
    /// </summary>
    private float FadeTime = 0.25f;

    private void Start() {
        Button = gameObject.GetComponent<UIButton>();
    }

    public void KeepVariableValue() {
        isShowingSet(true);
        OriginalPosition = Container.transform.localPosition;
        // The hide spot is the same row moved right by 1.5 widths: a 200-wide Container at x 0
        // hides at x 300.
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

    public void FadeOut(System.Action cb) {
        // Cards are blocked at once so no command can change while the button leaves.
        foreach (var unit in BattleManager.instance.DragableUnits) {
            unit.Block.SetActive(true);
        }

        SoundManager.SFX.Play(SoundManager.SFX.Select);

        BattleManager.instance.HideMenuButton();
        Button.isEnabled = false;
        TweenAlpha _tweenAlpha = TweenAlpha.Begin(gameObject, FadeTime / 2, 0);
        _tweenAlpha.method = UITweener.Method.EaseOut;
        TweenPosition _tweenPosition = TweenPosition.Begin(Container, FadeTime, HidePosition);
        _tweenPosition.method = UITweener.Method.EaseIn;
        // The callback waits for the slide, the longer tween, so the turn starts only once the
        // button is gone.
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
        // The Arin panel shows once per button, at the first turn opening in dungeon 3 while that
        // dungeon is not complete.
        if (GameManager.instance.UserObj.CurrentDungeonID == 3 && !isShownArinPanel && !GameManager.instance.UserObj.Dungeon.isComplete(3)) {
            isShownArinPanel = true;
            Utils.Show(BattleManager.instance.BattleArinPanel);
        }

        while (!BattleManager.instance.isBundleLoaded) {
            yield return null;
        }

        // Auto mode hid the button without sliding it, so leaving auto mode brings it back at once
        // with no tweens.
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
            
            // The alpha fade starts halfway through the slide, so both tweens end together at
            // FadeTime.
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
        // Cards unblock, and AttackButtonFadeIn is broadcast, 0.1s after the button is fully
        // shown.
        Utils.DoNextSecs(0.1f, () => {
            Messenger.Broadcast("AttackButtonFadeIn", false);
            isShowingSet(true);
        });

    }
    
    public void Attack() {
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
        // Slots 0 to 5 are all read, so DragableUnits needs six entries; showing unblocks only
        // cards neither paralyzed nor knocked out.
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
