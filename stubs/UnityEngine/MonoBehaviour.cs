// Stand-in for UnityEngine.MonoBehaviour, coroutines, yield instructions and invokes (the Unity engine is the host; this is a plain replacement).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Runtime.FindMethod(GetType(), methodName, typeof(MonoBehaviour), true);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
            return Start(e, methodName);
        }
        Coroutine Start(IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, root = routine, method = method };
            co.stack.Push(routine);
            routines.Add(co);
            Runtime.coroutines.Add(co);
            Runtime.Step(co);
            return co;
        }

        public void StopCoroutine(IEnumerator routine) { foreach (var co in routines.ToArray()) if (ReferenceEquals(co.root, routine)) co.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var co in routines.ToArray()) if (co.method == methodName) co.Stop(); }
        public void StopAllCoroutines() { foreach (var co in routines.ToArray()) co.Stop(); }

        public void Invoke(string methodName, float time) => Runtime.invokes.Add(new Runtime.Invocation { owner = this, method = methodName, due = Time.time + time, rate = -1 });
        /// <summary>
        /// Any repeat rate is accepted here; Unity throws a UnityException for a nonzero repeatRate
        /// of 0.00001 or less.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Runtime.invokes.Add(new Runtime.Invocation { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        public void CancelInvoke() { foreach (var i in Runtime.invokes) if (ReferenceEquals(i.owner, this)) i.cancelled = true; }
        public void CancelInvoke(string methodName) { foreach (var i in Runtime.invokes) if (ReferenceEquals(i.owner, this) && i.method == methodName) i.cancelled = true; }
        public bool IsInvoking(string methodName) { foreach (var i in Runtime.invokes) if (ReferenceEquals(i.owner, this) && !i.cancelled && i.method == methodName) return true; return false; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;      // what the coroutine waits for
        internal int waitFrame;    // frame in which it yielded
        internal double resumeAt;  // for WaitForSeconds
        internal Coroutine() { }
        internal void Stop() { done = true; owner.routines.Remove(this); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
}
