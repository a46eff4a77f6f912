// Stand-in for the NGUI UI library: the input controls (UIButtonColor, UIButton, UIProgressBar,
// UISlider, UIInput, UIToggle). Each keeps its state and runs its EventDelegate lists when it changes;
// the host's tap runs UIButton.onClick itself.
using System.Collections.Generic;
using UnityEngine;

// The base of NGUI's controls and layout containers.
public abstract class UIWidgetContainer : MonoBehaviour { }

// A control tinted by its state: the widget of tweenTarget (this object when none) takes the state's
// colour.
public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    [HideInInspector] public GameObject tweenTarget;
    public Color hover = new Color(0.88f, 0.78f, 0.59f);
    public Color pressed = new Color(0.72f, 0.64f, 0.48f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    State mState = State.Normal;
    Color mDefaultColor = Color.white;
    bool mHasDefault;

    public State state { get { return mState; } set { SetState(value, false); } }

    // The Normal colour: the widget's own colour when the control first changed state.
    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set { mDefaultColor = value; mHasDefault = true; }
    }

    protected GameObject target { get { return tweenTarget != null ? tweenTarget : gameObject; } }

    void Init()
    {
        if (mHasDefault) return;
        UIWidget w = target.GetComponent<UIWidget>();
        if (w != null) mDefaultColor = w.color;
        mHasDefault = true;
    }

    public Color ColorFor(State s)
    {
        switch (s)
        {
            case State.Hover: return hover;
            case State.Pressed: return pressed;
            case State.Disabled: return disabledColor;
            default: return defaultColor;
        }
    }

    // Shows the state (the stand-in has no fades, so 'instant' or not the colour is set at once).
    public virtual void SetState(State state, bool instant)
    {
        Init();
        mState = state;
        UIWidget w = target.GetComponent<UIWidget>();
        if (w != null) w.color = ColorFor(state);
    }
}

// A button: onClick runs on a tap while it is enabled; each state may show its own sprite.
public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    bool mEnabled = true;
    string mSavedNormal;

    // Enabled means the component is on and the collider takes taps (a button without a collider
    // keeps the flag itself). Setting it also shows Normal or Disabled.
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider c = GetComponent<Collider>();
            return c != null ? c.enabled : mEnabled;
        }
        set
        {
            mEnabled = value;
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    string SpriteFor(State s)
    {
        switch (s)
        {
            case State.Hover: return hoverSprite;
            case State.Pressed: return pressedSprite;
            case State.Disabled: return disabledSprite;
            default: return normalSprite;
        }
    }

    // Swaps the sprite for the state; back in Normal the sprite shown before comes back unless
    // normalSprite names one.
    public override void SetState(State state, bool instant)
    {
        State before = this.state;
        base.SetState(state, instant);
        UISprite sprite = target.GetComponent<UISprite>();
        if (sprite == null) return;
        string name = SpriteFor(state);
        if (state == State.Normal)
        {
            if (string.IsNullOrEmpty(name)) name = mSavedNormal;
        }
        else if (before == State.Normal && !string.IsNullOrEmpty(name))
        {
            mSavedNormal = sprite.spriteName;
        }
        if (!string.IsNullOrEmpty(name)) sprite.spriteName = name;
    }
}

// A bar showing a value from 0 to 1; with numberOfSteps above 1 the value snaps to that many stops.
public class UIProgressBar : UIWidgetContainer
{
    public delegate void OnDragFinished();

    // The bar whose onChange is running.
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnDragFinished onDragFinished;
    public int numberOfSteps;

    float mValue = 1f;

    public float value
    {
        get { return Snap(mValue); }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp01(value);
            if (this.value == before) return;
            UIProgressBar previous = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = previous; }
        }
    }

    float Snap(float v)
    {
        if (numberOfSteps <= 1) return v;
        return Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
    }

    // A drag of the thumb that lets go at this value: the value is set, then onDragFinished runs.
    public void DragTo(float v)
    {
        value = v;
        if (onDragFinished != null) onDragFinished();
    }
}

// A progress bar the player drags; it behaves as its base.
public class UISlider : UIProgressBar { }

// A text field: value shows in its label; Submit runs onSubmit.
public class UIInput : MonoBehaviour
{
    // The input whose onSubmit or onChange is running.
    public static UIInput current;

    public UILabel label;
    public int characterLimit;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (label != null) label.text = v;
            if (v == mValue) return;
            mValue = v;
            Run(onChange);
        }
    }

    public void Submit() { Run(onSubmit); }

    void Run(List<EventDelegate> list)
    {
        UIInput previous = current;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = previous; }
    }
}

// An on/off control; onChange runs when it switches.
public class UIToggle : UIWidgetContainer
{
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            mValue = value;
            UIToggle previous = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = previous; }
        }
    }
}
