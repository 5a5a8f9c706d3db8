// The example host: does the engine's part. It builds the scenes (Scenes.cs), takes a player's keys
// and mouse as typed commands, one a line, and runs the frames.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public static bool clearSaves;

    public static void Main(string[] args)
    {
        Boot("game.prefs", args.Contains("--clear-saves"));
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try { Console.Write(Run(line)); }
            catch (Exception e) { Console.WriteLine("can't do that: " + e.Message); }
        }
    }

    public static void Boot(string prefsFile, bool clear)
    {
        clearSaves = clear;
        PlayerPrefs.path = prefsFile;
        Input.Clear();
        Engine.quitRequested = false;
        Engine.sceneBuilders[0] = Scenes.LevelSelect;
        Engine.sceneBuilders[1] = () => Scenes.Level(1);
        Engine.sceneBuilders[2] = () => Scenes.Level(2);
        Engine.Load(0);
    }

    // Runs commands, separated by new lines or ';', and returns what they show.
    public static string Run(string commands)
    {
        var o = new StringBuilder();
        foreach (var command in commands.Split('\n', ';').Select(c => c.Trim()).Where(c => c != ""))
        {
            string[] w = command.Split(' ');
            string rest = string.Join(" ", w.Skip(1));
            switch (w[0])
            {
                case "frames": for (int i = int.Parse(w[1]); i > 0 && !Engine.quitRequested; i--) Engine.Frame(); break;
                case "hold": Input.Hold(Key(w[1])); break;
                case "release": Input.Release(Key(w[1])); break;
                case "press": Input.Press(Key(w[1])); Engine.Frame(); break;
                case "scroll": Input.mouseScrollDelta = new Vector2(0, float.Parse(w[1])); Engine.Frame(); break;
                case "mouse":
                    float x;
                    Input.mousePosition = float.TryParse(w[1], out x) ? new Vector3(x, float.Parse(w[2]), 0)
                        : Camera.main.WorldToScreenPoint(GameObject.Find(rest).transform.position);
                    break;
                case "click":
                    var b = Find(rest) == null ? null : Find(rest).GetComponent<Button>();
                    if (b != null && b.isActiveAndEnabled) b.onClick.Invoke(); else o.AppendLine(rest + " can't be clicked");
                    break;
                case "set": Set(string.Join(" ", w.Skip(1).Take(w.Length - 2)), w[w.Length - 1]); break;
                case "show": Show(o); break;
                case "inspect": Inspect(Find(rest), o); break;
                case "gizmos":
                    Gizmos.drawn.Clear();
                    foreach (var mb in UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour))) Engine.Send((MonoBehaviour)mb, "OnDrawGizmos");
                    foreach (var d in Gizmos.drawn) o.AppendLine(d);
                    break;
                default: o.AppendLine("unknown command: " + command); break;
            }
        }
        return o.ToString();
    }

    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name); }

    // Active objects first, then any of that name.
    public static GameObject Find(string name) { return GameObject.Find(name) ?? Engine.objects.FirstOrDefault(g => g.name == name); }

    static void Set(string name, string value)
    {
        GameObject g = GameObject.Find(name);
        if (g.GetComponent<Slider>() != null) { g.GetComponent<Slider>().value = float.Parse(value); g.GetComponent<Slider>().onValueChanged.Invoke(); }
        if (g.GetComponent<Toggle>() != null) { g.GetComponent<Toggle>().isOn = bool.Parse(value); g.GetComponent<Toggle>().onValueChanged.Invoke(); }
        if (g.GetComponent<Dropdown>() != null) { g.GetComponent<Dropdown>().value = int.Parse(value); g.GetComponent<Dropdown>().onValueChanged.Invoke(); }
    }

    static void Show(StringBuilder o)
    {
        o.AppendLine("scene " + Application.loadedLevel + (Time.timeScale == 0 ? " (paused)" : ""));
        foreach (Canvas c in UnityEngine.Object.FindObjectsOfType(typeof(Canvas)))
            foreach (Transform panel in c.transform)
                if (panel.gameObject.activeInHierarchy && panel.childCount > 0) o.AppendLine("panel: " + panel.name);
        foreach (Text t in UnityEngine.Object.FindObjectsOfType(typeof(Text))) o.AppendLine("text " + t.name + ": " + t.text.Replace("\n", "/"));
        if (Camera.main != null) o.AppendLine("view at " + Camera.main.transform.position);
    }

    static void Inspect(GameObject g, StringBuilder o)
    {
        if (g == null) { o.AppendLine("no such object"); return; }
        o.AppendLine(g.name + " at " + g.transform.position + (g.activeInHierarchy ? " active" : " inactive") + ", layer " + g.layer
            + (g.transform.parent != null ? ", under " + g.transform.parent.name : ""));
        foreach (var c in g.GetComponents<Component>())
        {
            o.Append("  " + c.GetType().Name + ":");
            foreach (var f in c.GetType().GetFields().Where(f => !f.IsStatic))
            {
                var v = f.GetValue(c);
                var a = v as Array;
                o.Append(" " + f.Name + "=" + (a != null ? "[" + string.Join(", ", a.Cast<object>()) + "]" : v));
            }
            if (c is Renderer) o.Append(" color=" + ((Renderer)c).material.color);
            if (c is Slider) o.Append(" value=" + ((Slider)c).value + " maxValue=" + ((Slider)c).maxValue);
            o.AppendLine();
        }
        foreach (var r in g.transform.GetComponentsInChildren<Renderer>().Where(r => r.gameObject != g))
            o.AppendLine("  " + r.transform.parent.name + " > " + r.name + " color=" + r.material.color);
    }
}
