// Stand-in for the Unity engine: MonoBehaviour — coroutines (by enumerator or by method name) and
// Invoke / InvokeRepeating / CancelInvoke, run by EngineLoop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout = true;

        public static void print(object message) { Debug.Log(message); }

        // ---- coroutines ----------------------------------------------------------------------

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutineNamed(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = EngineLoop.CallByName(this, methodName, value, false);
            IEnumerator e = r as IEnumerator;
            if (e == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + GetType().Name + ": no such IEnumerator method");
                return null;
            }
            return StartCoroutineNamed(e, methodName);
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
            if (!ReferenceEquals(m_gameObject, null) && !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine, methodName);
        }

        /// <summary>Stops the coroutines started by StartCoroutine(methodName) under this name.</summary>
        public void StopCoroutine(string methodName) { if (methodName != null) EngineLoop.StopCoroutines(this, methodName, null, null); }

        /// <summary>Stops the coroutine that runs this very enumerator (a fresh enumerator matches nothing).</summary>
        public void StopCoroutine(IEnumerator routine) { if (routine != null) EngineLoop.StopCoroutines(this, null, routine, null); }

        public void StopCoroutine(Coroutine routine) { if (routine != null) EngineLoop.StopCoroutines(this, null, null, routine); }

        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, null, null, null); }

        // ---- invoke --------------------------------------------------------------------------

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { EngineLoop.CancelInvokes(this, null); }

        public void CancelInvoke(string methodName) { EngineLoop.CancelInvokes(this, methodName); }

        public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }

        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
    }
}
