/*
 * Runs the UI's screen transitions: cross-fading between main pages, sliding sub-pages left or
 * right, fading an inner page out and in around a callback, and shrinking a popup before
 * destroying it. Awake registers the static instance. Main-page, sub-page and close transitions
 * block input through the loading panel while they run. AnimateMainPage waits until
 * PageLoadCompleted is called. A forward slide also waits while StartWaitBeforeAnimate is in
 * effect, until EndWaitBeforeAnimate is called.
 */
using UnityEngine;
using System.Collections;

public class PageController : MonoBehaviour {
    public static PageController instance;
    /// <summary>
    /// Extra seconds that input stays blocked after a main-page or sub-page transition ends.
    /// </summary>
    private float BlockTime = 0.3f;

    public float AnimationTime;
    /// <summary>
    /// The main page on show; null before the first main-page transition.
    /// </summary>
    private GameObject CurrentPage;

    [HideInInspector]
    public bool PageLoaded = false;

    void Awake()
    {
        instance = this;
    }

    public void AnimateMainPage(GameObject NextPage)
    {
        AnimateMainPage(NextPage, delegate { });
    }

    public void AnimateMainPage(GameObject NextPage, System.Action cb)
    {
        StartCoroutine(_animateMainPage(NextPage, cb));
    }

    /// <summary>
    /// Coroutine body for a main-page change; NextPage must carry a UIPanel.
    /// </summary>
    IEnumerator _animateMainPage(GameObject NextPage, System.Action cb)
    {
        LoadingPanel.instance.Block(true);
        // Cleared here, so the loop below waits for a PageLoadCompleted call made after this
        // transition starts. A call made earlier is overwritten and the coroutine keeps waiting.
        PageLoaded = false;

        if(CurrentPage != null)
        {
            LoadingPanel.instance.ShowSmall (false);
        }

        // The home page keeps its alpha; every other page starts invisible so it can fade in.
        if (NextPage.name != "HomePanel(Clone)")
        {
            NextPage.GetComponent<UIPanel>().alpha = 0;
        }

        // Depth 3 while loading; raised to 5 below once the old page has faded.
        NextPage.GetComponent<UIPanel>().depth = 3;

        while (!PageLoaded)
        {
            yield return null;
        }
        // The old page and the navigation fade out together over AnimationTime before the new page
        // is shown.
        if (CurrentPage)
        {
            TweenAlpha.Begin(CurrentPage, AnimationTime, 0).method = UITweener.Method.EaseOut;
            TweenAlpha.Begin(Navigation.instance.Container, AnimationTime, 0).method = UITweener.Method.EaseOut;
            yield return new WaitForSeconds(AnimationTime);
            // Leaving the menu page for anything but home hides all of the menu's controllers.
            if (CurrentPage && CurrentPage.name == "MenuPanel" && NextPage.name != "HomePanel(Clone)")
            {
                MenuPanel.instance.HideAllController();
            }
        }
        
        if (CurrentPage != null)
        {
            CurrentPage.GetComponent<UIPanel>().depth = 3;
        }

        // Final order is old page 3, navigation 4, new page 5. Pages other than home, quest and
        // vortex then lift the navigation to 6 and fade it back in, so it draws above them.
        Navigation.instance.panel.depth = 4;
        NextPage.GetComponent<UIPanel>().depth = 5;

        TweenAlpha.Begin(NextPage, AnimationTime, 1).method = UITweener.Method.EaseOut;
        if(NextPage.name == "HomePanel(Clone)" || NextPage.name == "QuestPanel(Clone)" || NextPage.name == "VortexPanel(Clone)")
        {
        }
        else
        {
            Navigation.instance.panel.depth = 6;
            TweenAlpha.Begin(Navigation.instance.Container, AnimationTime, 1).method = UITweener.Method.EaseOut;
        }
        CurrentPage = NextPage;

        yield return new WaitForSeconds(AnimationTime);
        
        // Home and quest pages hide the navigation once the fade-in is done.
        if (NextPage.name == "HomePanel(Clone)" || NextPage.name == "QuestPanel(Clone)")
        {
            Navigation.instance.Hide();
        }

        // The callback runs one frame before the loading panel hides, and input then stays blocked
        // for BlockTime more.
        cb();
        yield return null;
        LoadingPanel.instance.Hide();
        yield return new WaitForSeconds(BlockTime);
        LoadingPanel.instance.Block(false);
    }

        
    /// <summary>
    /// Gate for forward sub-page slides only; true means no wait is pending.
    /// </summary>
    private bool isFinish = true;
    public void StartWaitBeforeAnimate()
    {
        isFinish = false;
    }

