using System;
using UnityEngine;

/// <summary>
/// What the scripted tutorial battles share: their container and the scripted moves (an attack with
/// its sounds, particle and damage, a heal number, an animation, the reset of a unit's flash).
/// </summary>
public class TutorialBattleController : MonoBehaviour
{
    public GameObject Container;

    /// <summary>
    /// The attacker hits the target hitCount times, interval seconds apart, for damage; side ("p1",
    /// "p2") is the target's side. cb runs when the attack is over.
    /// </summary>
    // SKELETON
    public void attack(GameObject attacker, AudioClip swingClip, AudioClip hitClip, AudioClip extraClip, GameObject target, AudioClip damagedClip, AudioClip deadClip, string side, GameObject particle, int hitCount, float interval, int damage, bool isSkill, bool flag, bool isLastHit, Action cb)
    {
    }

    /// <summary>
    /// Plays the named animation ("charge" ...) of the unit.
    /// </summary>
    // SKELETON
    public void animate(GameObject unit, string animation)
    {
    }

    /// <summary>
    /// Shows the heal number over the unit of the side.
    /// </summary>
    // SKELETON
    public void healSet(GameObject unit, string side, int amount)
    {
    }

    // SKELETON
    public void resetFlash(GameObject unit)
    {
    }
}
