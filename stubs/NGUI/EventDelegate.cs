// Stand-in for the NGUI UI library: EventDelegate (a callback, or a method named on a script with
// parameter slots filled before the call) and UIEventListener (per-object input delegates that the
// host's tap calls).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    // One argument slot of a named-method delegate.
    public class Parameter
    {
        public object value;
        public Type expectedType = typeof(void);

        public Parameter() { }

        public Parameter(object value) { this.value = value; }
    }

    MonoBehaviour mTarget;
    string mMethodName;
    Callback mCallback;
    MethodInfo mMethod;
    Parameter[] mParameters;

    public EventDelegate() { }

    public EventDelegate(Callback call) { Set(call); }

    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target { get { return mTarget; } }

    public string methodName { get { return mMethodName; } }

    // The argument slots of the named method, one per parameter it declares; null for a callback.
    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null && mCallback == null && Resolve()) mParameters = NewSlots(mMethod);
            return mParameters;
        }
    }

    public bool isValid
    {
        get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
    }

    public void Set(Callback call)
    {
        Clear();
        mCallback = call;
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
    }

    public void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mCallback = null;
        mMethod = null;
        mParameters = null;
    }

    static Parameter[] NewSlots(MethodInfo m)
    {
        ParameterInfo[] infos = m.GetParameters();
        Parameter[] slots = new Parameter[infos.Length];
        for (int i = 0; i < infos.Length; i++) slots[i] = new Parameter { expectedType = infos[i].ParameterType };
        return slots;
    }

    // Finds the named instance method on the target's class or its bases.
    bool Resolve()
    {
        if (mMethod != null) return true;
        if (ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName)) return false;
        for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name == mMethodName) { mMethod = m; break; }
            }
        }
        return mMethod != null;
    }

    // Runs the callback, or the named method with the parameter slots as its arguments. Answers
    // false when there is nothing to run (no callback, a destroyed target, an unknown method).
    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
        if (!Resolve())
        {
            Debug.LogError("EventDelegate: " + mTarget.GetType().Name + " has no method " + mMethodName);
            return false;
        }
        Parameter[] slots = parameters;
        ParameterInfo[] infos = mMethod.GetParameters();
        object[] args = new object[infos.Length];
        for (int i = 0; i < infos.Length; i++)
        {
            object v = slots != null && i < slots.Length && slots[i] != null ? slots[i].value : null;
            Type pt = infos[i].ParameterType;
            if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
            else if (v != null && !pt.IsInstanceOfType(v) && v is IConvertible && typeof(IConvertible).IsAssignableFrom(pt)) v = Convert.ChangeType(v, pt);
            args[i] = v;
        }
        try
        {
            object result = mMethod.Invoke(mTarget, args);
            if (result is System.Collections.IEnumerator) mTarget.StartCoroutine((System.Collections.IEnumerator)result);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }

    bool SameAs(EventDelegate other)
    {
        if (other == null) return false;
        if (mCallback != null) return mCallback.Equals(other.mCallback);
        return other.mCallback == null && ReferenceEquals(mTarget, other.mTarget) && mMethodName == other.mMethodName;
    }

    // Runs every delegate of the list in order. A delegate that changes the list (clears it, adds
    // to it) is honoured by walking it by index.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++)
            if (list[i] != null) list[i].Execute();
    }

    // The list then holds only this callback.
    public static void Set(List<EventDelegate> list, Callback callback) { Set(list, new EventDelegate(callback)); }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        list.Clear();
        list.Add(del);
    }

    // Adds the callback unless the list already holds it.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        Add(list, del);
        return list.Find(d => d != null && d.SameAs(del));
    }

    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null || del == null) return;
        if (list.Exists(d => d != null && d.SameAs(del))) return;
        list.Add(del);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback) { return Remove(list, new EventDelegate(callback)); }

    public static bool Remove(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null || del == null) return false;
        return list.RemoveAll(d => d != null && (d == del || d.SameAs(del))) > 0;
    }
}

// Input delegates of one object. The host's tap calls onClick(go) itself; the other delegates are
// there for scripts that hook presses, drags and the like.
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);

    // Free data the script attaches to the listener.
    public object parameter;

    public VoidDelegate onSubmit;
    public VoidDelegate onClick;
    public VoidDelegate onDoubleClick;
    public BoolDelegate onHover;
    public BoolDelegate onPress;
    public BoolDelegate onSelect;
    public VectorDelegate onDrag;
    public ObjectDelegate onDrop;

    // The object's listener, added the first time it is asked for.
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