    public void EndWaitBeforeAnimate()
    {
        isFinish = true;
    }

    /// <summary>
    /// Fades obj out, runs CB once the fade time has passed, then fades obj back in; input is not
    /// blocked.
    /// </summary>
    public void AnimateInnerPage(GameObject obj, System.Action CB)
    {
        TweenAlpha.Begin(obj, AnimationTime, 0);

        Utils.DoNextSecs(AnimationTime, delegate {
            CB();
            TweenAlpha.Begin(obj, AnimationTime, 1);
        });
    }

    public void AnimateSubPageForword(GameObject From, GameObject To)
    {
        StartCoroutine(_animateSubPageForword(From, To, () =>{},()=>{}));
    }

    public void AnimateSubPageForword(GameObject From, GameObject To, System.Action BeforeCB, System.Action AfterCB)
    {
        StartCoroutine(_animateSubPageForword(From, To, BeforeCB, AfterCB));
    }

    /// <summary>
    /// Slides From off to the left and To in from the right. Example: a From widget 640 wide gives
    /// offset 740, so From moves from x 0 to -740 while To moves from 740 to 0, each keeping its y.
    /// </summary>
    IEnumerator _animateSubPageForword(GameObject From, GameObject To, System.Action BeforeCB, System.Action AfterCB)
    {
        // Waits while StartWaitBeforeAnimate has been called without a matching
        // EndWaitBeforeAnimate.
        while (!isFinish)
        {
            yield return null;
        }

        Transform FromTransform = From.transform;
        Transform ToTransform = To.transform;

        LoadingPanel.instance.Block(true);
        int offset;

        // The offset is From's width plus 100. With neither a UIWidget nor a UIPanel it is 0, and
        // the pages do not move sideways.
        if(From.GetComponent<UIWidget>() != null)
        {
            UIWidget _uiWidget = From.GetComponent<UIWidget>();
            offset = _uiWidget.width + 100;
        }
        else if(From.GetComponent<UIPanel>() != null)
        {
            UIPanel _uiPanel = From.GetComponent<UIPanel>();
            offset = (int)_uiPanel.width + 100;
        }
        else
        {
            offset = 0;
        }


		// Zero-duration tweens snap both pages to their start positions, and the frame wait lets
		// them apply before To is shown.
		TweenPosition.Begin (From, 0, new Vector3 (0, FromTransform.localPosition.y));
		TweenPosition.Begin (To, 0, new Vector3 (offset, ToTransform.localPosition.y));

        yield return null;
        
        Utils.Show(To);

        UIWidget ToWidget = To.GetComponent<UIWidget>();
        if(ToWidget != null)
        {
            ToWidget.alpha = 1;
        }
        else
        {
            UIPanel ToPanel = To.GetComponent<UIPanel>();
            if(ToPanel != null)
            {
                ToPanel.alpha = 1;
            }
        }

        TweenPosition _tweenPositionFrom = TweenPosition.Begin(From, AnimationTime, new Vector3(-offset, FromTransform.localPosition.y));
        _tweenPositionFrom.method = UITweener.Method.EaseOut;

        TweenPosition _tweenPositionTo = TweenPosition.Begin(To, AnimationTime, new Vector3(0, ToTransform.localPosition.y));
        _tweenPositionTo.method = UITweener.Method.EaseOut;

        // Dropping To to 0.95 makes it fade up to full opacity during the slide.
        if(ToWidget != null)
        {
            ToWidget.alpha = 0.95f;
            TweenAlpha.Begin(To, AnimationTime, 1).method = UITweener.Method.EaseOut;
        }
        else
        {
            UIPanel ToPanel = To.GetComponent<UIPanel>();
            if(ToPanel != null)
            {
                ToPanel.alpha = 0.95f;
                TweenAlpha.Begin(To, AnimationTime, 1).method = UITweener.Method.EaseOut;
            }
        }

		// BeforeCB runs as the slide starts, and AfterCB runs when it ends.
		BeforeCB ();


        yield return new WaitForSeconds(AnimationTime);

		AfterCB ();

        // From is snapped back to x 0 and hidden, ready to slide in again later.
        _tweenPositionFrom = TweenPosition.Begin(From, 0f, new Vector3(0, FromTransform.localPosition.y));
        
        Utils.Hide(From);

        yield return new WaitForSeconds(BlockTime);
        LoadingPanel.instance.Block(false);
    }

    public void AnimateSubPageBackword(GameObject From, GameObject To, System.Action BeforeCB, System.Action AfterCB)
    {
        StartCoroutine(_animateSubPageBackword(new GameObject[] {From}, To, BeforeCB, AfterCB));
    }

