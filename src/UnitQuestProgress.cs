/// <summary>
/// Holds a unit's quest progress read from JSON and picks a gem sprite from it. Max 3 with Current
/// 1 gives "unitquestgem_3_1", while a Max of 0 or less clears the sprite name.
/// </summary>
public class UnitQuestProgress
{
    //	variable
    public int ID;
    public int Current;
    public int Max;
	public int CurrentTier;
	public int MaxTier;

    public UnitQuestProgress(SimpleJSON.JSONNode data)
    {
        ID = data["id"].AsInt;
        Current = data["current"].AsInt;
        Max = data["max"].AsInt;
		CurrentTier = data["tier"].AsInt;
		MaxTier = data["tier_max"].AsInt;
    }

    /// <summary>
    /// Gemの状態を書き換える
    /// </summary>
    public void setQuestGem(UISprite img)
    {
        if (Max > 0)
            img.spriteName = "unitquestgem_" + Max + "_" + Current;
        else
            img.spriteName = null;
    }
}
