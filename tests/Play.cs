// Test harness: a fresh game per test, driven through the start's own scene and commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    static Dictionary<FieldInfo, object> s_statics;
    public static StringWriter Out = new StringWriter();

    // A new run of the program: the game's statics as at launch, the given PlayerPrefs file (null: a
    // store of its own in memory), Random seeded, the main scene loaded and its first frame run.
    public static void Start(int seed = 1, string prefs = null, bool consent = true)
    {
        Console.SetOut(Out = new StringWriter());
        ResetStatics();
        Scene.Install(prefs);
        if (consent && prefs == null)
            PlayerPrefs.SetInt("personal_data_flag", 1);
        UnityEngine.Random.InitState(seed);
        Engine.LoadScene(Scene.MAIN);
        Engine.Frame();
        Engine.Run(1);
    }

    // Runs the start's commands, a line each.
    public static void Do(params string[] lines)
    {
        foreach (string line in lines)
            Commands.Execute(line);
    }

    public static string Log => Out.ToString();

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public static GameObject Obj(string name) => Commands.Objects().FirstOrDefault(g => g.name == name);

    // Taps the centre of a figure's collider, as a user taps what the screen shows.
    public static void Tap(Figure_Base f)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(f.col.bounds.center);
        Commands.Tap(p.x, p.y);
    }

    // The player's figures under the hero, the highest first.
    public static Figure[] UnderHero() => UnityEngine.Object.FindObjectsOfType<Figure>()
        .Where(f => Mathf.Abs(f.transform.position.x - Hero.m_inst.transform.position.x) < 9 && f.transform.position.y < Hero.m_inst.transform.position.y)
        .OrderByDescending(f => f.transform.position.y).ToArray();

    // The game's own statics go back to their values at launch, as in a new process.
    static void ResetStatics()
    {
        Type[] types = typeof(Stage).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToArray();
        if (s_statics == null)
        {
            s_statics = new Dictionary<FieldInfo, object>();
            foreach (Type t in types)
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly)
                        s_statics[f] = Copy(f.GetValue(null));
            }
        }
        foreach (KeyValuePair<FieldInfo, object> s in s_statics)
            s.Key.SetValue(null, Copy(s.Value));
    }

    static object Copy(object v)
    {
        if (v is Array a)
            return a.Clone();
        if (v is IList || v is IDictionary)
            return Activator.CreateInstance(v.GetType(), v);
        if (v != null && v.GetType().Assembly == typeof(Stage).Assembly && !v.GetType().IsValueType && !(v is Delegate))
            return Activator.CreateInstance(v.GetType(), true);
        return v;
    }
}
