using UnityEngine;

/// <summary>
/// The look of a floating battle number: text colour, gradient top and bottom, and font size.
/// </summary>
public class LabelTheme
{
    public Color Color;
    public Color GradientTop;
    public Color GradientBottom;
    public int FontSize;

    public LabelTheme(Color color, Color gradientTop, Color gradientBottom, int fontSize)
    {
        Color = color;
        GradientTop = gradientTop;
        GradientBottom = gradientBottom;
        FontSize = fontSize;
    }
}
