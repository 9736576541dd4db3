/*
 * Runs the game without a screen. Main starts the host on the first scene, then hands each line of
 * standard input to Run. Run echoes the line and turns its first word into pointer input, a button
 * click, a timed wait, a push message or a text listing of what is on screen. The pointer, tap and
 * push commands, and a click that finds its button, each run a frame before the next line is read.
 * Click and Look both walk the active object tree through Active. Unknown commands and bad
 * arguments print "error:" lines, and the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads the first scene, runs frames on the simulated clock and reads one command
/// a line from standard input until quit or the end of input.
/// </summary>
public static class Program
{
    private const string FirstScene = "HomeSceneShare";

    public static int Main(string[] args)
    {
        // Sets the invariant culture for threads started later and for this one, so numbers the
        // game formats or parses always use a '.' decimal point.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.Start(FirstScene);
        string line;
        // ReadLine gives null at the end of input, so running out of lines ends the loop just as
        // quit does.
        while ((line = Console.In.ReadLine()) != null)
        {
            if (!Run(line.Trim()))
                break;
        }
        Host.Quit();
        return 0;
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Run(string line)
    {
        // Blank lines and lines starting with # are skipped without an echo, so a script can carry
        // comments.
        if (line.Length == 0 || line.StartsWith("#"))
            return true;
        // The echo comes before the command runs, so any output appears under the line that caused
        // it.
        Console.Out.WriteLine("> " + line);
        // Main passes trimmed, non-empty lines here, so words has at least one entry; repeated
        // spaces give no empty words.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "wait":
                    Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    // The optional third word narrows the click to a button showing that label.
                    Click(words[1], words.Length > 2 ? words[2] : null);
                    break;
                case "down":
                    Host.PointerDown(Point(words));
                    Host.Frame();
                    break;
                case "move":
                    Host.PointerMove(Point(words));
                    Host.Frame();
                    break;
                case "up":
                    Host.PointerUp(Point(words));
                    Host.Frame();
                    break;
                // A frame runs between press and release, so the down and the up reach the game in
                // separate frames.
                case "tap":
                    Host.PointerDown(Point(words));
                    Host.Frame();
                    Host.PointerUp(Point(words));
                    Host.Frame();
                    break;
                case "look":
                    Console.Out.Write(Look());
                    break;
                case "push":
                    Dictionary<string, object> message = new Dictionary<string, object>();
                    // Each later word is split at its first '=': "a=b=c" gives key a with value
                    // "b=c", a word with no '=' gets an empty value, and a repeated key keeps its
                    // last value.
                    foreach (string kv in words.Skip(1))
                    {
                        int eq = kv.IndexOf('=');
                        message[eq < 0 ? kv : kv.Substring(0, eq)] = eq < 0 ? string.Empty : kv.Substring(eq + 1);
                    }
                    DalbeNia.GCM.Deliver(message);
                    Host.Frame();
                    break;
                default:
                    Console.Out.WriteLine("error: unknown command " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.Out.WriteLine("error: bad arguments for " + words[0]);
        }
        return true;
    }

    /// <summary>
    /// Screen pixel coordinates from the second and third words; fewer words throw
    /// IndexOutOfRangeException, which Run reports.
    /// </summary>
    private static Vector2 Point(string[] words)
    {
        return new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Depth-first, parent before children. An object that is inactive itself hides its whole
    /// subtree, because the check is made at each level. This order decides which button counts as
    /// first in Click.
    /// </summary>
    private static IEnumerable<GameObject> Active(GameObject go)
    {
        if (go == null || !go.activeSelf)
            yield break;
        yield return go;
        foreach (Transform child in go.transform)
        {
            foreach (GameObject g in Active(child.gameObject))
                yield return g;
        }
    }

    /// <summary>
    /// The first active, interactable button on an object of that name, and when a label is given,
    /// one that shows it as a text or a sprite, clicked as a touch would.
    /// </summary>
    private static void Click(string name, string label)
    {
        foreach (GameObject go in Host.Roots().SelectMany(Active))
        {
            Button b = go.GetComponent<Button>();
            if (go.name == name && b != null && b.enabled && b.interactable && (label == null || Shows(go, label)))
            {
                // Only the first match is clicked; its listeners are invoked inside a frame run by
                // the host.
                Host.Frame(b.onClick.Invoke);
                return;
            }
        }
        Console.Out.WriteLine("error: no active button " + name);
    }

    /// <summary>
    /// GetComponentsInChildren includes the object itself, so a label on the button's own Text or
    /// Image also matches.
    /// </summary>
    private static bool Shows(GameObject go, string label)
    {
        return go.GetComponentsInChildren<Text>().Any(t => t.text == label)
            || go.GetComponentsInChildren<Image>().Any(i => i.sprite != null && i.sprite.name == label);
    }

    /// <summary>
    /// A root object has depth 0; each parent adds one level, which becomes two spaces of indent in
    /// Look.
    /// </summary>
    private static int Depth(Transform t)
    {
        int d = 0;
        for (; t.parent != null; t = t.parent)
            d++;
        return d;
    }

    private static bool OnScreen(Vector2 p)
    {
        return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
    }

    /// <summary>
    /// The scene's name; each active object that shows something on screen, indented by depth, with
    /// its text, its sprite, [button] when it can be clicked and the screen position of a world
    /// object; the web views; the music and the looping sounds that play.
    /// </summary>
    public static string Look()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("[scene " + SceneManager.GetActiveScene().name + "]");
        Camera cam = Camera.main;
        foreach (GameObject go in Host.Roots().SelectMany(Active))
        {
            Vector2? ui = Host.UIScreenPosition(go.transform);
            Vector2 screen = ui ?? (cam == null ? Vector2.zero : (Vector2)cam.WorldToScreenPoint(go.transform.position));
            // A world object counts only if its layer bit is in the camera's culling mask; layer
            // 5, for example, needs bit 32. With no main camera, no world object is seen.
            bool seen = ui != null || (cam != null && (cam.cullingMask & (1 << go.layer)) != 0);
            if (!seen || !OnScreen(screen))
                continue;
            string shows = string.Empty;
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                shows += " \"" + text.text.Replace("\r", "\\r").Replace("\n", "\\n") + "\"";
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null && !string.IsNullOrEmpty(mesh.text))
                shows += " \"" + mesh.text + "\"";
            Image image = go.GetComponent<Image>();
            // A fully transparent image, alpha 0, is left out even when it is active.
            if (image != null && image.enabled && image.sprite != null && image.color.a > 0)
                shows += " <" + image.sprite.name + ">";
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled && sprite.sprite != null)
                shows += " <" + sprite.sprite.name + ">";
            Slider slider = go.GetComponent<Slider>();
            if (slider != null)
                shows += string.Format(CultureInfo.InvariantCulture, " [slider {0:0.##}]", slider.value);
            Button button = go.GetComponent<Button>();
            if (button != null && button.enabled && button.interactable)
                shows += " [button]";
            // An object that shows nothing is skipped, but its children are still listed, since
            // the enumeration is flat.
            if (shows.Length == 0)
                continue;
            // Only world objects get coordinates, rounded to whole pixels.
            if (ui == null)
                shows += string.Format(CultureInfo.InvariantCulture, " @({0:F0},{1:F0})", screen.x, screen.y);
            sb.AppendLine(new string(' ', 2 * Depth(go.transform)) + go.name + shows);
        }
        foreach (UniWebView web in UniWebView.Shown)
            sb.AppendLine("[webview] " + web.url + " " + Title(web.page));
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
        {
            if (source.isPlaying)
                sb.AppendLine("[playing] " + source.clip.name);
        }
        return sb.ToString();
    }

    /// <summary>
    /// The number 7 is the length of "&lt;title&gt;". For "&lt;title&gt;Hi&lt;/title&gt;", a is 0
    /// and b is 9, giving "Hi" in quotes. A missing tag, or a closing tag before the opening one,
    /// gives an empty string.
    /// </summary>
    private static string Title(string page)
    {
        if (page == null)
            return string.Empty;
        int a = page.IndexOf("<title>", StringComparison.OrdinalIgnoreCase);
        int b = page.IndexOf("</title>", StringComparison.OrdinalIgnoreCase);
        return a >= 0 && b > a ? "\"" + page.Substring(a + 7, b - a - 7) + "\"" : string.Empty;
    }
}
