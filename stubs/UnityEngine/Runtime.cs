// Stand-in for the Unity player's internals: object registry, script messages, coroutines, invokes, destruction, Instantiate's copy and the frame loop.
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>(), assets = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<AI.NavMeshAgent> agents = new List<AI.NavMeshAgent>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly List<GameObject> pending = new List<GameObject>();
        static readonly HashSet<GameObject> pendingSet = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        internal static int deferDepth, assetDepth, fixedSteps;
        static double fixedAcc;

        internal class Invocation { internal MonoBehaviour owner; internal string method; internal double due; internal float rate; internal bool cancelled; }

        // ---- registry ----
        internal static void ObjectCreated(GameObject go)
        {
            if (assetDepth > 0) { go.isAsset = true; assets.Add(go); }
            else { objects.Add(go); if (deferDepth > 0) AddPending(go); }
        }

        internal static Component NewComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (go.isAsset) return c;
            switch (c)
            {
                case MonoBehaviour b: behaviours.Add(b); break;
                case Collider col: colliders.Add(col); break;
                case Rigidbody rb: bodies.Add(rb); break;
                case AI.NavMeshAgent a: agents.Add(a); break;
                case Camera cam: cameras.Add(cam); break;
            }
            return c;
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b) || c.go.isAsset) return;
            if (deferDepth > 0) { if (c.go.activeInHierarchy) AddPending(c.go); }
            else Activate(b);
        }

        static void AddPending(GameObject go) { if (pendingSet.Add(go)) pending.Add(go); }
        internal static void BeginDefer() => deferDepth++;
        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            while (pending.Count > 0)
            {
                var l = pending.ToArray();
                pending.Clear(); pendingSet.Clear();
                foreach (var g in l) Refresh(g);
            }
        }

        // Awake once, then OnEnable/OnDisable to match enabled, for a script on a live object.
        static void Activate(MonoBehaviour b)
        {
            var go = b.go;
            if (b.destroyed || !go.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, Table(b).Awake);
                if (b.destroyed || !go.activeInHierarchy) return;
            }
            if (b.enabled && !b.enabledCalled) { b.enabledCalled = true; Call(b, Table(b).OnEnable); }
            else if (!b.enabled && b.enabledCalled) { b.enabledCalled = false; Call(b, Table(b).OnDisable); }
        }

        // Brings an object's scripts in line with its state: Awake/OnEnable when live, OnDisable (and coroutines stopped) when not.
        internal static void Refresh(GameObject go)
        {
            if (go.isAsset || go.destroyed) return;
            bool live = go.activeInHierarchy;
            if (live && deferDepth > 0) { AddPending(go); return; }
            foreach (var c in go.components.ToArray())
            {
                // As in Unity, a body leaves the simulation when its object goes inactive and comes back at rest.
                if (!live && c is Rigidbody body) body.Stop();
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                if (live) { if (!go.activeInHierarchy) return; Activate(b); continue; }
                if (b.enabledCalled) { b.enabledCalled = false; Call(b, Table(b).OnDisable); }
                b.StopAllCoroutines();
            }
        }

        // enabled changed on one script
        internal static void RefreshOne(MonoBehaviour b)
        {
            if (b.go.isAsset || !b.awoken) return;
            if (deferDepth > 0 && b.enabled) { if (b.go.activeInHierarchy) AddPending(b.go); return; }
            Activate(b);
        }

        internal static void RefreshTree(GameObject go)
        {
            Refresh(go);
            foreach (var ch in go.transform.children.ToArray()) RefreshTree(ch.go);
        }

        // ---- messages ----
        internal class MsgTable
        {
            internal Type type;
            internal MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;
            internal readonly Dictionary<string, MethodInfo> other = new Dictionary<string, MethodInfo>();
            internal MethodInfo Get(string n, bool allowArg = true)
            {
                if (!other.TryGetValue(n, out var m)) other[n] = m = FindMethod(type, n, typeof(MonoBehaviour), allowArg);
                return m;
            }
        }
        static readonly Dictionary<Type, MsgTable> tables = new Dictionary<Type, MsgTable>();
        internal static MsgTable Table(MonoBehaviour b)
        {
            var t = b.GetType();
            if (tables.TryGetValue(t, out var tb)) return tb;
            tb = new MsgTable { type = t };
            tb.Awake = tb.Get("Awake", false); tb.OnEnable = tb.Get("OnEnable", false); tb.Start = tb.Get("Start", false);
            tb.Update = tb.Get("Update", false); tb.FixedUpdate = tb.Get("FixedUpdate", false); tb.LateUpdate = tb.Get("LateUpdate", false);
            tb.OnDisable = tb.Get("OnDisable", false); tb.OnDestroy = tb.Get("OnDestroy", false);
            return tables[t] = tb;
        }

        internal static MethodInfo FindMethod(Type t, string name, Type stop, bool allowArg)
        {
            for (; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= (allowArg ? 1 : 0)) return m;
            return null;
        }

        internal static void Call(MonoBehaviour b, MethodInfo m, object arg = null)
        {
            if (m == null) return;
            try
            {
                var r = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e && !b.destroyed) b.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void CallPlain(object o, string name)
        {
            var m = FindMethod(o.GetType(), name, typeof(ScriptableObject), false);
            if (m == null) return;
            try { m.Invoke(o, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        // A physics message to every script of an active object (disabled ones too, as Unity does).
        internal static void Send(GameObject go, string msg, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed && b.awoken) Call(b, Table(b).Get(msg), arg);
        }

        enum Phase { Fixed, Update, Late, End }

        static void RunPhase(Phase p)
        {
            // As in Unity, a behaviour enabled during this pass gets its first call in the next one.
            foreach (var b in behaviours.Where(b => b.enabledCalled).ToArray())
            {
                if (b.destroyed || !b.enabledCalled) continue;
                var t = Table(b);
                if (!b.started)
                {
                    b.started = true;
                    Call(b, t.Start);
                    if (b.destroyed || !b.enabledCalled) continue;
                }
                Call(b, p == Phase.Fixed ? t.FixedUpdate : p == Phase.Update ? t.Update : p == Phase.Late ? t.LateUpdate : null);
            }
        }

        // ---- coroutines and invokes ----
        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.owner.destroyed) { co.Stop(); return; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.Stop(); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.Stop(); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = y is WaitForFixedUpdate ? fixedSteps : Time.frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.t + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, Phase p)
        {
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return p == Phase.End;
                case WaitForFixedUpdate _: return p == Phase.Fixed && fixedSteps > co.waitFrame;
                case WaitForSeconds _: return p == Phase.Update && Time.frameCount > co.waitFrame && Time.t >= co.resumeAt;
                case Coroutine c: return p == Phase.Update && c.done;
                default: return p == Phase.Update && Time.frameCount > co.waitFrame;
            }
        }

        static void RunCoroutines(Phase p)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.Stop(); continue; }
                if (Ready(co, p)) Step(co);
            }
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.cancelled || i.owner.destroyed) { i.cancelled = true; continue; }
                if (Time.t < i.due) continue;
                if (i.rate > 0) i.due += i.rate; else i.cancelled = true;
                var m = FindMethod(i.owner.GetType(), i.method, typeof(MonoBehaviour), false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(i.owner, m);
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        // ---- destruction ----
        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            switch (o)
            {
                case GameObject g: DestroyTree(g); break;
                case Transform _: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); break;
                case Component c:
                    if (c is MonoBehaviour b)
                    {
                        if (b.enabledCalled) { b.enabledCalled = false; Call(b, Table(b).OnDisable); }
                        if (b.awoken) Call(b, Table(b).OnDestroy);
                        b.StopAllCoroutines();
                    }
                    c.destroyed = true;
                    c.go.components.Remove(c);
                    break;
                default: o.destroyed = true; break;
            }
        }

        static void DestroyTree(GameObject g)
        {
            var all = new List<GameObject>();
            void Collect(Transform t) { all.Add(t.go); foreach (var ch in t.children) Collect(ch); }
            Collect(g.transform);
            foreach (var x in all)
                foreach (var c in x.components.ToArray())
                    if (c is MonoBehaviour b && b.enabledCalled) { b.enabledCalled = false; Call(b, Table(b).OnDisable); }
            foreach (var x in all)
                foreach (var c in x.components.ToArray())
                    if (c is MonoBehaviour b && b.awoken && !b.destroyed) { b.awoken = false; Call(b, Table(b).OnDestroy); }
            foreach (var x in all)
            {
                foreach (var c in x.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour b) b.StopAllCoroutines();
                }
                x.destroyed = true;
            }
            var p = g.transform.m_Parent;
            if (!ReferenceEquals(p, null)) p.children.Remove(g.transform);
        }

        static void ProcessDestroys()
        {
            if (destroyQueue.Count == 0) return;
            var due = destroyQueue.FindAll(d => d.due <= Time.time);
            destroyQueue.RemoveAll(d => d.due <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
        }

        static void Purge()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            bodies.RemoveAll(o => o.destroyed);
            agents.RemoveAll(o => o.destroyed);
            cameras.RemoveAll(o => o.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Instantiate ----
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (Object.IsNull(parent)) parent = null;
            var src = original as GameObject ?? (original as Component)?.gameObject;
            // Originals that are not GameObjects or components get every non-readonly instance
            // field copied shallowly, serialized or not. Unity instead copies only serialized
            // fields and duplicates nested serializable objects.
            if (src == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            BeginDefer();
            try
            {
                var copy = CopyTree(src.transform, parent, map);
                copy.name = src.name + "(Clone)";
                var ct = copy.transform;
                if (pos.HasValue) { ct.position = pos.Value; ct.rotation = rot.Value; }
                else if (parent == null || worldStays) { ct.position = src.transform.position; ct.rotation = src.transform.rotation; }
                foreach (var kv in map)
                    if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, 0);
            }
            finally { EndDefer(); }
            return map[original];
        }

        static GameObject CopyTree(Transform s, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.go.name);
            g.SetActiveRaw(s.go.activeSelf);
            g.tag = s.go.tag;
            g.layer = s.go.layer;
            if (s is RectTransform rs) g.UpgradeTransform().CopyFrom(rs); else g.transform.CopyFrom(s);
            var t = g.transform;
            if (parent != null) { t.m_Parent = parent; parent.children.Add(t); }
            map[s.go] = g;
            map[s] = t;
            foreach (var c in s.go.components)
                if (!(c is Transform) && !c.destroyed) map[c] = NewComponent(g, c.GetType());
            foreach (var ch in s.children) CopyTree(ch, t, map);
            return g;
        }

        static Object CloneAsset(Object o)
        {
            Object c;
            if (o is Material m) c = new Material(m);
            else
            {
                c = o is ScriptableObject ? ScriptableObject.CreateInstance(o.GetType()) : (Object)Activator.CreateInstance(o.GetType(), true);
                for (var t = o.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!f.IsInitOnly) f.SetValue(c, f.GetValue(o));
            }
            c.name = o.name + "(Clone)";
            return c;
        }

        // Unity's serialization rule: public or [SerializeField] instance fields, not [NonSerialized].
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var l)) return l;
            l = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly) l.Add(f);
            return fieldCache[type] = l;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                var v = f.GetValue(src);
                if (CopyValue(v, f.FieldType, map, depth, out var nv)) f.SetValue(dst, nv);
                // a serialized UnityEvent always exists in the copy (its runtime listeners are not copied)
                else if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) && v != null && f.GetValue(dst) == null)
                    f.SetValue(dst, Activator.CreateInstance(v.GetType(), true));
            }
        }

        static bool CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (depth > 7) return false;
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (v is Object o && map.TryGetValue(o, out var m)) result = m;
                return true;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return false;
            if (t.IsArray)
            {
                if (t.GetArrayRank() != 1) return false;
                var et = t.GetElementType();
                var a = (Array)v;
                var n = Array.CreateInstance(et, a?.Length ?? 0);
                for (int i = 0; i < n.Length; i++)
                {
                    if (!CopyValue(a.GetValue(i), et, map, depth + 1, out var e)) return false;
                    n.SetValue(e, i);
                }
                result = n;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                var n = (IList)Activator.CreateInstance(t);
                if (v != null)
                    foreach (var x in (IList)v)
                    {
                        if (!CopyValue(x, et, map, depth + 1, out var e)) return false;
                        n.Add(e);
                    }
                result = n;
                return true;
            }
            if (t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
            {
                // A null field of a serializable class stays null in the copy, and a non-null one
                // is rebuilt as its runtime type. Unity instead fills such fields with a new
                // instance of the declared field type.
                if (v == null) return true;
                var n = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, n, map, depth + 1);
                result = n;
                return true;
            }
            return false;
        }

        // ---- scenes and frames ----
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static SceneManagement.Scene activeScene = new SceneManagement.Scene("");

        static void ProcessSceneLoad()
        {
            if (pendingScene == null) return;
            var name = pendingScene;
            pendingScene = null;
            foreach (var g in objects.ToArray())
                if (!g.destroyed && ReferenceEquals(g.transform.m_Parent, null) && !g.keepOnLoad) DestroyTree(g);
            activeScene = new SceneManagement.Scene(name);
            BeginDefer();
            // A name that was never registered only logs the lookup exception here. By then the
            // current scene's root objects are already destroyed and the active scene is renamed.
            // Unity instead refuses a scene missing from the build before unloading anything.
            try { scenes[name](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { EndDefer(); }
        }

        internal static void Frame(float dt)
        {
            Time.frameCount++;
            Time.dt = dt * Time.timeScale;
            Time.t += Time.dt;
            Input.BeginFrame();
            RunPhase(Phase.End); // pending Starts only (no message for this phase)
            fixedAcc += Time.dt;
            var fdt = Time.fixedDeltaTime;
            // The number of fixed steps per frame has no upper limit here, unlike Unity, which
            // caps catch-up with Time.maximumDeltaTime.
            while (fdt > 0 && fixedAcc >= fdt - 1e-6)
            {
                fixedAcc -= fdt;
                Time.ft += fdt;
                fixedSteps++;
                Time.inFixed = true;
                try
                {
                    RunPhase(Phase.Fixed);
                    Physics.Step(fdt);
                    RunCoroutines(Phase.Fixed);
                }
                finally { Time.inFixed = false; }
            }
            RunPhase(Phase.Update);
            AI.NavMeshAgent.MoveAll();
            RunCoroutines(Phase.Update);
            RunInvokes();
            RunPhase(Phase.Late);
            RunCoroutines(Phase.End);
            ProcessDestroys();
            ProcessSceneLoad();
            Purge();
            Input.EndFrame();
        }

        internal static void Reset()
        {
            foreach (var g in objects) { foreach (var c in g.components) c.destroyed = true; g.destroyed = true; }
            foreach (var g in assets) { foreach (var c in g.components) c.destroyed = true; g.destroyed = true; }
            objects.Clear(); assets.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear(); agents.Clear(); cameras.Clear();
            coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pending.Clear(); pendingSet.Clear();
            deferDepth = assetDepth = fixedSteps = 0;
            fixedAcc = 0;
            scenes.Clear();
            pendingScene = null;
            activeScene = new SceneManagement.Scene("");
            Time.Reset();
            Input.Reset();
            Physics.Reset();
        }
    }
}
