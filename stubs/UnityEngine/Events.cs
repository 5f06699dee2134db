// Stands in for UnityEngine.Events (UnityEvent with runtime and persistent listeners, UnityAction) and UnityEngine.SceneManagement (SceneManager, Scene).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        readonly List<(Object target, string method)> m_persistent = new List<(Object, string)>();

        // Host side: what the inspector wires in Unity (a target object and the name of its method).
        public void AddPersistentListener(Object target, string methodName) => m_persistent.Add((target, methodName));

        internal UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            UnityEventBase e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var p in m_persistent) e.m_persistent.Add((remap(p.target), p.method));
            return e;
        }
        protected void InvokePersistent(object arg, bool hasArg)
        {
            foreach (var p in m_persistent.ToArray())
            {
                if (!p.target) continue;
                MethodInfo m = null;
                for (Type t = p.target.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(x => x.Name == p.method && x.GetParameters().Length <= (hasArg ? 1 : 0))
                         .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                if (m == null) { Debug.LogError("no method " + p.method + " on " + p.target.name); continue; }
                try { m.Invoke(p.target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
                catch (Exception e) { Engine.Report(e); }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_calls.Add(call);
        public void RemoveListener(UnityAction call) => m_calls.Remove(call);
        public void RemoveAllListeners() => m_calls.Clear();
        public void Invoke()
        {
            foreach (UnityAction a in m_calls.ToArray()) try { a(); } catch (Exception e) { Engine.Report(e); }
            // Runtime listeners run before persistent ones here, while Unity calls the persistent
            // (inspector-wired) listeners first and the runtime ones after them.
            InvokePersistent(null, false);
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_calls.Remove(call);
        public void RemoveAllListeners() => m_calls.Clear();
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in m_calls.ToArray()) try { a(arg0); } catch (Exception e) { Engine.Report(e); }
            InvokePersistent(arg0, true);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.s_scene };
        public static void LoadScene(string sceneName) => Engine.s_pendingScene = sceneName;
    }
}
