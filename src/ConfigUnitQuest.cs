using SimpleJSON;

/// <summary>
/// The unit quest settings for one rarity: AP cost, battles and number of tiers.
/// </summary>
public class ConfigUnitQuest
{
    public int AP;
    public int Battle;
    public int Tier;

    public ConfigUnitQuest(JSONNode data)
    {
        AP = data["ap"].AsInt;
        Battle = data["battle"].AsInt;
        Tier = data["tier"].AsInt;
    }
}
