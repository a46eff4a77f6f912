/*
 * Sets EventName before base.OnEnable runs, then shows the battle item container.
 */
using UnityEngine;

public class BattleTestOpenItem : BattleTestEventNoArgAbstract
{
    protected override void OnEnable()
    {
        EventName = "OpenItem";
        base.OnEnable();
        BattleManager.instance.ShowItemContainer();
    }
}
