using SimpleJSON;
using GlobalEnum;

/// <summary>
/// One row of the race table: its name and element.
/// </summary>
public class RaceData
{
    public string Name;
    public Element Element;

    public RaceData(JSONNode data)
    {
        Name = data["name"].AsString;
        Element = data["element"] == null ? Element.NONE : (Element)System.Enum.Parse(typeof(Element), data["element"].AsString, true);
    }

    /// <summary>A portrait border takes the race's element border.</summary>
    public void SetBorder(UISprite border)
    {
        border.spriteName = Element.Border();
    }
}
