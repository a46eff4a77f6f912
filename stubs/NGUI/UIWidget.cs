// Stand-in for the NGUI UI library: the widgets (UIWidget, UIBasicSprite, UISprite, UI2DSprite,
// UILabel). Each keeps what it would draw in its fields (size, depth, colour and alpha, sprite name
// or sprite, text) so that a cloned prefab keeps it and the host can print it.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    private Color mColor = Color.white;
    private int mWidth = 100;
    private int mHeight = 100;
    private int mDepth;

    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;

    // How many times the widget was marked for a redraw.
    public int changeCount { get; private set; }

    // The colour, alpha included.
    public Color color
    {
        get { return mColor; }
        set { mColor = value; MarkAsChanged(); }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = Mathf.Clamp01(value);
            color = c;
        }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; MarkAsChanged(); }
    }

    // Width and height; with an aspect ratio kept, setting one side sets the other.
    public int width
    {
        get { return mWidth; }
        set
        {
            mWidth = Mathf.Max(0, value);
            if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.Max(0, Mathf.RoundToInt(mWidth / aspectRatio));
            MarkAsChanged();
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            mHeight = Mathf.Max(0, value);
            if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.Max(0, Mathf.RoundToInt(mHeight * aspectRatio));
            MarkAsChanged();
        }
    }

    public override Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public void SetDimensions(int w, int h)
    {
        mWidth = Mathf.Max(0, w);
        mHeight = Mathf.Max(0, h);
        if (h > 0) aspectRatio = (float)mWidth / mHeight;
        MarkAsChanged();
    }

    // Whether the widget would put geometry on screen: shown, enabled, and with something to draw.
    public bool hasVertices { get { return isActiveAndEnabled && HasContent(); } }

    // A plain widget is an invisible rectangle; the drawing widgets say what they draw.
    protected virtual bool HasContent() { return false; }

    // Asks for a redraw: the stand-in counts it.
    public void MarkAsChanged() { changeCount++; }

    // Snaps the widget to whole units; widgets that know their content's size take it too.
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
        transform.localScale = Vector3.one;
        MarkAsChanged();
    }

    // Two anchored edges size the widget; the anchored edges place its centre.
    protected override void OnAnchor(bool hasL, float l, bool hasR, float r, bool hasB, float b, bool hasT, float t)
    {
        Vector3 p = transform.position;
        if (hasL && hasR) { mWidth = Mathf.Max(0, Mathf.RoundToInt(r - l)); p.x = (l + r) * 0.5f; }
        else if (hasL) p.x = l + mWidth * 0.5f;
        else if (hasR) p.x = r - mWidth * 0.5f;
        if (hasB && hasT) { mHeight = Mathf.Max(0, Mathf.RoundToInt(t - b)); p.y = (b + t) * 0.5f; }
        else if (hasB) p.y = b + mHeight * 0.5f;
        else if (hasT) p.y = t - mHeight * 0.5f;
        transform.position = p;
        MarkAsChanged();
    }
}

// The sprites' common base.
public abstract class UIBasicSprite : UIWidget
{
    // The filled part for a filled sprite, 0 to 1.
    public float fillAmount = 1f;
}

// A sprite by name from the UI atlas (the stand-in keeps the name; there is no atlas).
public class UISprite : UIBasicSprite
{
    private string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; MarkAsChanged(); }
    }

    protected override bool HasContent() { return !string.IsNullOrEmpty(mSpriteName) && alpha > 0f; }
}

// A widget drawing a Unity sprite.
public class UI2DSprite : UIBasicSprite
{
    private Sprite mSprite;

    // The material the sprite is drawn with (its shader values, such as a flash amount).
    Material mMaterial = new Material();

    public Sprite sprite2D
    {
        get { return mSprite; }
        set { mSprite = value; MarkAsChanged(); }
    }

    public Material material { get { return mMaterial; } set { mMaterial = value; } }

    protected override bool HasContent() { return mSprite != null && alpha > 0f; }

    // Takes the sprite's own size.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mSprite == null) return;
        SetDimensions(Mathf.RoundToInt(mSprite.rect.width), Mathf.RoundToInt(mSprite.rect.height));
    }
}

// A text label.
public class UILabel : UIWidget
{
    private string mText = "";
    private string mProcessedText = "";
    bool mBold;

    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
    public int fontSize = 16;
    public Color effectColor = Color.black;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            mProcessedText = mBold && mText.Length > 0 ? "[b]" + mText + "[/b]" : mText;
            MarkAsChanged();
        }
    }

    // Bold for the whole text; like the label's other markup it is applied when the text is set.
    public bool BBCodeBold { get { return mBold; } set { mBold = value; } }

    // The text as the label draws it, markup included.
    public string processedText { get { return mProcessedText; } }

    protected override bool HasContent() { return mText.Length > 0 && alpha > 0f; }
}
