using UnityEngine;
using SimpleJSON;

/// <summary>
/// One player in a ranking list (prefab Main/Arena/RankingRow): rank, name, score, and the
/// player's character with its border and level.
/// </summary>
public class RankingRow : MonoBehaviour
{
    public UILabel RankLabel;
    public UILabel NameLabel;
    public UILabel ScoreLabel;
    public UISprite Border;
    public UILabel CharacterLevelLabel;
    public UI2DSprite Image;

    /// <summary>
    /// The player's ranking entry ("nick", "score"), the kind of ranking ("damage_contest",
    /// "event_sp"), whose score label it takes, and the rank, from 1.
    /// </summary>
    public void SetInfo(JSONNode data, string type, int rank)
    {
        RankLabel.text = rank.ToString();
        NameLabel.text = data["nick"].AsString;
        ScoreLabel.text = Localization.Get(type + "_ranking_score", data["score"].AsInt.ToString("n0"));
    }
}
