using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// What the scripted tutorial battles share: their container and the scripted moves (an attack with
/// its sounds, particle and damage, a heal number, an animation, the reset of a unit's flash). A
/// unit is a battle unit's object (AllyUnit or EnemyUnit) whose sprite child plays the animations;
/// a unit whose sprites are not loaded keeps still, the rest of a move still plays.
/// </summary>
public class TutorialBattleController : MonoBehaviour
{
    public GameObject Container;

    /// <summary>
    /// Seconds from the attacker's swing to its first hit.
    /// </summary>
    const float SwingTime = 0.25f;

    /// <summary>
    /// The attacker swings, then hits the target hitCount times, interval seconds apart: each hit
    /// plays a hit clip (hitClip and hitClip2 take turns when both are given), the particle over the
    /// target, turned towards the side ("p1", "p2") the target stands on, and the damage number
    /// over it. A guarding target shows its guard and takes a weak number without its damaged
    /// clip; a skill's numbers are strong. With kill the target falls after the last hit's flash,
    /// with its dead clip. cb runs at the last hit.
    /// </summary>
    public void attack(GameObject attacker, AudioClip swingClip, AudioClip hitClip, AudioClip hitClip2, GameObject target, AudioClip damagedClip, AudioClip deadClip, string side, GameObject particle, int hitCount, float interval, int damage, bool kill, bool guard, bool skill, Action cb)
    {
        Play(swingClip);
        animate(attacker, "attack");
        for (int i = 0; i < hitCount; i++)
        {
            AudioClip clip = i % 2 == 1 && hitClip2 != null ? hitClip2 : hitClip;
            bool last = i == hitCount - 1;
            Utils.DoNextSecs(SwingTime + i * interval, () =>
            {
                if (target == null) return;
                Play(clip);
                Hit(target, side, particle, damage, guard, skill);
                Play(guard ? null : damagedClip);
                if (!last) return;
                if (kill) StartCoroutine(Fall(target, deadClip));
                if (cb != null) cb();
            });
        }
    }

    void Hit(GameObject target, string side, GameObject particle, int damage, bool guard, bool skill)
    {
        if (particle != null)
        {
            GameObject effect = (GameObject)Instantiate(particle);
            effect.transform.parent = target.transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = new Vector3(side == "p1" ? -1f : 1f, 1f, 1f);
            Destroy(effect, 1f);
        }
        SpriteHelper sprite = Sprite(target, "hit");
        if (sprite != null)
        {
            sprite.isDef = guard;
            sprite.setAction("hit");
        }
        else if (guard && target.GetComponent<AllyUnit>() != null)
        {
            target.GetComponent<AllyUnit>().ShowGuard();
        }
        BattleManager.instance.LabelSet(target.transform, damage.ToString(), guard ? "damage_weak_normal" : skill ? "damage_strong_normal" : "damage_normal_normal");
    }

    /// <summary>
    /// The target falls once the killing hit's flash is over, which would set it back to idle.
    /// </summary>
    IEnumerator Fall(GameObject target, AudioClip deadClip)
    {
        SpriteHelper sprite = Sprite(target, "lose");
        while (sprite != null && sprite.WhiteFadeCoroutine != null)
            yield return null;
        Play(deadClip);
        animate(target, "lose");
    }

    static void Play(AudioClip clip)
    {
        if (clip != null) SoundManager.SFX.Play(clip, false);
    }

    /// <summary>
    /// Plays the named animation ("attack", "hit", "charge", "lose" ...) of the unit.
    /// </summary>
    public void animate(GameObject unit, string animation)
    {
        SpriteHelper sprite = Sprite(unit, animation);
        if (sprite != null) sprite.setAction(animation);
    }

    /// <summary>
    /// The unit's sprite when its sprites are loaded with that animation, else null.
    /// </summary>
    static SpriteHelper Sprite(GameObject unit, string animation)
    {
        SpriteHelper sprite = unit.GetComponentInChildren<SpriteHelper>(true);
        return sprite != null && sprite.Animations.ContainsKey(animation) ? sprite : null;
    }

    /// <summary>
    /// Shows the heal number over the unit; side is the side it stands on ("p1" heals through
    /// its ally unit).
    /// </summary>
    public void healSet(GameObject unit, string side, int amount)
    {
        if (side == "p1")
            unit.GetComponent<AllyUnit>().HealSet(amount);
        else
            BattleManager.instance.LabelSet(unit.transform, "+" + amount, "heal_hp+");
    }

    /// <summary>
    /// Clears the white flash of the unit's sprites, as left by a hit.
    /// </summary>
    public void resetFlash(GameObject unit)
    {
        foreach (UI2DSprite sprite in unit.GetComponentsInChildren<UI2DSprite>(true))
            sprite.material.SetFloat("_FlashAmount", 0f);
    }
}
