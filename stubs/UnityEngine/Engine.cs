// Stand-in for Unity's player loop: the scene's objects, script messages found by reflection, coroutines, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static int frame;
        internal static bool loadingScene;

        internal static GameObject[] Objects() { return objects.ToArray(); }
        internal static void Register(GameObject go) { objects.Add(go); }

        // Scripts in the order their components were added.
        static List<Behaviour> Behaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in objects)
                foreach (Component c in go.components)
                    if (c is MonoBehaviour) list.Add((Behaviour)c);
            // Scripts here run in a fixed order, by id; Unity promises no order between scripts
            // unless a script execution order is set.
            list.Sort((a, b) => a.id.CompareTo(b.id));
            return list;
        }

        // --- messages ---

        // The most derived declaration, public or private, with that many parameters.
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        // Calls a script message if the script has it; an exception is printed as Unity's console would and the loop goes on.
        internal static void Call(Behaviour b, string message)
        {
            if (!(b is MonoBehaviour)) return;
            MethodInfo m = FindMethod(b.GetType(), message, 0);
            if (m == null) return;
            IEnumerator routine = Invoke(b, m, null) as IEnumerator;
            if (routine != null) StartCoroutine((MonoBehaviour)b, routine, null);
        }

        internal static object Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                Report(target, m.Name, ex.InnerException ?? ex);
            }
            catch (Exception ex)
            {
                Report(target, m.Name, ex);
            }
            return null;
        }

        static void Report(Object target, string method, Exception ex)
        {
            // Only one line with the exception's message is written here; Unity's console also
            // shows the exception type and the stack trace.
            Host.Out.WriteLine("error: " + target.GetType().Name + "." + method + ": " + ex.Message);
        }

        // --- life of components and objects ---

        internal static void ComponentAdded(Component c)
        {
            if (!loadingScene && c.gameObject.activeInHierarchy) Wake(c);
        }

        // Awake, then OnEnable when enabled, once per script.
        static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.awoken || b.destroyed) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        // Wakes every script of active objects not woken yet (after a scene is built, as Unity does after loading it).
        internal static void WakeAll()
        {
            foreach (GameObject go in Objects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) Wake(c);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (loadingScene && nowActive) return;
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null) continue;
                if (nowActive)
                {
                    if (!b.awoken) Wake(b);
                    else if (b.enabled) Call(b, "OnEnable");
                }
                else if (b.awoken)
                {
                    if (b.enabled) Call(b, "OnDisable");
                    StopCoroutines(b, null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowActive);
        }

        /// <summary>
        /// The object is destroyed at once here, and its OnDisable and OnDestroy run inside this
        /// call; Unity's Object.Destroy waits until after the current Update loop, so the object
        /// stays usable until then.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj)) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
                go.destroyed = true;
                objects.Remove(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                return;
            }
            Component comp = obj as Component;
            // Destroying a Transform does nothing here, with no message; Unity refuses it and logs
            // an error.
            if (comp is Transform) return;
            if (comp != null) { DestroyComponent(comp, comp.gameObject.activeInHierarchy); comp.gameObject.components.Remove(comp); return; }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.awoken)
            {
                if (active && b.enabled) Call(b, "OnDisable");
                Call(b, "OnDestroy");
                StopCoroutines(b, null);
            }
            c.destroyed = true;
        }

        internal static void DestroyAll()
        {
            foreach (GameObject go in Objects())
                if (!go.destroyed && go.transform.parent == null) Destroy(go);
            objects.Clear();
            coroutines.Clear();
        }

        // --- Instantiate ---

        // Copies the object, its components (field by field; a MeshFilter gets its own mesh) and children; references to the
        // original's own objects and components are pointed at the copy's.
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            Component asComponent = original as Component;
            GameObject source = asComponent != null ? asComponent.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                Mesh mesh = original as Mesh;
                return mesh != null ? mesh.Copy() : copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject clone = CopyTree(source, null, map);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position ?? source.transform.position;
            clone.transform.rotation = rotation ?? source.transform.rotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (Object o in map.Values)
            {
                Component c = o as Component;
                if (c != null && !(c is Transform)) Remap(c, map);
            }
            foreach (Object o in map.Values)
            {
                GameObject go = o as GameObject;
                if (go != null && go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Wake(c);
            }
            return asComponent != null ? map[asComponent] : clone;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.activeSelfFlag = source.activeSelfFlag;
            if (parent != null)
            {
                copy.transform.parent = parent;
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // Every field is copied here, private and non-serialized ones included; Unity's
                // Instantiate copies only serialized fields and leaves the rest at their defaults.
                Component cc = (Component)c.ShallowCopy();
                cc.go = copy;
                Behaviour b = cc as Behaviour;
                if (b != null) { b.awoken = false; b.started = false; }
                MeshFilter mf = cc as MeshFilter;
                if (mf != null && mf.mesh != null) mf.mesh = mf.mesh.Copy();
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Object value = f.GetValue(c) as Object;
                    Object target;
                    if (value != null && map.TryGetValue(value, out target)) f.SetValue(c, target);
                }
        }

        sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return o.id; }
        }

        // --- coroutines ---

        // Runs to the first yield at once, as Unity does.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Behaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)) co.done = true;
        }

        static void Step(Coroutine co)
        {
            co.waitFor = null;
            co.resumeTime = 0;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved = false;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception ex)
                {
                    string name = top.GetType().Name;
                    int open = name.IndexOf('<'), close = name.IndexOf('>');
                    Report(co.owner, open >= 0 && close > open ? name.Substring(open + 1, close - open - 1) : name, ex);
                    co.done = true;
                }
                if (co.done) break;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.resumeFrame = frame + 1;
                if (y is WaitForSeconds) co.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
                else if (y is Coroutine) co.waitFor = (Coroutine)y;
                break;
            }
            if (co.done) coroutines.Remove(co);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || Object.IsNull(co.owner) || !co.owner.gameObject.activeInHierarchy) continue;
                if (frame < co.resumeFrame || Time.time < co.resumeTime - 1e-4f) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        // --- one frame ---

        internal static void RunFrame(List<Event> events)
        {
            frame++;
            // Time moves exactly 1/30 s per frame here, so frame 30 reads 1.0, and a
            // WaitForSeconds(0.5f) yielded at time 0 resumes on frame 15; Unity's Time.time
            // follows the real length of each frame.
            Time.time = (float)(frame * (1.0 / 30.0));
            // FixedUpdate runs exactly once per frame here; Unity runs it zero or more times per
            // frame, on its own fixed timestep.
            Phase("FixedUpdate");
            Phase("Update");
            RunCoroutines();
            Phase("LateUpdate");
            StartPending();
            GUI.drawn = new List<Drawn>();
            foreach (Event e in events) OnGUI(e);
            OnGUI(new Event(EventType.Repaint, events.Count > 0 ? events[events.Count - 1].screenPosition : MouseScreen(), KeyCode.None));
            GUI.lastDrawn = GUI.drawn;
            if (Application.pendingScreenshot != null) Host.Device("screenshot " + Application.pendingScreenshot);
            Application.pendingScreenshot = null;
        }

        // Start comes before a script's first FixedUpdate, Update, LateUpdate or OnGUI, whenever it is first enabled.
        static void StartPending()
        {
            foreach (Behaviour b in Behaviours())
                if (b.Runs && !b.started) { b.started = true; Call(b, "Start"); }
        }

        static void Phase(string message)
        {
            StartPending();
            foreach (Behaviour b in Behaviours()) if (b.Runs && b.started) Call(b, message);
        }

        static Vector2 MouseScreen() { return new Vector2(Input.position.x, Screen.height - Input.position.y); }

        // A Layout pass, then the event, through every script's OnGUI: the top (lowest GUI.depth) first for input, last for Repaint.
        static void OnGUI(Event e)
        {
            List<Behaviour> scripts = Behaviours().FindAll(b => b.Runs && b.started && FindMethod(b.GetType(), "OnGUI", 0) != null);
            int sign = e.type == EventType.Repaint ? -1 : 1;
            bool mouseUp = e.type == EventType.MouseUp;
            scripts.Sort((a, b) => a.guiDepth != b.guiDepth ? sign * a.guiDepth.CompareTo(b.guiDepth) : a.id.CompareTo(b.id));
            foreach (Event pass in new[] { new Event(EventType.Layout, e.screenPosition, e.keyCode), e })
                foreach (Behaviour b in scripts)
                {
                    if (!b.Runs) continue;
                    Event.current = pass;
                    GUI.BeginOnGUI(b);
                    Call(b, "OnGUI");
                    b.guiDepth = GUI.depth;
                }
            if (mouseUp) GUIUtility.hotControl = 0;
        }

        internal static void Reset()
        {
            DestroyAll();
            frame = 0;
            Time.time = 0;
        }
    }
}
