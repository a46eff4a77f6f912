using UnityEngine;

/// <summary>
/// Keeps the widget it sits on at a fixed width to height ratio (the cutscene container is 2:3):
/// the width follows the height.
/// </summary>
public class ContainerAdjust : MonoBehaviour
{
    public int forceWidthRatio;
    public int forceHeightRatio;

    void Start()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget == null || forceWidthRatio <= 0 || forceHeightRatio <= 0)
            return;
        widget.aspectRatio = forceWidthRatio / (float)forceHeightRatio;
        widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        widget.width = Mathf.RoundToInt(widget.height * widget.aspectRatio);
    }
}
