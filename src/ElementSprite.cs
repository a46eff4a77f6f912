using GlobalEnum;

/// <summary>
/// Sprites of an element. In the global namespace so that element.Border() needs no using.
/// </summary>
public static class ElementSprite
{
    /// <summary>
    /// The icon border sprite of an element, e.g. "border_fire".
    /// </summary>
    public static string Border(this Element element)
    {
        return "border_" + ElementExtensions.AsString(element);
    }
}
