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
    public UISprite Shadow;
    public GameObject Guard;
    public UIGrid StatusGrid;

    /// <summary>
    /// How tall the unit stands; effects over it are raised by this much.
    /// </summary>
    [HideInInspector] public float Height;

    public void HealSet(int amount)
    {
        BattleManager.instance.LabelSet(transform, "+" + amount, "heal_hp+");
    }

    public void ParticleSet(GameObject particle, Vector2 offset)
    {
        ParticleSet(particle, offset, null, true);
    }

    /// <summary>
    /// Plays the particle over the unit at the offset; cb gets the spawned particle. The flag tells
    /// whether the particle goes away by itself once played (after a second); a missing particle
    /// (particles off) spawns nothing.
    /// </summary>
    public void ParticleSet(GameObject particle, Vector2 offset, Action<GameObject> cb, bool autoDestroy)
    {
        if (particle == null) return;
        GameObject go = (GameObject)Instantiate(particle);
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(offset.x, offset.y);
        if (autoDestroy) Destroy(go, 1f);
        if (cb != null) cb(go);
    }

    /// <summary>
    /// The shadow's size: "small", "mid" or "big".
    /// </summary>
    public void SetShadow(string size)
    {
        Shadow.spriteName = "battle_shadow_" + size;
    }

    /// <summary>
    /// The guard shield flashes up over the unit for half a second.
    /// </summary>
    public void ShowGuard()
    {
        Utils.Show(Guard);
        Utils.DoNextSecs(0.5f, () => { if (Guard != null) Utils.Hide(Guard); });
    }

    /// <summary>
    /// A status icon ("status_" + name) joins the unit's row of icons, once per status.
    /// </summary>
    public void StatusAdd(string status)
    {
        if (StatusGrid.transform.FindChild(status) != null) return;
        GameObject icon = new GameObject(status);
        icon.AddComponent<UISprite>().spriteName = "status_" + status;
        StatusGrid.AddChild(icon.transform);
        StatusGrid.Reposition();
    }

    public void StatusRemove(string status)
    {
        Transform icon = StatusGrid.transform.FindChild(status);
        if (icon == null) return;
        DestroyImmediate(icon.gameObject);
        StatusGrid.Reposition();
    }
}
