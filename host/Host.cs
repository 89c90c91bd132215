// The start program: stands in for the Unity player. It registers the scene builders, loads the
// Main scene through SS.Scene.SceneManager, runs frames and takes typed commands (README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    public readonly StringWriter output = new StringWriter();

    /// <summary>Starts the game: the Main scene loaded and its first frame run. The game server's
    /// state is in serverFile; facebook ("ID:NAME", null for the default) is the device's Facebook user.</summary>
    public Host(string dataDir, string serverFile, bool offline = false, string versionUrl = null, string facebook = null)
    {
        Scenes.versionUrl = versionUrl;
        Engine.output = output;
        Engine.Start(dataDir);
        GameSparks.GameSparksServer.Load(serverFile);
        GameSparks.GameSparksServer.reachable = !offline;
        if (facebook != null)
        {
            string[] user = facebook.Split(':', 2);
            Facebook.Unity.FB.stubUserId = user[0];
            Facebook.Unity.FB.stubUserName = user[1];
        }
        Scenes.Register();
        SS.Scene.SceneManager.LoadScene(MainController.MAIN_SCENE_NAME);
        Engine.Frame();
    }

    /// <summary>Runs one command and returns what was printed, then the screen.</summary>
    public string Command(string line)
    {
        string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts.Length > 0 ? parts[0] : "show")
        {
            case "tap": Tap(arg); Engine.Frame(); break;
            case "slide": Slide(arg); Engine.Frame(); break;
            case "back": Engine.PressKey(KeyCode.Escape); Engine.Frame(); break;
            case "wait": Engine.Frames(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "pause": Engine.SetPaused(true); Engine.Frame(); break;
            case "resume": Engine.SetPaused(false); Engine.Frame(); break;
            case "draw": Draw(arg); break;
            // No script opens the Screenshot popup without a capture: it opens through the capture.
            case "popup": Engine.Run(() => { if (arg == "Screenshot") BaseScreenshotController.Capture(AdsWrapper.instance); else SS.Scene.SceneManager.Popup(arg); }); Engine.Frame(); break;
            case "show": case "quit": break;
            default: Debug.Log("Unknown command: " + line); break;
        }
        return TakeOutput() + Screen();
    }

    public string TakeOutput()
    {
        string s = output.ToString();
        output.GetStringBuilder().Clear();
        return s;
    }

    /// <summary>The loaded scenes, bottom to top, without the one of the objects kept across loads.</summary>
    public static List<Scene> SceneStack()
    {
        var list = new List<Scene>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene s = SceneManager.GetSceneAt(i);
            if (s.isLoaded && s.name != "DontDestroyOnLoad") list.Add(s);
        }
        return list;
    }

    public static IEnumerable<T> Active<T>(Scene scene) where T : Component
    {
        return scene.GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<T>(false));
    }

    /// <summary>The active component of that type named so (any, without a name), top-most scene
    /// first; a popup's shield keeps the finger from the scenes beneath it.</summary>
    public static T Find<T>(string name) where T : Component
    {
        foreach (Scene scene in SceneStack().AsEnumerable().Reverse())
        {
            T found = Active<T>(scene).FirstOrDefault(c => name == null || c.name == name);
            if (found != null || Active<Image>(scene).Any(i => i.name == "Shield")) return found;
        }
        return null;
    }

    void Tap(string name)
    {
        Button button = Find<Button>(name);
        Toggle toggle = Find<Toggle>(name);
        if (button != null && button.interactable) Engine.Run(() => button.onClick.Invoke());
        else if (toggle != null && toggle.interactable) Engine.Run(() => toggle.isOn = !toggle.isOn);
        else Debug.Log("No active button or toggle named " + name);
    }

    void Slide(string arg)
    {
        string[] parts = arg.Split(' ');
        Slider slider = Find<Slider>(parts[0]);
        if (slider != null && slider.interactable) Engine.Run(() => slider.value = float.Parse(parts[1], CultureInfo.InvariantCulture));
        else Debug.Log("No active slider named " + parts[0]);
    }

    void Draw(string arg)
    {
        Vector3[] points = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p =>
        {
            string[] xy = p.Split(',');
            return new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
        }).ToArray();
        PointerTrigger trigger = Find<PointerTrigger>(null);
        // A finger's drag: the press, then every 10 pixels along the way, each held two frames so
        // that a physics step sees it.
        Engine.SetMouse(points[0], true);
        if (trigger != null) Engine.Run(() => trigger.onDown.Invoke());
        Engine.Frame();
        Vector3 at = points[0];
        foreach (Vector3 p in points)
        {
            int steps = Math.Max(1, (int)Math.Ceiling(Vector3.Distance(at, p) / 10f));
            for (int i = 1; i <= steps; i++)
            {
                Engine.SetMouse(Vector3.Lerp(at, p, i / (float)steps), true);
                Engine.Frame();
                Engine.Frame();
            }
            at = p;
        }
        Engine.SetMouse(points[points.Length - 1], false);
        if (trigger != null) Engine.Run(() => trigger.onUp.Invoke());
        Engine.Frame();
    }

    public static string Screen()
    {
        var sb = new StringBuilder();
        List<Scene> stack = SceneStack();
        sb.AppendLine("Scenes: " + string.Join(" > ", stack.Select((s, i) => i == 0 ? s.name : s.name + " (popup)")));
        foreach (Scene scene in stack)
        {
            sb.AppendLine("--- " + scene.name);
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                foreach (Component c in root.GetComponentsInChildren<Component>(false))
                {
                    if (c is Behaviour b && !b.enabled) continue;
                    switch (c)
                    {
                        case TextMeshProUGUI t: TextLine(sb, t.name, t.text); break;
                        case Text t: TextLine(sb, t.name, t.text); break;
                        case Button bt: sb.AppendLine("  [" + bt.name + "]" + (bt.interactable ? "" : " [off]")); break;
                        case Toggle tg: sb.AppendLine("  " + (tg.isOn ? "[x] " : "[ ] ") + tg.name + (tg.interactable ? "" : " [off]")); break;
                        case Slider sl: sb.AppendLine("  " + sl.name + " = " + sl.value.ToString("0.##", CultureInfo.InvariantCulture)); break;
                        case Image im when im.sprite != null: Picture(sb, im.name, im.sprite.texture); break;
                        case RawImage ri: Picture(sb, ri.name, ri.texture); break;
                        case KanjiRenderer kr: sb.Append(Strokes(kr)); break;
                    }
                }
            }
        }
        return sb.ToString();
    }

    static void TextLine(StringBuilder sb, string name, string text)
    {
        if (!string.IsNullOrEmpty(text)) sb.AppendLine("  " + name + ": " + text.Replace("\n", " / "));
    }

    // Whose Facebook picture an image holds (the placeholder's name says it).
    static void Picture(StringBuilder sb, string name, Texture texture)
    {
        if (texture != null && texture.name.StartsWith("picture ")) sb.AppendLine("  " + name + ": " + texture.name);
    }

    // Each stroke's points as the camera of the renderer's scene (else the UI camera) shows them on
    // screen; "(start)" marks a stroke whose start node is shown.
    static string Strokes(KanjiRenderer renderer)
    {
        if (renderer.kanji == null) return "";
        var sb = new StringBuilder();
        Camera camera = renderer.gameObject.scene.GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<Camera>()).FirstOrDefault() ?? SS.Scene.SceneManager.CameraUI;
        KanjiNode[] nodes = renderer.GetComponentsInChildren<KanjiNode>();
        var strokes = (List<List<Vector3>>)Build.Get(renderer, "m_PositionBuffer");
        for (int i = 0; i < strokes.Count; i++)
        {
            sb.Append("  Kanji " + renderer.kanji + " stroke " + (i + 1) + ":");
            foreach (Vector3 p in strokes[i])
            {
                Vector3 s = camera.WorldToScreenPoint(p);
                sb.Append(" " + Mathf.RoundToInt(s.x) + "," + Mathf.RoundToInt(s.y));
            }
            sb.AppendLine(nodes.Any(n => n.line == i && n.index == 0 && n.GetComponent<MeshRenderer>().enabled) ? " (start)" : "");
        }
        return sb.ToString();
    }
}
