// Stand-in for the NGUI UI library: layout and scrolling (UIGrid, UITable, UIScrollView,
// UIDragScrollView, UICenterOnChild). Reposition sets each child's localPosition from its index and
// the cell or widget sizes; scrolling moves the scroll view and its panel's offset.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Children in cells of cellWidth by cellHeight, left to right and top to bottom (Horizontal), or top
// to bottom and left to right (Vertical), maxPerLine to a line (0 = one line).
public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    // Hidden children take no cell.
    public bool hideInactive = true;

    // Set to lay the grid out on its next Update.
    public bool repositionNow;

    // The children in layout order: hidden ones left out (with hideInactive), sorted by name with
    // Alphabetic, else in sibling order.
    public List<Transform> GetChildList() { return NGUILayout.Children(transform, hideInactive, sorting == Sorting.Alphabetic); }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    // Puts the child under the grid and lays the grid out.
    public void AddChild(Transform child)
    {
        if (child == null) return;
        child.SetParent(transform, false);
        Reposition();
    }

    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int place = maxPerLine > 0 ? i % maxPerLine : i;
            float x = arrangement == Arrangement.Horizontal ? place * cellWidth : line * cellWidth;
            float y = arrangement == Arrangement.Horizontal ? -line * cellHeight : -place * cellHeight;
            Transform t = list[i];
            t.localPosition = new Vector3(x, y, t.localPosition.z);
        }
    }

    void Start() { Reposition(); }

    void Update() { if (repositionNow) Reposition(); }
}

// Children in rows of 'columns' (0 = one row), each column as wide as its widest child and each row
// as tall as its tallest, with padding around every cell; rows go Down (or Up) from the table.
public class UITable : UIWidgetContainer
{
    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic }

    public int columns;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public bool hideInactive = true;
    public Vector2 padding = Vector2.zero;
    public bool repositionNow;

    public List<Transform> GetChildList() { return NGUILayout.Children(transform, hideInactive, sorting == Sorting.Alphabetic); }

    // Puts the child under the table and lays the table out.
    public void AddChild(Transform child)
    {
        if (child == null) return;
        child.SetParent(transform, false);
        Reposition();
    }

    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        if (list.Count == 0) return;
        int cols = columns > 0 ? columns : list.Count;
        int rows = (list.Count + cols - 1) / cols;
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        Vector2[] sizes = new Vector2[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            sizes[i] = NGUILayout.SizeOf(list[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], sizes[i].x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], sizes[i].y);
        }
        for (int i = 0; i < list.Count; i++)
        {
            int c = i % cols, r = i / cols;
            float left = 0f, top = 0f;
            for (int k = 0; k < c; k++) left += colWidth[k] + padding.x * 2f;
            for (int k = 0; k < r; k++) top += rowHeight[k] + padding.y * 2f;
            float x = left + padding.x + sizes[i].x * 0.5f;
            float y = top + padding.y + sizes[i].y * 0.5f;
            Transform t = list[i];
            t.localPosition = new Vector3(x, direction == Direction.Down ? -y : y, t.localPosition.z);
        }
    }

    void Start() { Reposition(); }

    void Update() { if (repositionNow) Reposition(); }
}

static class NGUILayout
{
    internal static List<Transform> Children(Transform parent, bool hideInactive, bool byName)
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform child in parent)
            if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
        return byName ? list.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList() : list;
    }

    // A child's size: its widget's, scaled by the child's scale; nothing for a bare object.
    internal static Vector2 SizeOf(Transform t)
    {
        UIWidget w = t.GetComponent<UIWidget>();
        if (w == null) return Vector2.zero;
        return new Vector2(w.width * t.localScale.x, w.height * t.localScale.y);
    }
}

// A clipped view whose content is dragged; its panel is the clipped region.
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    [HideInInspector] public UICenterOnChild centerOnChild;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;

    Vector3 mStart;
    bool mHasStart;

    // The panel on this object, added if it has none (a scroll view always has one).
    public UIPanel panel
    {
        get
        {
            UIPanel p = GetComponent<UIPanel>();
            return p != null ? p : gameObject.AddComponent<UIPanel>();
        }
    }

    void Awake() { Remember(); }

    void Remember()
    {
        if (mHasStart) return;
        mStart = transform.localPosition;
        mHasStart = true;
    }

    // Back to the start of the content: the view's first position, the panel's offset cleared.
    public void ResetPosition()
    {
        Remember();
        transform.localPosition = mStart;
        panel.clipOffset = Vector2.zero;
    }

    // Scrolls by delta: the view moves and the panel's region moves the other way, so the content
    // slides within a region that stays on screen.
    public void MoveRelative(Vector3 delta)
    {
        Remember();
        transform.localPosition = transform.localPosition + delta;
        UIPanel p = panel;
        p.clipOffset = new Vector2(p.clipOffset.x - delta.x, p.clipOffset.y - delta.y);
    }

    // A drag by the player: onDragStarted, the move along the allowed axes, onDragFinished.
    public void Drag(Vector2 delta)
    {
        if (onDragStarted != null) onDragStarted();
        if (movement == Movement.Horizontal) delta.y = 0f;
        else if (movement == Movement.Vertical) delta.x = 0f;
        MoveRelative(new Vector3(delta.x, delta.y, 0f));
        if (onDragFinished != null) onDragFinished();
    }
}

// Lets a child of a scroll view drag the view; the view is found above it when not set.
public class UIDragScrollView : MonoBehaviour
{
    [HideInInspector] public UIScrollView scrollView;

    void Start()
    {
        if (scrollView == null) scrollView = GetComponentInParent<UIScrollView>();
    }
}

// Centres a scroll view on one of its children.
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    GameObject mCentered;

    public GameObject centeredObject { get { return mCentered; } }

    // Scrolls the view above (if any) so the target sits in the middle of its panel, then tells
    // onCenter.
    public void CenterOn(Transform target)
    {
        if (target == null) return;
        UIScrollView view = GetComponentInParent<UIScrollView>();
        if (view != null)
        {
            UIPanel p = view.panel;
            Vector3 inView = target.position - view.transform.position;
            view.MoveRelative(new Vector3(p.clipOffset.x - inView.x, p.clipOffset.y - inView.y, 0f));
        }
        mCentered = target.gameObject;
        if (onCenter != null) onCenter(mCentered);
    }
}
