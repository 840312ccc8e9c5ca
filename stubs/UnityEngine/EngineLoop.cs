// Stand-in for the Unity player loop (Unity is not here): registers components, sends Awake,
// OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable and OnDestroy in Unity's order, runs
// coroutines and Invoke, destroys objects at the end of the frame and loads scenes. One frame is
// 1/60 s; nothing reads the wall clock, so runs repeat exactly. The start and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;
        /// <summary>Every error and exception logged since the start, for the tests.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Runs once per fixed step after FixedUpdate: the physics stand-in hooks in here.</summary>
        internal static Action<float> PhysicsStep = delegate { };
        /// <summary>Runs once per frame after Update: engine components that move by themselves (agents, animators, tweens) hook in here.</summary>
        internal static Action EngineUpdate = delegate { };

        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData active, building, dontDestroy;
        internal static bool assetMode;
        static float fixedAccumulator;

        class InvokeCall { public MonoBehaviour owner; public string method; public float time, rate; }

        // ---------- registry and scenes ----------

        internal static void Register(Component c) { if (c is Behaviour b) behaviours.Add(b); }
        internal static void Unregister(Component c) { if (c is Behaviour b) behaviours.Remove(b); }

        internal static SceneData SceneForNewObject()
        {
            if (assetMode) return null;
            if (building != null) return building;
            if (active == null) { active = new SceneData("Untitled", -1); loaded.Add(active); }
            return active;
        }

        internal static IEnumerable<GameObject> Roots()
        {
            foreach (SceneData s in loaded.ToArray())
                foreach (GameObject g in s.roots.ToArray()) yield return g;
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject root in Roots())
                foreach (GameObject g in Subtree(root)) yield return g;
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transformRef.children.ToArray())
                foreach (GameObject g in Subtree(c.go)) yield return g;
        }

        internal static void SetOwner(GameObject go, SceneData s)
        {
            foreach (GameObject g in Subtree(go)) g.owner = s;
        }

        internal static void MoveToDontDestroy(GameObject root)
        {
            if (dontDestroy == null) { dontDestroy = new SceneData("DontDestroyOnLoad", -1); dontDestroy.isLoaded = true; loaded.Add(dontDestroy); }
            if (root.owner == dontDestroy || root.owner == null) return;
            root.owner.roots.Remove(root);
            dontDestroy.roots.Add(root);
            SetOwner(root, dontDestroy);
        }

        // ---------- lifecycle messages ----------

        // The object became active in the hierarchy: Awake (once) and OnEnable down its subtree.
        internal static void Activated(GameObject go)
        {
            if (building != null && go.owner == building) return;
            if (!go.activeInHierarchy) return;
            foreach (GameObject g in Subtree(go).ToArray())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray()) Wake(c);
            }
        }

        internal static void Added(Component c)
        {
            if (building != null && c.go.owner == building) return;
            if (c.go.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed || !c.go.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Send(b, "Awake");
            }
            if (b.enabledFlag && !b.enableSent && !b.destroyed && b.go.activeInHierarchy) SendEnable(b);
        }

        internal static void SendEnable(Behaviour b)
        {
            b.enableSent = true;
            Messages.Send(b, "OnEnable");
        }

        internal static void SendDisable(Behaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            Messages.Send(b, "OnDisable");
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (GameObject g in Subtree(go).ToArray())
                foreach (Component c in g.components.ToArray())
                    if (c is Behaviour b)
                    {
                        SendDisable(b);
                        if (b is MonoBehaviour mb) StopCoroutines(mb, co => true);
                    }
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == (object)owner && which(co)) { co.done = true; coroutines.Remove(co); }
        }

        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                if (y is CustomYieldInstruction cy && !cy.keepWaiting) continue;
                if (y is Coroutine other && other.done) continue;
                if (y is AsyncOperation op && op.isDone) continue;
                co.wait = y;
                co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds ws) co.waitUntil = Time.time + ws.seconds;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                // A zero or already passed wait resumes in the same frame here. For example, a
                // yield in Update at Time.time 1.0 with 0 seconds gives waitUntil 1.0, and the
                // Resume after Update sees 1.0 >= 1.0 and steps on. Unity starts counting at the
                // end of the frame, so it resumes only on a later frame.
                case WaitForSeconds _: return Time.time >= co.waitUntil;
                case WaitForEndOfFrame _: return false;
                case WaitForFixedUpdate _: return false;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > co.waitFrame;
            }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (ready(co)) Step(co);
            }
        }

        // ---------- Invoke ----------

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            invokes.Add(new InvokeCall { owner = owner, method = method, time = Time.time + delay, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == (object)owner && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.OrderBy(i => i.time).ToArray())
            {
                if (!invokes.Contains(call) || Time.time < call.time) continue;
                if (call.owner.destroyed) { invokes.Remove(call); continue; }
                if (call.rate > 0f) call.time += call.rate; else invokes.Remove(call);
                Messages.Call(call.owner, call.method, null);
            }
        }

        // ---------- destruction ----------

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add((obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivated(go);
                GameObject[] all = Subtree(go).ToArray();
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour b && b.awoken) Messages.Send(b, "OnDestroy");
                if (go.transformRef.parentRef != null) go.transformRef.parentRef.children.Remove(go.transformRef);
                else go.owner?.roots.Remove(go);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) Forget(c);
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is Behaviour b)
                {
                    SendDisable(b);
                    if (b.awoken) Messages.Send(b, "OnDestroy");
                }
                c.go.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            Unregister(c);
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, co => true);
                CancelInvoke(mb, null);
            }
        }

        static void RunDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.time > Time.time) continue;
                destroyQueue.Remove(entry);
                if (Object.Alive(entry.target)) DestroyNow(entry.target);
            }
        }

        // ---------- scenes ----------

        internal static void LoadNow(SceneRegistry.Entry entry, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in loaded.ToArray())
                {
                    if (s == dontDestroy) continue;
                    foreach (GameObject root in s.roots.ToArray()) DestroyNow(root);
                    s.isLoaded = false;
                    loaded.Remove(s);
                }
            }
            var scene = new SceneData(entry.name, entry.buildIndex);
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active == null || !active.isLoaded) active = scene;
            building = scene;
            try { entry.build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = null; }
            scene.isLoaded = true;
            foreach (GameObject root in scene.roots.ToArray()) Activated(root);
            SceneManager.RaiseSceneLoaded(new Scene(scene), mode);
        }

        /// <summary>Destroys every object, scene and pending action and sets the clock back: a fresh player, for the start and the tests.</summary>
        public static void Reset()
        {
            foreach (SceneData s in loaded.ToArray())
                foreach (GameObject root in s.roots.ToArray()) DestroyNow(root);
            loaded.Clear();
            active = building = dontDestroy = null;
            behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            Errors.Clear();
            fixedAccumulator = 0f;
            Time.time = Time.unscaledTime = Time.realtimeSinceStartup = Time.fixedTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Random.Reset();
            SceneManager.Reset();
        }

        // ---------- the frame ----------

        public static void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.unscaledDeltaTime = FrameTime;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameTime;
            Time.realtimeSinceStartup += FrameTime;
            Input.BeginFrame();

            fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Send("FixedUpdate");
                Messages.Guard(() => PhysicsStep(Time.fixedDeltaTime));
                Resume(co => co.wait is WaitForFixedUpdate);
            }

            // Start is sent only here, after the fixed steps, and Send requires started. So a
            // behaviour woken since the last frame skips this frame's FixedUpdate, whereas Unity
            // calls Start before a script's first FixedUpdate as well as before its first Update.
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.started || !(b is MonoBehaviour) || !b.awoken || b.destroyed || !b.isActiveAndEnabled) continue;
                b.started = true;
                Messages.Send(b, "Start");
            }
            Send("Update");
            Messages.Guard(() => EngineUpdate());
            Resume(Ready);
            RunInvokes();
            Send("LateUpdate");
            Resume(co => co.wait is WaitForEndOfFrame);
            RunDestroys();
            SceneManager.RunPending();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        static void Send(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Messages.Send(b, message);
        }

        /// <summary>Sends a message to every live behaviour (OnApplicationQuit at the end).</summary>
        public static void Broadcast(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (!b.destroyed && b.awoken) Messages.Send(b, message);
        }
    }
}
