// Stand-in for the Unity engine: MonoBehaviour, coroutines and yield instructions, and StandIn, the frame loop the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// MonoBehaviour keeps per-script flags and coroutines that StandIn drives. Step advances Time,
    /// then calls Start, Update, due Invokes, ordinary coroutine resumes, LateUpdate, end-of-frame
    /// resumes and queued destroys, in that order. Run steps a coroutine's stack of nested
    /// enumerators until it yields something to wait on, and Resume checks that wait each frame.
    /// Sync sends Awake, OnEnable and OnDisable as activity changes, and Call finds messages by
    /// reflection, cached per type and name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoke, started, live;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        internal void ResetState() { awoke = started = live = false; coroutines = new List<Coroutine>(); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            StandIn.coroutines.Add(c);
            StandIn.Run(c);
            return c;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var routine = StandIn.Call(this, methodName, value, value != null, out _) as IEnumerator;
            Coroutine c = StartCoroutine(routine);
            if (c != null) c.methodName = methodName;
            return c;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.Where(c => c.root == routine).ToArray()) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToArray()) c.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => StandIn.invokes.Add(new StandIn.Invocation { owner = this, method = methodName, at = Time.time + time });
        public void CancelInvoke() => StandIn.invokes.RemoveAll(i => i.owner == this);
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
        internal void Stop() { done = true; owner.coroutines.Remove(this); StandIn.coroutines.Remove(this); }
    }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Unity's CustomYieldInstruction also implements IEnumerator, so code can step it with
    /// MoveNext; here it is only polled through keepWaiting while a coroutine waits on it.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unity's isDone turns true only once the operation finishes; here it starts true, so a
        /// coroutine yielding a new AsyncOperation resumes at the next ordinary resume pass.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }

    public static class StandIn
    {
        internal sealed class Invocation { public MonoBehaviour owner; public string method; public float at; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string dataRoot = Path.Combine(AppContext.BaseDirectory, "data");

        public static string DataRoot { get => dataRoot; set => dataRoot = Path.GetFullPath(value); }

        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live && !b.started && !b.destroyed) { b.started = true; Message(b, "Start"); }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live && b.started && !b.destroyed) Message(b, "Update");
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.at > Time.time || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (i.owner.destroyed) continue;
                if (!Message(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
            Resume(false);
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live && b.started && !b.destroyed) Message(b, "LateUpdate");
            Resume(true);
            var due = destroyQueue.Where(d => d.at <= Time.time).ToArray();
            destroyQueue.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) Object.Kill(d.obj);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed) continue;
                bool ready;
                try
                {
                    ready = c.wait switch
                    {
                        WaitForEndOfFrame _ => endOfFrame,
                        _ when endOfFrame => false,
                        WaitForSeconds _ => c.frame < Time.frameCount && Time.time >= c.until,
                        Coroutine other => other.done,
                        CustomYieldInstruction y => !y.keepWaiting,
                        AsyncOperation op => op.isDone,
                        _ => c.frame < Time.frameCount
                    };
                }
                catch (Exception ex) { Debug.LogException(ex); c.Stop(); continue; }
                if (ready) Run(c);
            }
        }

        internal static void Run(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.Stop(); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.Stop();
                        foreach (Coroutine waiter in coroutines.Where(x => x.wait == c).ToArray()) Run(waiter);
                        return;
                    }
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.comps.ToArray()) if (c is MonoBehaviour b && !b.destroyed) Sync(b);
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Sync(MonoBehaviour b)
        {
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoke) { b.awoke = true; Message(b, "Awake"); }
            if (b.destroyed) return;
            bool should = active && b.enabled && b.gameObject.activeInHierarchy;
            if (should && !b.live) { b.live = true; Message(b, "OnEnable"); }
            else if (!should && b.live) { b.live = false; Message(b, "OnDisable"); }
            if (!b.gameObject.activeInHierarchy) b.StopAllCoroutines();
        }

        internal static bool Message(MonoBehaviour b, string name, object arg = null, bool hasArg = false)
        {
            object r = Call(b, name, arg, hasArg, out bool found);
            if (r is IEnumerator e && b.gameObject.activeInHierarchy) b.StartCoroutine(e);
            return found;
        }

        internal static object Call(object target, string name, object arg, bool hasArg, out bool found)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name + hasArg), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= (hasArg ? 1 : 0))
                        .OrderBy(x => -x.GetParameters().Length).FirstOrDefault();
                methods[(type, name + hasArg)] = m;
            }
            found = m != null;
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return null;
        }

        internal static Object[] AllObjects(Type type, bool includeInactive)
        {
            var list = new List<Object>();
            foreach (GameObject g in objects.ToArray())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) list.Add(g);
                list.AddRange(g.comps.Where(type.IsInstanceOfType));
            }
            return list.ToArray();
        }
    }
}
