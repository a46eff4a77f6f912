using UnityEngine;

/// <summary>
/// The notice of the new units won in a battle, shown one after another: a tap shows the next,
/// and the panel closes after the last.
/// </summary>
public class NewUnitPanel : MonoBehaviour
{
    public static NewUnitPanel instance;

    public UI2DSprite Image;
    public UILabel NameLabel;
    public UISprite Star;

    int current;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Shows the first of the new units.
    /// </summary>
    public void RenderFirst()
    {
        current = 0;
        Render();
    }

    void OnClick()
    {
        current++;
        Render();
    }

    void Render()
    {
        if (current >= BattleManager.instance.CurrentUnits.List.Count)
        {
            Utils.Hide(gameObject);
            return;
        }
        UnitData unit = GameManager.instance.UnitData.get(BattleManager.instance.CurrentUnits.List[current].ID);
        Utils.Show(gameObject);
        NameLabel.text = unit.Name;
        Star.spriteName = "star_" + unit.Rarity;
        Image.sprite2D = IconManager.instance.Get(unit.CodeName, "unit");
    }
}
