using UnityEngine;
using SimpleJSON;

/// <summary>
/// One player in a ranking list (prefab Main/Arena/RankingRow): rank, name, score, and the
/// player's character with its border and level.
/// </summary>
public class RankingRow : MonoBehaviour
{
    public UISprite Border;
    public UILabel CharacterLevelLabel;
    public UI2DSprite Image;

    /// <summary>
    /// The player's ranking entry, the kind of ranking ("damage_contest", "event_sp") and the rank,
    /// from 1.
    /// </summary>
    // SKELETON
    public void SetInfo(JSONNode data, string type, int rank)
    {
    }
}
