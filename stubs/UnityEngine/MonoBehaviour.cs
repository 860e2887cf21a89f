// Stand-in for the Unity engine (not Unity's code): MonoBehaviour with its messages found by
// reflection, and coroutines (IEnumerator or by name; yield null, WaitForSeconds,
// WaitForEndOfFrame, nested IEnumerator or Coroutine, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        /// <summary>
        /// Starts even when the owner's GameObject is inactive; Unity logs an error and does not
        /// start the coroutine.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            m_Coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_Coroutines) if (c.m_Stack.Count > 0 && c.m_Stack.ToArray()[^1] == routine) c.m_Done = true;
        }
        public void StopCoroutine(string methodName)
        {
            // Stops any coroutine whose iterator method has this name, however it was started.
            // Unity stops only coroutines that were started by the string overload of
            // StartCoroutine.
            foreach (Coroutine c in m_Coroutines) if (c.m_Name == methodName) c.m_Done = true;
        }
        public void StopAllCoroutines() { foreach (Coroutine c in m_Coroutines) c.m_Done = true; m_Coroutines.Clear(); }

        public static void print(object message) { Debug.Log(message); }

        internal void Send(string message)
        {
            MethodInfo m = EngineLoop.Message(GetType(), message);
            if (m == null) return;
            try { m.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        public bool isDone { get { return m_Done; } }
        internal float m_Progress;
        public float progress { get { return m_Done ? 1f : m_Progress; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly string m_Name;
        internal object m_Wait;
        internal float m_WaitUntil;
        internal int m_Frame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
            m_Name = routine.GetType().Name.Split('>')[0].TrimStart('<');
        }

        /// <summary>True when the thing it waits for lets it run in the given phase.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || m_Frame == Time.frameCount) return false; // resumes the next frame at the earliest
            if (m_Wait is WaitForSeconds) return Time.time >= m_WaitUntil;
            if (m_Wait is AsyncOperation op) return op.isDone;
            if (m_Wait is Coroutine c) return c.m_Done;
            return true;
        }

        internal void Step()
        {
            while (!m_Done && m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); m_Done = true; break; }
                if (!more) { m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Wait = y;
                m_Frame = Time.frameCount;
                if (y is WaitForSeconds w) m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
            m_Done = true;
        }
    }
}
