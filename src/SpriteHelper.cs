/*
 * Loads a unit's sprites from a downloaded asset bundle, keeps them as one UI2DSpriteAnimation
 * component per action name in Animations, and plays those actions in battle with sounds, a white
 * hit flash and knockback of the parent. The usual path is DownloadAndCache, which runs Load to
 * fill loadedWWW and then SetSprite to load textures and every action's frames and finish on
 * "idle". setAction pauses all animations before playing one. A hit starts _FadeOut and an attack
 * starts finishAttack. Both move the parent and then return it to originalLocalPosition, which
 * Start records.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class SpriteHelper : MonoBehaviour
{
    public int framesPerSecond = 12;
    public Dictionary<string, UI2DSpriteAnimation> Animations = new Dictionary<string, UI2DSpriteAnimation>();
    public Dictionary<string, Sprite> Textures = new Dictionary<string, Sprite>();

    public string race;
    public string job;
    public int form;
    public string gender;
    public int depth;

    [HideInInspector] public string LoadedUrl;
    [HideInInspector] public WWW loadedWWW;
    [HideInInspector] public Vector3 originalLocalPosition;
    [HideInInspector] public Vector3 origibalWorldPosition;

    [HideInInspector] public string DefaultUnitAction = "idle";
    [HideInInspector] public GameObject AttackParticle;

    private bool IsAlly;
    private AudioClip damageClip;
    private AudioClip deadClip;

    private int version = 1;
    [HideInInspector] public int attackCount = 0;
    private string currentAction;
    [HideInInspector] public bool isDef;

    public Coroutine WhiteFadeCoroutine;
    private bool isDashing = false;

    private void Start()
    {
        var _sprite = this.GetComponent<UI2DSprite>();

        // The flash value is reset and the object toggled off and on, the same pattern _FadeOut
        // uses after each flash step.
        if (_sprite.material != null)
        {
            _sprite.material.SetFloat("_FlashAmount", 0f);
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        // _FadeOut and finishAttack move the parent back to this position, so it has to be
        // recorded before any hit or attack moves it.
        originalLocalPosition = transform.parent.localPosition;
        origibalWorldPosition = transform.parent.position;

    }

    /// <summary>
    /// Clearing animations empties the dictionary and destroys every UI2DSpriteAnimation on the
    /// object, including any not in the dictionary. Clearing the sprite blanks the image and drops
    /// the AttackParticle reference.
    /// </summary>
    public void Clear(bool ClearAnimation, bool ClearSprite)
    {
        if (ClearAnimation)
        {//Clear Sprite Animations
            Animations.Clear();
            var ani = gameObject.GetComponents<UI2DSpriteAnimation>();
            foreach (var a in ani)
            {
                Destroy(a);
            }
        }

        if (ClearSprite)
        {
            this.GetComponent<UI2DSprite>().sprite2D = null;
            AttackParticle = null;
        }
    }

    /*
     *
     * LOAD AND CACHE
     *
     */

    public IEnumerator DownloadAndCache(string url, SpriteSheet spritesheets, bool isAlly, bool isFriend, AudioClip _damageClip, AudioClip _deadClip, Action cb)
    {
        // Load's callback is empty because SetSprite reads the loadedWWW field that Load sets. The
        // two steps run one after the other, so the field is filled before SetSprite starts.
        yield return GameManager.instance.StartCoroutine(Load(url, delegate (WWW www) { }));
        yield return GameManager.instance.StartCoroutine(SetSprite(loadedWWW, spritesheets, isAlly, isFriend, _damageClip, _deadClip, cb));
    }

    public IEnumerator Load(string url, Action<WWW> cb)
    {
        // LoadedUrl is set before the request starts, so it shows the requested URL while the
        // download is still pending.
        LoadedUrl = url;
        yield return RequestHelper.SimpleWWW(url, (WWW result) =>
        {
            loadedWWW = result;
            cb(loadedWWW);
        }, true, -1);
    }

    /// <summary>
    /// Builds a one-frame, 1 fps looping "idle" from the bundle's "info" sprite. For CodeName "ABC"
    /// the key is "unit/ABC.unity3d". Animations.Add throws if "idle" already exists, so the
    /// animations must be cleared before this is called again.
    /// </summary>
    public IEnumerator LoadUnitInfo(UnitData unit, Action cb)
    {
        List<Sprite> sprites = new List<Sprite>();
        string bundleUrl = "unit/" + unit.CodeName + ".unity3d";

        // Sprites cached in HeaderFooterPanel under the same bundle URL are reused, so no request
        // is made.
        if (HeaderFooterPanel.instance != null && HeaderFooterPanel.instance.LoadedIdleSprites.ContainsKey(bundleUrl))
        {
            Animations.Add("idle", this.gameObject.AddComponent<UI2DSpriteAnimation>());
            Animations["idle"].framesPerSecond = 1;
            Animations["idle"].loop = true;
            Animations["idle"].frames = new Sprite[1];
            for (int i = 0; i < HeaderFooterPanel.instance.LoadedIdleSprites[bundleUrl].Length; i++)
            {
                Animations["idle"].frames[i] = HeaderFooterPanel.instance.LoadedIdleSprites[bundleUrl][i];
            }
        }
        else
        {
            WWW www = null;
            yield return RequestHelper.SimpleWWW(bundleUrl, delegate (WWW result)
            {
                www = result;
            });

            Animations.Add("idle", this.gameObject.AddComponent<UI2DSpriteAnimation>());
            Animations["idle"].framesPerSecond = 1;
            Animations["idle"].loop = true;
            Animations["idle"].frames = new Sprite[1];
            for (int i = 0; i < 1; i++)
            {
                var req = www.assetBundle.LoadAssetAsync<Sprite>("info");
                yield return req;

                Animations["idle"].frames[i] = req.asset as Sprite;
                sprites.Add(Animations["idle"].frames[i]);
            }
            // The sprites were already taken out of the bundle, so the WWW is cleaned before the
            // result is cached.
            yield return Utils.WWWClean(www);
            if (HeaderFooterPanel.instance != null)
            {
                // Two loads of the same bundle that ran together both store it; the later one wins.
                HeaderFooterPanel.instance.LoadedIdleSprites[bundleUrl] = sprites.ToArray();
            }
        }

        cb();
    }

    public IEnumerator LoadCharacterInfo(Action cb)
    {
        // Uses the current user's character.
        yield return GameManager.instance.StartCoroutine(LoadCharacterInfo(GameManager.instance.UserObj.Character, cb));
    }
    /// <summary>
    /// Unlike LoadUnitInfo, reuses an existing "idle" component and never caches the sprite.
    /// </summary>
    public IEnumerator LoadCharacterInfo(Character character, Action cb)
    {
        string url = "character/" + character.CodeName + ".unity3d";

        WWW www = null;
        yield return RequestHelper.SimpleWWW(url, (WWW result) => { www = result; });

        if (!Animations.ContainsKey("idle"))
        {
            Animations.Add("idle", this.gameObject.AddComponent<UI2DSpriteAnimation>());
        }

        Animations["idle"].framesPerSecond = 1;
        Animations["idle"].loop = true;
        Animations["idle"].frames = new Sprite[1];
        for (int i = 0; i < 1; i++)
        {
            var req = www.assetBundle.LoadAssetAsync<Sprite>("info");
            yield return req;

            Animations["idle"].frames[i] = req.asset as Sprite;
        }

        yield return Utils.WWWClean(www);

        cb();

    }

    /// <summary>
    /// Same as the full overload with isFriend false.
    /// </summary>
    public IEnumerator SetSprite(WWW www, SpriteSheet spritesheets, bool isAlly, AudioClip _damageClip, AudioClip _deadClip, Action cb)
    {
        yield return GameManager.instance.StartCoroutine(SetSprite(www, spritesheets, isAlly, false, _damageClip, _deadClip, cb));
    }

    public IEnumerator SetSprite(WWW www, SpriteSheet spritesheets, bool isAlly, bool isFriend, AudioClip _damageClip, AudioClip _deadClip, Action cb)
    {
        damageClip = _damageClip;
        deadClip = _deadClip;

        DefaultUnitAction = "idle";

        IsAlly = isAlly;

        // skill_1 and skill_2 are always loaded. Allies add thumbnail and win, others add icon,
        // and friends also add info. The names never repeat, so Textures.Add cannot hit a
        // duplicate key.
        List<string> usedName = new List<string>();
        usedName.Add("skill_1");
        usedName.Add("skill_2");

        if (isAlly)
        {
            usedName.Add("thumbnail");
            usedName.Add("win");
        }
        else
        {
            usedName.Add("icon");
        }

        if (isFriend)
        {
            usedName.Add("info");
        }

        // A new dictionary replaces the old one, so textures from a previous unit are dropped.
        Textures = new Dictionary<string, Sprite>();

        foreach (string name in usedName)
        {

            var req = www.assetBundle.LoadAssetAsync<Sprite>(name);
            yield return req;

            Textures.Add(name, req.asset as Sprite);
        }

        // Old animation components are destroyed before the new ones are built, so no frames from
        // the last unit remain.
        Clear(true, false);

        yield return GameManager.instance.StartCoroutine(SpriteAnimationAdd(www, "idle", framesPerSecond, true, spritesheets.Idle));

        yield return GameManager.instance.StartCoroutine(SpriteAnimationAdd(www, "attack", framesPerSecond, false, spritesheets.Atk));
        // The first attack frame becomes the initial image, so MakePixelPerfect sizes the widget
        // to that frame.
        var _sprite = this.gameObject.GetComponent<UI2DSprite>();
        _sprite.sprite2D = Animations["attack"].frames[0];
        _sprite.MakePixelPerfect();
        _sprite.MarkAsChanged();
        _sprite.depth = depth;

        yield return GameManager.instance.StartCoroutine(SpriteAnimationAdd(www, "charge", framesPerSecond, true, spritesheets.Charge));
        yield return GameManager.instance.StartCoroutine(SpriteAnimationAdd(www, "dash", framesPerSecond, false, spritesheets.Dash));
        yield return GameManager.instance.StartCoroutine(SpriteAnimationAdd(www, "hit", framesPerSecond, false, spritesheets.Hit));
        yield return GameManager.instance.StartCoroutine(SpriteAnimationAdd(www, "lose", framesPerSecond, false, spritesheets.Lose));

        // Enemies outside arena and friend modes get no "win" animation, so a later
        // setAction("win") on them ends in setAction's error report.
        if (isAlly || GameManager.instance.BattleMode == "arena" || GameManager.instance.BattleMode == "friend")
        {
            yield return GameManager.instance.StartCoroutine(SpriteAnimationAdd(www, "win", framesPerSecond, true, spritesheets.Win));
        }

        setAction("idle");
        cb();
    }

    /// <summary>
    /// These overloads wrap a single name into an array and fill any missing callbacks with empty
    /// delegates.
    /// </summary>
    public IEnumerator SpriteAnimationAdd(WWW loadedWWW, string type, int framesPerSecond, bool loop, string spriteName)
    {
        yield return GameManager.instance.StartCoroutine(SpriteAnimationAdd(loadedWWW, type, framesPerSecond, loop, new[] { spriteName }, delegate () { }, delegate () { }));
    }

    public IEnumerator SpriteAnimationAdd(WWW loadedWWW, string type, int framesPerSecond, bool loop, string spriteName, Action onAnimationComplete)
    {
        yield return GameManager.instance.StartCoroutine(SpriteAnimationAdd(loadedWWW, type, framesPerSecond, loop, new[] { spriteName }, onAnimationComplete, delegate () { }));
    }

    public IEnumerator SpriteAnimationAdd(WWW loadedWWW, string type, int framesPerSecond, bool loop, string spriteName, Action onAnimationComplete, Action cb)
    {
        yield return GameManager.instance.StartCoroutine(SpriteAnimationAdd(loadedWWW, type, framesPerSecond, loop, new[] { spriteName }, onAnimationComplete, cb));
    }
    public IEnumerator SpriteAnimationAdd(WWW loadedWWW, string type, int framesPerSecond, bool loop, string[] spriteName, Action onAnimationComplete)
    {
        yield return GameManager.instance.StartCoroutine(SpriteAnimationAdd(loadedWWW, type, framesPerSecond, loop, spriteName, onAnimationComplete, delegate () { }));
    }

    public IEnumerator SpriteAnimationAdd(WWW loadedWWW, string type, int framesPerSecond, bool loop, string[] spriteName)
    {
        yield return GameManager.instance.StartCoroutine(SpriteAnimationAdd(loadedWWW, type, framesPerSecond, loop, spriteName, delegate () { }, delegate () { }));
    }

    /// <summary>
    /// An existing component for the type is reused. A new one is added with ignoreTimeScale false,
    /// so it follows Time.timeScale.
    /// </summary>
    public IEnumerator SpriteAnimationAdd(WWW loadedWWW, string type, int framesPerSecond, bool loop, string[] spriteName, Action onAnimationComplete, Action cb)
    {
        //Add Animations
        if (!Animations.ContainsKey(type))
        {
            Animations.Add(type, this.gameObject.AddComponent<UI2DSpriteAnimation>());
            Animations[type].ignoreTimeScale = false;
        }

        Animations[type].framesPerSecond = framesPerSecond;
        Animations[type].loop = loop;
        Animations[type].frames = new Sprite[spriteName.Length];
        Animations[type].OnAnimationComplete = onAnimationComplete;

        // Assets load one by one in order, so frames[i] holds spriteName[i]. cb runs only after
        // every frame is set.
        for (int i = 0; i < spriteName.Length; i++)
        {
            var req = loadedWWW.assetBundle.LoadAssetAsync<Sprite>(spriteName[i]);
            yield return req;

            Animations[type].frames[i] = req.asset as Sprite;
        }
        cb();
    }

    /// <summary>
    /// Copies into a list, sorts it, and returns a new array, so the input array is left unchanged.
    /// </summary>
    private Object[] sortByName(Object[] _objects)
    {
        List<Object> objectList = new List<Object>();
        for (int i = 0; i < _objects.Length; i++)
        {
            objectList.Add(_objects[i]);
        }
        objectList.Sort(delegate (Object x, Object y)
        {
            return SortObjectListCompleted(x, y);
        });

        Object[] acceptLastObjects = new Object[objectList.Count];
        for (int i = 0; i < objectList.Count; i++)
        {
            acceptLastObjects[i] = objectList[i];
        }

        return acceptLastObjects;
    }

    /// <summary>
    /// Splits both names on '_' and compares them segment by segment, as numbers when both segments
    /// parse and as strings when they don't. For "atk_2" and "atk_10", "atk" ties and 2 &lt; 10, so
    /// "atk_2" comes first where a plain string compare puts "atk_10" first. If all shared segments
    /// tie, as with "a_1" and "a_1_b", the whole names decide.
    /// </summary>
    private int SortObjectListCompleted(Object x, Object y)
    {
        string[] xname = x.name.Split('_');
        string[] yname = y.name.Split('_');


        int length = Mathf.Min(xname.Length, yname.Length);

        for (int i = 0; i < length; i++)
        {
            int result;
            try
            {
                result = Int32.Parse(xname[i]).CompareTo(Int32.Parse(yname[i]));
            }
            catch
            {
                result = xname[i].CompareTo(yname[i]);
            }

            if (result != 0)
            {
                return result;
            }
        }

        return x.name.CompareTo(y.name);
    }

    /*
     *
     * ACTIONS
     *
     */

    public void pauseAllAnimation()
    {
        foreach (string key in Animations.Keys)
        {
            Animations[key].Pause();
        }
    }

    public void setAction(string action)
    {
        setAction(action, null);
    }
    public void setAction(string action, AudioClip[] SFXs)
    {
        setAction(action, SFXs, 1.0f);
    }
    /// <summary>
    /// Every animation is paused first, so only the chosen one runs. Any exception, such as a
    /// missing action key, is caught and reported with the parent path and side, and currentAction
    /// then keeps its old value.
    /// </summary>
    public void setAction(string action, AudioClip[] SFXs, float vol)
    {
        pauseAllAnimation();
        try
        {
            if (SFXs != null)
            {
                SoundManager.SFX.Play(SFXs, vol);
            }

            // finishAttack waits while this flag is set. Any action other than "dash" clears it.
            if (action == "dash") isDashing = true;
            else isDashing = false;

            // The battle-wide HitSound takes priority. The unit's damageClip plays only when there
            // is no HitSound and the unit is not defending.
            if (action == "hit")
            {
                if (BattleManager.instance.HitSound != null)
                {
                    SoundManager.SFX.Play(BattleManager.instance.HitSound);
                }
                else if (damageClip != null && !isDef)
                {
                    SoundManager.SFX.Play(damageClip);
                }

                if (BattleManager.instance != null)
                {
                    BattleManager.instance.lastHitTime = Time.time;
                }

                // A running flash is stopped before a new one starts, so two fades never move the
                // parent at once.
                if (WhiteFadeCoroutine != null)
                {
                    GameManager.instance.StopCoroutine(WhiteFadeCoroutine);
                }
                WhiteFadeCoroutine = GameManager.instance.StartCoroutine(_FadeOut());

                // When defending, no hit animation plays, so every animation stays paused until
                // _FadeOut sets the default action.
                if (!isDef)
                {
                    Animations[action].Play();
                }
            }
            else if (action == "attack")
            {
                // Each attack raises the counter and starts its own finishAttack, which lowers it
                // again. Only the last one to finish returns the unit to its place.
                attackCount++;
                Animations[action].ResetToBeginning();
                Animations[action].Play();

                GameManager.instance.StartCoroutine(finishAttack());
            }
            else if (action == "lose")
            {
                // No death sound plays unless the unit has a deadClip. BattleManager's DieSound is
                // then used in its place when it is set.
                if (deadClip != null)
                {
                    if (BattleManager.instance.DieSound != null)
                    {
                        SoundManager.SFX.Play(BattleManager.instance.DieSound);
                    }
                    else
                    {
                        SoundManager.SFX.Play(deadClip);
                    }
                }

                Animations[action].Play();
            }
            else
            {
                Animations[action].Play();
            }

            currentAction = action;

        }
        catch
        {
            Utils.SendErrorToServer("cannot find  action: " + action + ",  parent: " + transform.parent.parent.name + "/" + transform.parent.name + " side: " + (IsAlly ? "Ally" : "Enemy"));
        }

    }

    IEnumerator _FadeOut()
    {
        // dir is -1 for allies, so the knockback goes the other way: an enemy moves to x-40 and an
        // ally to x+40.
        int dir = 1;
        if (IsAlly)
        {
            dir = -1;
        }

        var sprite = this.GetComponent<UI2DSprite>();

        // A defending unit is not pushed back. A defending ally shows its guard instead.
        if (!isDef)
        {
            transform.parent.localPosition = new Vector3(originalLocalPosition.x - (40 * dir), originalLocalPosition.y);
        }
        else if (IsAlly)
        {
            transform.parent.GetComponent<AllyUnit>().ShowGuard();
        }

        // Seven steps set the flash amount from 6/6 down to 0/6, which is 1.0, 0.83 and so on to
        // 0, with a short fixed wait after each.
        for (int i = 6; i >= 0; i--)
        {
            sprite.material.SetFloat("_FlashAmount", i / 6.0f);

            gameObject.SetActive(false);
            gameObject.SetActive(true);

            yield return new WaitForSeconds(0.041666668f);
        }

        setAction(DefaultUnitAction);

        // Only a unit that was pushed moves back, first to half the distance (20) and then to its
        // original position.
        if (transform.parent.localPosition != originalLocalPosition)
        {
            transform.parent.localPosition = new Vector3(originalLocalPosition.x - (20 * dir), originalLocalPosition.y);
            yield return new WaitForSeconds(0.041666668f);
            transform.parent.localPosition = originalLocalPosition;
        }

        // Setting the field to null tells setAction that no fade is running.
        WhiteFadeCoroutine = null;
    }

    IEnumerator finishAttack()
    {
        // Waits for the attack frames, counting at least 7. For example, 4 frames at 12 fps wait
        // 7/12 ≈ 0.58 s, and 10 frames wait 10/12 s.
        yield return new WaitForSeconds((float)Mathf.Max(Animations["attack"].frames.Length, 7) / (float)Animations["attack"].framesPerSecond);

        while (isDashing)
        {
            yield return null;
        }

        // Runs only when no other attack is still pending. It restores depth and, after a short
        // delay, tweens the parent home. When the tween ends it sets the default action, shows
        // Shadow and removes the TweenPosition.
        if (--attackCount <= 0)
        {
            gameObject.GetComponent<UI2DSprite>().depth = depth;
            Utils.DoNextSecs(0.041666668f, () =>
            {
                MyTween.Position(transform.parent.gameObject, originalLocalPosition, false, 3, null, () =>
                {
                    setAction(DefaultUnitAction);
                    Utils.Show(transform.parent.FindChild("Shadow").gameObject);
                    DestroyImmediate(transform.parent.gameObject.GetComponent<TweenPosition>());
                });
            });
        }
    }
}
