using System;
using UnityEngine;

/// <summary>
/// A unit of the player's side on the battle field: its status effects, heal numbers, particles
/// and shadow, and the unit card (DragUnit) the player drags to act with it.
/// </summary>
public class AllyUnit : MonoBehaviour
{
    /// <summary>
    /// The unit's card in the bottom bar; its Block covers it while the unit cannot act.
    /// </summary>
    public DragableUnit DragUnit;

    /// <summary>
    /// How tall the unit stands; effects over it are raised by this much.
    /// </summary>
    [HideInInspector] public float Height;

    // SKELETON
    public void HealSet(int amount)
    {
    }

    public void ParticleSet(GameObject particle, Vector2 offset)
    {
        ParticleSet(particle, offset, null, true);
    }

    /// <summary>
    /// Plays the particle over the unit at the offset; cb gets the spawned particle. The flag tells
    /// whether the particle goes away by itself once played.
    /// </summary>
    // SKELETON
    public void ParticleSet(GameObject particle, Vector2 offset, Action<GameObject> cb, bool autoDestroy)
    {
    }

    /// <summary>
    /// The shadow's size: "small", "mid" or "big".
    /// </summary>
    // SKELETON
    public void SetShadow(string size)
    {
    }

    // SKELETON
    public void ShowGuard()
    {
    }

    // SKELETON
    public void StatusAdd(string status)
    {
    }

    // SKELETON
    public void StatusRemove(string status)
    {
    }
}
