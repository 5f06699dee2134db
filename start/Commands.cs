// The start's commands: wait, click, tap, drag, key, offline, online and show.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    public static void Execute(string line)
    {
        // A null separator splits on any whitespace and empty entries are dropped, so "tap  10 20"
        // gives three parts; a missing argument throws IndexOutOfRangeException.
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        switch (a[0])
        {
            case "wait": Engine.Run(F(a[1])); break;
            case "click": Click(a[1]); break;
            case "tap": Tap(F(a[1]), F(a[2])); break;
            case "drag": Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4])); break;
            case "key": Engine.PressKey(Enum.Parse<KeyCode>(a[1])); Engine.Frame(); break;
            case "offline": Engine.Online = false; break;
            case "online": Engine.Online = true; break;
            case "show": Console.Write(Show()); break;
            default: throw new ArgumentException("unknown command");
        }
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse the same whatever the machine's locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // Presses the active Button or Toggle on the object named NAME ("Parent/NAME" picks among namesakes)
    // as a finger does: down at its place on the screen, a frame, up there with the click, a frame.
    public static bool Click(string path)
    {
        string[] names = path.Split('/');
        // The last part of the path must equal the object's name; the earlier parts must be found
        // among its ancestors going upward, from right to left, with other objects allowed in
        // between.
        foreach (GameObject go in Objects().Where(g => g.name == names[names.Length - 1] && Under(g, names)))
        {
            Button b = go.GetComponent<Button>();
            Image img = go.GetComponent<Image>();
            // An image that takes no raycasts could not be hit by a finger, so the search goes on
            // to the next namesake.
            if (img && !img.raycastTarget)
                continue;
            if (b && b.enabled)
            {
                Press(go, () => b.onClick.Invoke());
                return true;
            }
            Toggle t = go.GetComponent<Toggle>();
            if (t && t.enabled)
            {
                // Setting isOn flips the toggle as a click would, which also raises its
                // onValueChanged listeners.
                Press(go, () => t.isOn = !t.isOn);
                return true;
            }
        }
        // A frame still passes on failure, so every click command advances the game by at least
        // one frame.
        Console.WriteLine("nothing to click: " + path);
        Engine.Frame();
        return false;
    }

    static void Press(GameObject go, Action click)
    {
        // The object's world position turned into screen pixels is where the touch lands.
        Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
        Engine.Pointer(p, TouchPhase.Began);
        Engine.Frame();
        Engine.Pointer(p, TouchPhase.Ended);
        // The click runs after the pointer is lifted and before the second frame, so its effects
        // show in that frame.
        click();
        Engine.Frame();
    }

    static bool Under(GameObject go, string[] names)
    {
        Transform t = go.transform.parent;
        for (int i = names.Length - 2; i >= 0; i--)
        {
            while (t && t.name != names[i])
                t = t.parent;
            if (!t)
                return false;
        }
        return true;
    }

    public static void Tap(float x, float y)
    {
        Engine.Pointer(new Vector2(x, y), TouchPhase.Began);
        Engine.Frame();
        Engine.Pointer(new Vector2(x, y), TouchPhase.Ended);
        Engine.Frame();
    }

    public static void Drag(float x1, float y1, float x2, float y2)
    {
        // Six moves between the ends: a drag from (0,0) to (60,0) passes x 10, 20 and so on up to
        // 60, then lifts at (60,0), eight frames in all.
        const int steps = 6;
        Engine.Pointer(new Vector2(x1, y1), TouchPhase.Began);
        Engine.Frame();
        for (int i = 1; i <= steps; i++)
        {
            Engine.Pointer(Vector2.Lerp(new Vector2(x1, y1), new Vector2(x2, y2), i / (float)steps), TouchPhase.Moved);
            Engine.Frame();
        }
        Engine.Pointer(new Vector2(x2, y2), TouchPhase.Ended);
        Engine.Frame();
    }

    // Every active object of the scene, depth first.
    public static System.Collections.Generic.IEnumerable<GameObject> Objects()
    {
        // GetComponentsInChildren without its flag skips inactive objects, so only objects active
        // in the hierarchy are yielded, each parent before its children.
        foreach (GameObject root in Engine.SceneRoots())
            if (root.activeSelf)
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                    yield return t.gameObject;
    }

    // The screen: each active object under its parent, its text, buttons, toggles and colliders.
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in Engine.SceneRoots())
            if (root.activeSelf)
                Print(root.transform, 0, sb);
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        // Two spaces per level show the nesting: a child of a root starts with two spaces.
        sb.Append(' ', depth * 2).Append(go.name);
        Text text = go.GetComponent<Text>();
        TextMesh mesh = go.GetComponent<TextMesh>();
        string s = text ? text.text : mesh ? mesh.text : null;
        // Newlines are escaped so each object stays on one output line.
        if (!string.IsNullOrEmpty(s))
            sb.Append(" \"").Append(s.Replace("\n", "\\n")).Append('"');
        if (go.GetComponent<Button>())
            sb.Append(" [button]");
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle)
            sb.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
        Collider2D col = go.GetComponent<Collider2D>();
        if (col && col.enabled)
        {
            // The collider's centre in screen pixels, rounded, is a point a tap command can use to
            // hit it.
            Vector3 p = Camera.main.WorldToScreenPoint(col.bounds.center);
            sb.Append(" @").Append(Mathf.RoundToInt(p.x)).Append(',').Append(Mathf.RoundToInt(p.y));
        }
        sb.Append('\n');
        // Children are filtered by activeSelf, the same rule as for roots, so a hidden branch is
        // left out whole.
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf)
                Print(t.GetChild(i), depth + 1, sb);
    }
}
