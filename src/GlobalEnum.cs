using SimpleJSON;

/// <summary>
/// Enums shared across the game, with their string forms.
/// </summary>
namespace GlobalEnum
{
    public enum GamePopupFullState
    {
        EVENT_SP_DETAIL,
        DAMAGE_CONTEST_DETAIL,
        LUCKY_ANNIVERSARY_DETAIL
    }

    public enum Gender
    {
        MALE,
        FEMALE
    }

    public enum Element
    {
        NONE
    }

    public static class ElementExtensions
    {
        // The element as the server writes it: lower case ("none").
        public static string AsString(Element element)
        {
            return element.ToString().ToLower();
        }
    }
}
