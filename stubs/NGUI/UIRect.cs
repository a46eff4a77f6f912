// Stand-in for the NGUI UI library: UIRect (the anchored rectangle under widgets and panels), UIPanel,
// UIRoot and UIDrawCall. Anchors place and size the rectangle from the edges of their targets; a
// target whose size is known (a widget, a panel, the root's screen) counts, a bare transform is left
// alone, since the stand-in has no geometry for it.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

    // One edge's anchor: a point at 'relative' (0 = left or bottom, 1 = right or top) along the
    // target's rectangle, moved by 'absolute' units.
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
        internal UIRect owner;

        public AnchorPoint() { }

        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            Set(relative, absolute);
        }

        internal AnchorPoint CopyFor(UIRect newOwner)
        {
            return new AnchorPoint { target = target, relative = relative, absolute = absolute, owner = newOwner };
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);
    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    protected UIRect() { OwnAnchors(); }

    // A clone made by Instantiate starts with the original's anchor objects; it takes copies, so
    // setting its anchors leaves the original alone.
    void OwnAnchors()
    {
        if (leftAnchor.owner != this) leftAnchor = leftAnchor.owner == null ? Claim(leftAnchor) : leftAnchor.CopyFor(this);
        if (rightAnchor.owner != this) rightAnchor = rightAnchor.owner == null ? Claim(rightAnchor) : rightAnchor.CopyFor(this);
        if (bottomAnchor.owner != this) bottomAnchor = bottomAnchor.owner == null ? Claim(bottomAnchor) : bottomAnchor.CopyFor(this);
        if (topAnchor.owner != this) topAnchor = topAnchor.owner == null ? Claim(topAnchor) : topAnchor.CopyFor(this);
    }

    AnchorPoint Claim(AnchorPoint a)
    {
        a.owner = this;
        return a;
    }

    public abstract float alpha { get; set; }

    // The rectangle's size, which anchoring to this rect measures against.
    public abstract Vector2 localSize { get; }

    public bool isAnchored
    {
        get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
    }

    // The nearest widget or panel above this one. A rect with none above it gets a panel on its
    // root object, as a widget always lives under a panel.
    public UIRect parent
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect r = t.GetComponent<UIRect>();
                if (r != null) return r;
            }
            Transform root = transform.root;
            return root == transform ? null : root.gameObject.AddComponent<UIPanel>();
        }
    }

    // Anchors all four edges to the target's edges.
    public void SetAnchor(GameObject go) { SetAnchor(go, 0, 0, 0, 0); }

    // Anchors all four edges to the target's edges, each moved by its offset, and applies them.
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        OwnAnchors();
        Transform t = go != null ? go.transform : null;
        leftAnchor.Set(t, 0f, left);
        rightAnchor.Set(t, 1f, right);
        bottomAnchor.Set(t, 0f, bottom);
        topAnchor.Set(t, 1f, top);
        UpdateAnchors();
    }

    public void ResetAndUpdateAnchors()
    {
        OwnAnchors();
        UpdateAnchors();
    }

    // Places (and for two anchored edges, sizes) the rectangle from the anchored edges.
    public void UpdateAnchors()
    {
        OwnAnchors();
        float l, r, b, t;
        bool hasL = Edge(leftAnchor, true, out l);
        bool hasR = Edge(rightAnchor, true, out r);
        bool hasB = Edge(bottomAnchor, false, out b);
        bool hasT = Edge(topAnchor, false, out t);
        if (hasL || hasR || hasB || hasT) OnAnchor(hasL, l, hasR, r, hasB, b, hasT, t);
    }

    // The world coordinate of an anchored edge, when its target's size is known.
    bool Edge(AnchorPoint a, bool horizontal, out float world)
    {
        world = 0f;
        if (a.target == null || a.target.IsChildOf(transform)) return false;
        Vector2 size;
        if (!SizeOf(a.target, out size)) return false;
        float extent = horizontal ? size.x : size.y;
        Vector3 p = a.target.position;
        world = (horizontal ? p.x : p.y) - extent * 0.5f + a.relative * extent + a.absolute;
        return true;
    }

    static bool SizeOf(Transform t, out Vector2 size)
    {
        size = Vector2.zero;
        UIRect r = t.GetComponent<UIRect>();
        if (r != null) { size = r.localSize; return true; }
        UIRoot root = t.GetComponent<UIRoot>();
        if (root != null) { size = new Vector2(root.manualWidth, root.manualHeight); return true; }
        return false;
    }

    // Applies the anchored edges (world coordinates); an edge without an anchor has has* false.
    protected abstract void OnAnchor(bool hasL, float l, bool hasR, float r, bool hasB, float b, bool hasT, float t);

    protected virtual void OnEnable()
    {
        OwnAnchors();
        if (updateAnchors == AnchorUpdate.OnEnable && isAnchored) UpdateAnchors();
    }

    protected virtual void Start()
    {
        if (updateAnchors == AnchorUpdate.OnStart && isAnchored) UpdateAnchors();
    }

    protected virtual void Update()
    {
        if (updateAnchors == AnchorUpdate.OnUpdate && isAnchored) UpdateAnchors();
    }
}

// The top of an NGUI hierarchy: the virtual screen that the UI is laid out on.
public class UIRoot : MonoBehaviour
{
    public int manualWidth = Screen.width;
    public int manualHeight = Screen.height;
}

// A panel: draws the widgets below it, with its own depth, alpha and (clipping) size.
public class UIPanel : UIRect
{
    int mDepth;
    float mAlpha = 1f;
    float mWidth = Screen.width;
    float mHeight = Screen.height;

    public int sortingOrder;

    // The scroll offset of the clipped region, moved by a scroll view.
    public Vector2 clipOffset;

    public int depth { get { return mDepth; } set { mDepth = value; } }

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public float width { get { return mWidth; } set { mWidth = Mathf.Max(0f, value); } }

    public float height { get { return mHeight; } set { mHeight = Mathf.Max(0f, value); } }

    public override Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    // Anchors size the panel's region; the panel's transform stays where it is.
    protected override void OnAnchor(bool hasL, float l, bool hasR, float r, bool hasB, float b, bool hasT, float t)
    {
        if (hasL && hasR) width = r - l;
        if (hasB && hasT) height = t - b;
    }
}

// A batch of geometry NGUI hands to the renderer. The stand-in draws nothing, so draw calls exist
// only where something adds one; ReleaseInactive removes those whose objects are hidden.
public class UIDrawCall : MonoBehaviour
{
    public static void ReleaseInactive()
    {
        foreach (GameObject go in Engine.AllSceneObjects())
        {
            if (go.activeInHierarchy) continue;
            foreach (UIDrawCall dc in go.GetComponents<UIDrawCall>()) Destroy(dc.gameObject);
        }
    }
}
