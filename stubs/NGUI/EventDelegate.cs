// Stand-in for NGUI (Tasharen NGUI 3.x): EventDelegate, the callback NGUI runs on click, value
// change and tween finish. Works from a delegate or from a target MonoBehaviour + method name
// (found by reflection, private methods included), with parameters pre-sized to the method.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

// Serializable as in NGUI: an instantiated copy keeps its delegates, with their targets mapped to
// the copy's components (a bare delegate is not copied; its target + method name are).
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [Serializable]
    public class Parameter
    {
        /// <summary>
        /// This stub's Parameter holds only a fixed value. NGUI's Parameter can also read its value
        /// from a field or property of a linked object (its obj and field members), which this stub
        /// does not do.
        /// </summary>
        public object value;
        public Parameter() { }
        public Parameter(object value) { this.value = value; }
    }

    MonoBehaviour mTarget;
    string mMethodName;
    Callback mCallback;
    [NonSerialized] MethodInfo mMethod;
    Parameter[] mParameters = new Parameter[0];

    /// <summary>Removed from its list after it runs once (EventDelegate.Execute on a list).</summary>
    public bool oneShot;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }
    public Parameter[] parameters { get { return mParameters; } }

    /// <summary>False when nothing is bound or the bound component was destroyed.</summary>
    public bool isValid
    {
        get
        {
            if (mCallback != null)
            {
                // A delegate on a destroyed component is not run (Unity's null).
                UnityEngine.Object o = mCallback.Target as UnityEngine.Object;
                return ReferenceEquals(o, null) || o != null;
            }
            return method != null && (method.IsStatic || mTarget != null);
        }
    }

    // Found again from target + name in a copy made by Instantiate.
    MethodInfo method
    {
        get
        {
            if (mMethod == null && !ReferenceEquals(mTarget, null)) mMethod = FindMethod(mTarget.GetType(), mMethodName);
            return mMethod;
        }
    }

    public void Set(Callback call)
    {
        Clear();
        mCallback = call;
        if (call != null)
        {
            mTarget = call.Target as MonoBehaviour;
            mMethodName = call.Method.Name;
            mMethod = call.Method;
        }
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
        mMethod = FindMethod(target == null ? null : target.GetType(), methodName);
        if (mMethod == null && target != null)
            Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
        int n = mMethod == null ? 0 : mMethod.GetParameters().Length;
        mParameters = new Parameter[n];
        for (int i = 0; i < n; i++) mParameters[i] = new Parameter();
    }

    public void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mCallback = null;
        mMethod = null;
        mParameters = new Parameter[0];
    }

    static MethodInfo FindMethod(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public
            | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && !string.IsNullOrEmpty(name); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags))
                if (m.Name == name) return m;
        }
        return null;
    }

    /// <summary>Runs the bound method. Returns false when there was nothing valid to run.</summary>
    public bool Execute()
    {
        if (!isValid) return false;
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        MethodInfo m = method;
        ParameterInfo[] infos = m.GetParameters();
        object[] args = new object[infos.Length];
        for (int i = 0; i < infos.Length; i++)
        {
            object v = i < mParameters.Length && mParameters[i] != null ? mParameters[i].value : null;
            args[i] = Convert(v, infos[i].ParameterType);
        }
        object result;
        try
        {
            result = m.Invoke(m.IsStatic ? null : mTarget, args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
        if (result is IEnumerator) mTarget.StartCoroutine((IEnumerator)result);
        return true;
    }

    static object Convert(object v, Type type)
    {
        if (type.IsByRef) type = type.GetElementType();
        if (v == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type.IsInstanceOfType(v)) return v;
        if (type.IsEnum) return Enum.ToObject(type, v);
        if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            return System.Convert.ChangeType(v, type, System.Globalization.CultureInfo.InvariantCulture);
        return v;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        if (obj is Callback)
        {
            Callback cb = (Callback)obj;
            if (mCallback != null) return mCallback.Equals(cb);
            return ReferenceEquals(mTarget, cb.Target) && mMethodName == cb.Method.Name;
        }
        EventDelegate d = obj as EventDelegate;
        if (d == null) return false;
        if (mCallback != null && d.mCallback != null) return mCallback.Equals(d.mCallback);
        return ReferenceEquals(mTarget, d.mTarget) && mMethodName == d.mMethodName;
    }

    public override int GetHashCode() { return mMethodName == null ? 0 : mMethodName.GetHashCode(); }

    public override string ToString()
    {
        if (mMethodName == null) return "[delegate]";
        return mTarget == null ? mMethodName : mTarget.GetType().Name + "/" + mMethodName;
    }

    // ---- static helpers on lists ----

    /// <summary>Runs every delegate in the list (in order). The list may change while it runs.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                // An exception thrown by a delegate leaves this loop and reaches the caller, so
                // the delegates after it in the list do not run. NGUI instead catches the
                // exception around each delegate, logs it with Debug.LogError and goes on to the
                // next one.
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            i++;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null) return false;
        foreach (EventDelegate d in list)
            if (d != null && d.isValid) return true;
        return false;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        EventDelegate d = new EventDelegate(callback);
        list.Clear();
        list.Add(d);
        return d;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(callback)) return d;
        EventDelegate n = new EventDelegate(callback);
        n.oneShot = oneShot;
        list.Add(n);
        return n;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(ev)) return;
        ev.oneShot = oneShot;
        list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
            if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
            if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
        return false;
    }
}
