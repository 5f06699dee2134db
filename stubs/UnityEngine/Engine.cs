// Stands in for the Unity player loop: the host API (Engine) that runs frames, scene loads, messages, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> SceneBuilder;
        public static Func<string, Object> ResourceLoader;
        public static event Action TweenStep;
        public static event Action OnReset;
        public static bool Online = true;
        public static int Exceptions;
        public static bool IsQuit => s_quit;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Component> s_comps = new List<Component>();
        internal static readonly List<Timer> s_invokes = new List<Timer>();
        internal static readonly List<Coroutine> s_routines = new List<Coroutine>();
        static readonly List<Timer> s_destroys = new List<Timer>();
        internal static bool s_building, s_quit;
        static bool s_quitDone, s_focused, s_rtDone, s_inEof;
        internal static long s_frame;
        internal static double s_time;
        static long s_fixed;
        internal static string s_scene = "", s_pendingScene;
        static List<MethodInfo> s_rtMethods;

        internal sealed class Timer { public MonoBehaviour owner; public Object obj; public string name; public double due; }

        // ---- host API
        public static GameObject NewPrefab(string name) => new GameObject(name) { m_template = true };
        public static IEnumerable<GameObject> SceneRoots() => s_objects.Where(g => !g.m_dead && g.m_tr.m_parent == null && !g.m_template).ToList();

        public static void LoadScene(string name)
        {
            s_pendingScene = null;
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_dead && go.m_tr.m_parent == null && !go.m_template && !go.m_keep) Kill(go);
            s_scene = name;
            s_building = true;
            try { SceneBuilder?.Invoke(name); }
            catch (Exception e) { Report(e); }
            finally { s_building = false; }
            foreach (Component c in s_comps.ToArray()) if (!c.m_dead && c.m_go.Live) Wake(c);
            if (s_rtDone) return;
            s_rtDone = true;
            // Every method carrying the attribute runs here once, after the first scene's Awake
            // and OnEnable calls, whatever load type it names, whereas Unity runs the
            // BeforeSceneLoad and earlier load types before the scene loads.
            foreach (MethodInfo m in RuntimeInits()) Safe(() => m.Invoke(null, null));
        }

        public static void Frame()
        {
            Flush();
            if (s_quit) return;
            s_frame++;
            // Time moves a fixed 1/60 s per frame, derived from the frame count (frame 90 is time
            // 1.5), unlike Unity, where Time.time and Time.deltaTime follow real elapsed time.
            s_time = s_frame / 60.0;
            Time.deltaTime = 1f / 60f;
            Time.time = (float)s_time;
            Input.NextFrame();
            foreach (Component c in s_comps.ToArray())
                if (!c.m_dead && !c.m_started && c.m_on) { c.m_started = true; Call(c, c.m_info.Start, null); }
            // OnApplicationFocus(true) is sent once, on the first frame after start or Reset, and
            // never with false, whereas Unity sends it on every focus gain and loss.
            if (!s_focused) { s_focused = true; Broadcast("OnApplicationFocus", true); }
            Time.deltaTime = Time.fixedDeltaTime;
            while ((s_fixed + 1) * 0.02 <= s_time + 1e-6)
            {
                s_fixed++;
                Time.time = (float)(s_fixed * 0.02);
                Pass(i => i.FixedUpdate);
                Safe(() => Physics2D.Simulate(Time.fixedDeltaTime));
            }
            Time.deltaTime = 1f / 60f;
            Time.time = (float)s_time;
            Pass(i => i.Update);
            foreach (Timer t in s_invokes.Where(t => t.due <= s_time + 1e-6).OrderBy(t => t.due).ToList())
            {
                s_invokes.Remove(t);
                if (t.owner) Call(t.owner, t.owner.m_info.Method(t.name), null);
            }
            foreach (Coroutine r in s_routines.ToArray())
            {
                if (r.done) continue;
                if (!r.owner || !r.owner.m_go.Live) r.done = true;
                else if (r.wait == 0 && r.frame < s_frame || r.wait == 1 && r.until <= s_time + 1e-6) Step(r);
            }
            Safe(() => TweenStep?.Invoke());
            Pass(i => i.LateUpdate);
            s_inEof = true;
            foreach (Coroutine r in s_routines.ToArray())
                if (!r.done && r.wait == 2 && r.frame <= s_frame) { if (r.owner && r.owner.m_go.Live) Step(r); else r.done = true; }
            s_inEof = false;
            s_routines.RemoveAll(r => r.done);
            Flush();
        }
        // End of frame; also run before a frame for what the host did between frames.
        static void Flush()
        {
            foreach (Timer t in s_destroys.Where(t => t.due <= s_time + 1e-6).ToList()) { s_destroys.Remove(t); Kill(t.obj); }
            s_comps.RemoveAll(c => c.m_dead);
            s_objects.RemoveAll(g => g.m_dead);
            if (s_pendingScene != null) LoadScene(s_pendingScene);
            if (s_quit) Quit();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0 && !s_quit; i--) Frame();
        }

        public static void Quit()
        {
            if (s_quitDone) return;
            s_quit = s_quitDone = true;
            Broadcast("OnApplicationQuit", null);
            foreach (GameObject go in SceneRoots()) Kill(go);
            PlayerPrefs.Save();
        }

        public static void Reset(string prefsPath)
        {
            foreach (GameObject go in s_objects) { go.m_dead = true; foreach (Component c in go.m_comps) c.m_dead = true; }
            s_objects.Clear(); s_comps.Clear(); s_invokes.Clear(); s_routines.Clear(); s_destroys.Clear();
            s_building = s_quit = s_quitDone = s_focused = s_rtDone = false;
            s_frame = s_fixed = 0;
            s_time = 0;
            Time.time = 0;
            s_scene = "";
            s_pendingScene = null;
            Exceptions = 0;
            Online = true;
            Input.Clear();
            PlayerPrefs.Reset(prefsPath);
            OnReset?.Invoke();
        }

        public static void Pointer(Vector2 screenPos, TouchPhase phase) { Input.s_next = true; Input.s_nextPos = screenPos; Input.s_nextPhase = phase; }
        public static void PressKey(KeyCode key) => Input.s_nextKeys.Add(key);

        // ---- lifecycle
        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine("Exception: " + e);
            Exceptions++;
        }
        static void Safe(Action a) { try { a(); } catch (Exception e) { Report(e); } }

        internal static bool Call(Component c, MethodInfo[] ms, object arg)
        {
            if (ms == null) return false;
            MethodInfo m = ms.Length == 1 ? ms[0] : ms.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1)) ?? ms[0];
            try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); } catch (Exception e) { Report(e); }
            return true;
        }
        static void Pass(Func<Info, MethodInfo[]> which)
        {
            foreach (Component c in s_comps.ToArray())
                if (!c.m_dead && c.m_started && c.m_on) Call(c, which(c.m_info), null);
        }
        static void Broadcast(string name, object arg)
        {
            foreach (Component c in s_comps.ToArray())
                if (c is MonoBehaviour && !c.m_dead && c.m_awake && c.m_go.Live) Call(c, c.m_info.Method(name), arg);
        }

        internal static void Wake(Component c)
        {
            if (c.m_dead) return;
            if (!c.m_awake) { c.m_awake = true; Call(c, c.m_info.Awake, null); }
            if (!c.m_dead && !c.m_on && c.IsOn && c.m_go.Live) { c.m_on = true; Call(c, c.m_info.OnEnable, null); }
        }
        internal static void Disable(Component c) { c.m_on = false; Call(c, c.m_info.OnDisable, null); }

        static List<GameObject> Tree(GameObject go, List<GameObject> l = null)
        {
            l = l ?? new List<GameObject>();
            l.Add(go);
            foreach (Transform t in go.m_tr.m_children) Tree(t.m_go, l);
            return l;
        }
        internal static void LiveChanged(GameObject go, bool was)
        {
            bool now = go.Live;
            if (now == was || now && s_building) return;
            foreach (GameObject g in Tree(go))
                foreach (Component c in g.m_comps.ToArray())
                    if (now && g.Live) Wake(c);
                    else if (!now && c.m_on) Disable(c);
            if (!now) foreach (Coroutine r in s_routines) if (!r.owner.m_go.Live) r.done = true;
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (obj) s_destroys.Add(new Timer { obj = obj, due = s_time + t });
        }
        internal static void Kill(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.m_dying) return;
                List<GameObject> all = Tree(go);
                foreach (GameObject g in all) g.m_dying = true;
                foreach (GameObject g in all) foreach (Component c in g.m_comps.ToArray()) if (c.m_on) Disable(c);
                foreach (GameObject g in all) foreach (Component c in g.m_comps.ToArray()) if (c.m_awake) { c.m_awake = false; Call(c, c.m_info.OnDestroy, null); }
                go.m_tr.m_parent?.m_children.Remove(go.m_tr);
                foreach (GameObject g in all) { g.m_dead = true; foreach (Component c in g.m_comps) c.m_dead = true; }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here; Unity refuses it too but logs
                // an error.
                if (c is Transform) return;
                if (c.m_on) Disable(c);
                if (c.m_awake) { c.m_awake = false; Call(c, c.m_info.OnDestroy, null); }
                c.m_go.m_comps.Remove(c);
                c.m_dead = true;
            }
            else obj.m_dead = true;
        }

        internal static void Step(Coroutine r)
        {
            bool more = false;
            try { more = r.e.MoveNext(); } catch (Exception e) { Report(e); }
            if (!more) { r.done = true; return; }
            object y = r.e.Current;
            r.frame = s_frame;
            // Any other yielded value, such as a nested coroutine, WaitForFixedUpdate or a custom
            // yield instruction, just resumes after one frame, whereas Unity waits for the nested
            // coroutine to end, for the next fixed step, or for the instruction's condition.
            r.wait = y is WaitForSeconds ? 1 : y is WaitForEndOfFrame ? 2 : 0;
            if (y is WaitForSeconds w) r.until = s_time + w.s;
            if (r.wait == 2 && s_inEof) r.frame++;
        }

        internal static Array Find(Type type, bool first)
        {
            List<Component> l = new List<Component>();
            foreach (Component c in s_comps)
                if (!c.m_dead && type.IsInstanceOfType(c) && c.m_go.Live) { l.Add(c); if (first) break; }
            Array a = Array.CreateInstance(type, l.Count);
            for (int i = 0; i < l.Count; i++) a.SetValue(l[i], i);
            return a;
        }

        static List<MethodInfo> RuntimeInits()
        {
            if (s_rtMethods != null) return s_rtMethods;
            s_rtMethods = new List<MethodInfo>();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                string n = asm.GetName().Name;
                if (n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n == "netstandard") continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) s_rtMethods.Add(m);
            }
            return s_rtMethods;
        }

        // ---- Instantiate
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
        {
            GameObject src = original as GameObject ?? ((Component)original).m_go;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(src, map, null);
            root.m_name = src.m_name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in map.ToList())
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            if (parent != null) { root.m_tr.m_parent = parent; parent.m_children.Add(root.m_tr); }
            if (place) { root.m_tr.position = pos; root.m_tr.rotation = rot; }
            LiveChanged(root, false);
            return map[original];
        }
        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map, Transform parent)
        {
            GameObject g = new GameObject(s.m_name) { m_active = s.m_active, layer = s.layer, tag = s.tag };
            if (s.m_tr.GetType() != typeof(Transform)) g.AddComponent(s.m_tr.GetType());
            g.m_tr.m_pos = s.m_tr.m_pos; g.m_tr.m_rot = s.m_tr.m_rot; g.m_tr.m_scale = s.m_tr.m_scale;
            map[s] = g; map[s.m_tr] = g.m_tr;
            if (parent != null) { g.m_tr.m_parent = parent; parent.m_children.Add(g.m_tr); }
            foreach (Component c in s.m_comps)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform ch in s.m_tr.m_children) CopyTree(ch.m_go, map, g.m_tr);
            return g;
        }
        static Object Remap(Object o, Dictionary<Object, Object> map) => o is not null && map.TryGetValue(o, out Object n) ? n : o;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
        {
            bool mono = s is MonoBehaviour;
            for (Type t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    object v = f.GetValue(s);
                    if (!mono) f.SetValue(d, Shallow(v, map));
                    else if (Serialized(f) && Copy(v, map, 0, out object r)) f.SetValue(d, r);
                }
            if (s is Behaviour b) ((Behaviour)d).m_enabled = b.m_enabled;
            d.AfterClone();
        }
        static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                                                && !typeof(Delegate).IsAssignableFrom(f.FieldType);
        static object Shallow(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return Remap(o, map);
            if (v is Events.UnityEventBase e) return e.CloneFor(x => Remap(x, map));
            if (v is Array a)
            {
                a = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) if (a.GetValue(i) is Object x) a.SetValue(Remap(x, map), i);
                return a;
            }
            return v;
        }
        static bool Copy(object v, Dictionary<Object, Object> map, int depth, out object r)
        {
            r = v;
            if (v == null) return true;
            Type t = v.GetType();
            if (v is Object o) { r = Remap(o, map); return true; }
            if (v is Events.UnityEventBase e) { r = e.CloneFor(x => Remap(x, map)); return true; }
            if (t.IsValueType || v is string) return true;
            if (depth > 10) return false;
            if (v is Array a)
            {
                if (a.Rank != 1) return false;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { if (!Copy(a.GetValue(i), map, depth + 1, out object x)) return false; n.SetValue(x, i); }
                r = n;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object el in (IList)v) { if (!Copy(el, map, depth + 1, out object x)) return false; n.Add(x); }
                r = n;
                return true;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || t.FullName.StartsWith("System.")) return false;
            object c = t.GetConstructor(Fields, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            for (Type b = t; b != typeof(object); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(Fields))
                    if (Serialized(f) && Copy(f.GetValue(v), map, depth + 1, out object x)) f.SetValue(c, x);
            r = c;
            return true;
        }

        // ---- per-type message lookup
        internal sealed class Info
        {
            static readonly Dictionary<Type, Info> s_cache = new Dictionary<Type, Info>();
            readonly Type m_type;
            readonly Dictionary<string, MethodInfo[]> m_methods = new Dictionary<string, MethodInfo[]>();
            public MethodInfo[] Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;

            Info(Type t)
            {
                m_type = t;
                Awake = Method("Awake"); OnEnable = Method("OnEnable"); Start = Method("Start"); Update = Method("Update");
                FixedUpdate = Method("FixedUpdate"); LateUpdate = Method("LateUpdate"); OnDisable = Method("OnDisable"); OnDestroy = Method("OnDestroy");
            }
            public static Info Of(Type t)
            {
                if (!s_cache.TryGetValue(t, out Info i)) s_cache[t] = i = new Info(t);
                return i;
            }
            public MethodInfo[] Method(string name)
            {
                if (m_methods.TryGetValue(name, out MethodInfo[] ms)) return ms;
                for (Type t = m_type; ms == null && t != typeof(Component) && t != null; t = t.BaseType)
                {
                    MethodInfo[] a = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                      .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                    if (a.Length > 0) ms = a;
                }
                return m_methods[name] = ms;
            }
        }
    }
}