    public void AnimateSubPageBackword(GameObject[] From, GameObject To, System.Action BeforeCB, System.Action AfterCB)
    {
        StartCoroutine(_animateSubPageBackword(From, To, BeforeCB, AfterCB));
    }

    /// <summary>
    /// Mirror of the forward slide: every page in From moves right by offset while To enters from
    /// the left. From needs at least one entry, and its first entry needs a UIWidget, whose width
    /// plus 100 sets the offset for all.
    /// </summary>
    IEnumerator _animateSubPageBackword(GameObject[] From, GameObject To, System.Action BeforeCB, System.Action AfterCB)
    {
        TweenPosition[] _tweenPositionFrom = new TweenPosition[From.Length];
        LoadingPanel.instance.Block(true);
        int offset;
        int i = 0;

        offset = From[0].GetComponent<UIWidget>().width + 100;

        for (i = 0; i < From.Length; i++) {
            _tweenPositionFrom[i] = TweenPosition.Begin(From[i], 0, new Vector3(0, From[i].transform.localPosition.y));
        }
        TweenPosition.Begin (To, 0, new Vector3 (-offset, To.transform.localPosition.y));


        yield return null;
        // After one frame the snap tweens are destroyed, so the slide tweens below are created
        // anew.
        for (i = 0; i < _tweenPositionFrom.Length; i++) {
            DestroyImmediate (_tweenPositionFrom [i]);
        }

        Utils.Show(To);

        for (i = 0; i < From.Length; i++) {
            // Destroyed entries are skipped while animating, and by the final reset loop below.
            if(From[i])
            {
                _tweenPositionFrom[i] = TweenPosition.Begin(From[i], AnimationTime, new Vector3(offset, From[i].transform.localPosition.y));
                _tweenPositionFrom[i].method = UITweener.Method.EaseOut;
            }
        }

        TweenPosition _tweenPositionTo = TweenPosition.Begin(To, AnimationTime, new Vector3(0, To.transform.localPosition.y));
        _tweenPositionTo.method = UITweener.Method.EaseOut;
        UIWidget ToWidget = To.GetComponent<UIWidget>();
        if(ToWidget != null)
        {
            ToWidget.alpha = 0.95f;
            TweenAlpha.Begin(To, AnimationTime, 1).method = UITweener.Method.EaseOut;
        }
        else
        {
            UIPanel ToPanel = To.GetComponent<UIPanel>();
            if(ToPanel != null)
            {
                ToPanel.alpha = 0.95f;
                TweenAlpha.Begin(To, AnimationTime, 1).method = UITweener.Method.EaseOut;
            }
        }

        BeforeCB ();

        yield return new WaitForSeconds(AnimationTime);
        
        AfterCB ();

        // To ends at full alpha whatever value the tween reached.
        if (ToWidget != null)
        {
            ToWidget.alpha = 1f;
        }
        else
        {
            UIPanel ToPanel = To.GetComponent<UIPanel>();
            if (ToPanel != null)
            {
                ToPanel.alpha = 1f;
            }
        }

        // Each From page that still exists returns to x 0 and is hidden.
        for (i = 0; i < From.Length; i++) {
            if (!From[i]) continue;
            _tweenPositionFrom[i] = TweenPosition.Begin(From[i], 0f, new Vector3(0, From[i].transform.localPosition.y));
            Utils.Hide(From[i]);
        }

        yield return new WaitForSeconds(BlockTime);
        LoadingPanel.instance.Block(false);
    }

    /// <summary>
    /// Pops Container up to 1.1 times the grid scale over 0.1 s, shrinks it to zero over 0.25 s,
    /// then destroys obj. Input is blocked for those 0.35 s.
    /// </summary>
    public void Close(GameObject obj, GameObject Container)
    {
        LoadingPanel.instance.Block(true);
        TweenScale.Begin(Container, 0.1f, Vector3.one * GameManager.instance.getGridScaleY * 1.1f).method = UITweener.Method.EaseOut;
        Utils.DoNextSecs(0.1f, delegate {

            TweenScale.Begin(Container, 0.25f, Vector3.zero).method = UITweener.Method.EaseOut;

            Utils.DoNextSecs(0.25f, delegate {
                LoadingPanel.instance.Block(false);
                Destroy(obj);
            });
        });
    }

    /// <summary>
    /// Releases the wait in AnimateMainPage; PageLoaded stays true until the next main-page change
    /// resets it.
    /// </summary>
    public void PageLoadCompleted()
    {
        PageLoaded = true;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
