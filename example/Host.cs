// The host's part: runs the frame loop and answers typed commands (click, type, key, hold, release,
// choose, wait, resize, show, quit), as a player's mouse, keyboard and eyes would.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    public const string Help = "commands: click NAME | type TEXT | key NAME | hold NAME | release NAME | choose NAME INDEX | wait SECONDS | resize W H | show | quit";

    /// <summary>Objects drawn under a screen: each is seen only while its screen is up.</summary>
    public static readonly Dictionary<GameObject, GameObject> covered = new();

    /// <summary>
    /// Checks the object's own active state, then walks up from it through every ancestor. If any
    /// of them is a key in covered whose screen is inactive, the object counts as hidden. A
    /// settings row under MentalAdditionLogic is hidden while Settings is off.
    /// </summary>
    public static bool Visible(GameObject go)
    {
        if (!go.activeInHierarchy) return false;
        for (var t = go.transform; t != null; t = t.parent)
            if (covered.TryGetValue(t.gameObject, out var screen) && !screen.activeInHierarchy) return false;
        return true;
    }

    /// <summary>One frame; a web request in flight is waited for first, so its answer lands in a frame.</summary>
    public void Frame()
    {
        // Polls every 2 ms while a web request is busy. After 15 seconds it runs the frame anyway,
        // so a stuck request cannot hang the host.
        var clock = Stopwatch.StartNew();
        while (UnityWebRequest.busy && clock.Elapsed.TotalSeconds < 15) Thread.Sleep(2);
        Lifecycle.Frame();
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) Frame();
    }

    /// <summary>
    /// Frames = ceiling(seconds × rate), using 60 when targetFrameRate is 0 or less. At 60, wait
    /// 0.5 gives 30 frames, wait 0.01 gives 1 and wait 0 gives none.
    /// </summary>
    public void Wait(float seconds) => Frames((int)Math.Ceiling(seconds * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60)));

    /// <summary>The active object with this name, or with this path's last names ("Parent/Child").</summary>
    public GameObject Find(string name)
    {
        // Matches from the last name upward through parents; the walk succeeds when every part is
        // used. "Confirmation/Yes" matches a Yes whose parent is Confirmation, whatever lies
        // above. With duplicates, the first visible object in AllObjects order wins.
        var parts = name.Split('/');
        foreach (var go in SceneManager.AllObjects())
        {
            if (!Visible(go)) continue;
            var t = go.transform;
            int i = parts.Length - 1;
            while (i >= 0 && t != null && t.gameObject.name == parts[i])
            {
                t = t.parent;
                i--;
            }
            if (i < 0) return go;
        }
        return null;
    }

    public string Execute(string line)
    {
        // Splits at the first space only, so everything after the verb stays one argument with its
        // inner spaces. The verb is case-insensitive, and a blank line returns an empty reply.
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string verb = words[0].ToLowerInvariant(), rest = words.Length > 1 ? words[1].Trim() : "";
        switch (verb)
        {
            case "click": return Click(rest);
            case "type": return TypeText(rest);
            case "key": return Key(rest, true, true);
            case "hold": return Key(rest, true, false);
            case "release": return Key(rest, false, true);
            case "choose": return Choose(rest);
            case "wait":
                // Parsed with the invariant culture, so "0.5" works whatever the machine's locale.
                // Negative values are refused.
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0) return "wait takes a number of seconds";
                Wait(seconds);
                return $"waited {seconds.ToString(CultureInfo.InvariantCulture)} s";
            case "resize":
                var size = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (size.Length != 2 || !int.TryParse(size[0], out int w) || !int.TryParse(size[1], out int h) || w <= 0 || h <= 0) return "resize takes a width and a height";
                // Always windowed. One frame lets the new size take effect, and the reply reports
                // the size the screen actually has.
                Screen.SetResolution(w, h, FullScreenMode.Windowed);
                Frame();
                return $"window {Screen.width}x{Screen.height} {Screen.fullScreenMode}";
            case "show": return Show();
            default: return "unknown command: " + verb + "\n" + Help;
        }
    }

    string Click(string name)
    {
        var go = Find(name);
        if (go == null) return $"no {name} on screen";
        var selectable = go.GetComponent<Selectable>();
        if (selectable == null) return $"{name} cannot be clicked";
        if (!selectable.interactable) return $"{name} is not interactable";
        // Selects the object first, then acts: a Button fires onClick and a Toggle flips. Any
        // other Selectable is only selected. The frame after lets Update and coroutines react
        // before the reply.
        Safely(() =>
        {
            EventSystem.current?.SetSelectedGameObject(go);
            if (selectable is Button button) button.onClick.Invoke();
            if (selectable is Toggle toggle) toggle.isOn = !toggle.isOn;
        });
        Frame();
        return "clicked " + name;
    }

    string Choose(string rest)
    {
        // The option number is taken after the last space, so dropdown names with spaces work.
        // "choose Level Select 2" gives the name "Level Select" and index 2.
        int cut = rest.LastIndexOf(' ');
        if (cut < 0 || !int.TryParse(rest.Substring(cut + 1), out int index)) return "choose takes a dropdown's name and an option number";
        string name = rest.Substring(0, cut);
        var go = Find(name);
        var dropdown = go?.GetComponentInChildren<TMP_Dropdown>();
        if (dropdown == null) return $"no dropdown {name} on screen";
        // Out-of-range indexes are refused here, before the dropdown is touched. With three
        // options, 3 gives "options 0 to 2".
        if (index < 0 || index >= dropdown.options.Count) return $"{name} has options 0 to {dropdown.options.Count - 1}";
        Safely(() =>
        {
            EventSystem.current?.SetSelectedGameObject(dropdown.gameObject);
            dropdown.value = index;
        });
        Frame();
        return $"chose {dropdown.shownText}";
    }

    /// <summary>A pointer event: a script's exception is logged, as the event system does.</summary>
    static void Safely(Action action)
    {
        // Exceptions are logged instead of thrown, so one failing script handler does not end the
        // command loop.
        try
        {
            action();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
    }

    static KeyCode KeyFor(char c)
    {
        // Digits map to Alpha0–Alpha9 and letters of either case to A–Z. Any other character uses
        // its own code when KeyCode defines it, such as ' ' to Space; otherwise it maps to None.
        if (char.IsDigit(c)) return KeyCode.Alpha0 + (c - '0');
        if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z') return KeyCode.A + (char.ToLowerInvariant(c) - 'a');
        return Enum.IsDefined(typeof(KeyCode), (int)c) ? (KeyCode)c : KeyCode.None;
    }

    static bool TryKey(string name, out KeyCode key)
    {
        if (name.Length == 1)
        {
            key = KeyFor(name[0]);
            return key != KeyCode.None;
        }
        // Longer names are parsed case-insensitively, as in "return" or "keypad5". Pure numbers
        // like "13" are rejected even though Enum.TryParse accepts them.
        return Enum.TryParse(name, true, out key) && Enum.IsDefined(key) && !int.TryParse(name, out _);
    }

    string Key(string name, bool press, bool release)
    {
        if (!TryKey(name, out var key)) return $"unknown key {name}";
        if (press)
        {
            bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            int shifted = "1234567890-=".IndexOf(name);
            // Keypad keys type their digit. Named keys type nothing, except Space. A single
            // character types itself unless Shift is held, when "1234567890-=" give "!@#$%^&*()_+"
            // and letters go upper case. With LeftShift held, "key 3" types "#".
            string typed = key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9 ? ((int)(key - KeyCode.Keypad0)).ToString() : name.Length != 1 ? (key == KeyCode.Space ? " " : "") : !shift ? name : shifted >= 0 ? "!@#$%^&*()_+"[shifted].ToString() : name.ToUpperInvariant();
            // Press and release each get their own frame, so scripts see the key down in one frame
            // and up in the next. hold and release do only one half each.
            Input.Press(key, typed);
            Frame();
        }
        if (release)
        {
            Input.Release(key);
            Frame();
        }
        return (press && release ? "pressed " : press ? "holding " : "released ") + key;
    }

    string TypeText(string text)
    {
        if (text.Length == 0) return "type takes the text to type";
        // Each character is pressed with its own text, so case is kept without Shift. Characters
        // with no key still send their text under KeyCode.None. One character's release and the
        // next one's press both happen before the same frame; the last frame delivers the final
        // release.
        foreach (char c in text)
        {
            var key = KeyFor(c);
            Input.Press(key, c.ToString());
            Frame();
            Input.Release(key);
        }
        Frame();
        return "typed " + text;
    }

    /// <summary>
    /// Removes rich-text tags, so "&lt;b&gt;12&lt;/b&gt;" gives "12". Null gives an empty string.
    /// </summary>
    public static string Plain(string text) => Regex.Replace(text ?? "", "<[^>]*>", "");

    /// <summary>An image is seen when it has a sprite, is enabled and not faded out.</summary>
    static bool Seen(Image image) => image != null && image.sprite != null && image.enabled && image.color.a > 0;

    /// <summary>A text's colour, where a script changed it from the default white.</summary>
    static string Tint(Color c) => c.Equals(Color.white) ? "" : $" (#{(int)Math.Round(c.r * 255):X2}{(int)Math.Round(c.g * 255):X2}{(int)Math.Round(c.b * 255):X2})";

    /// <summary>What a person sees: the top bar, each active text by its object's name (with its
    /// colour where a script changed it), each image's sprite, the fields, dropdowns, toggles and
    /// buttons, the selected object and the window size.</summary>
    public string Show()
    {
        var output = new StringBuilder();
        // The top bar is reported once here from its three named parts. Objects whose names begin
        // with TopBar are skipped below so they are not listed twice.
        var bar = UnityEngine.Object.FindObjectOfType<VeryBackgroundManager>();
        if (bar != null)
        {
            var logo = Find("TopBarLogo")?.GetComponent<Image>()?.sprite;
            output.AppendLine($"top bar: [{logo?.name}] {Plain(Find("TopBarTitle")?.GetComponent<TMP_Text>()?.text)} | {Plain(Find("TopBarSubtitle")?.GetComponent<TMP_Text>()?.text)}");
        }
        var buttons = new List<string>();
        foreach (var go in SceneManager.AllObjects().Where(Visible))
        {
            if (go.name.StartsWith("TopBar")) continue;
            // Only the object's own components are taken; its children come up on their own turn
            // in the outer loop.
            foreach (var c in go.GetComponentsInChildren<Component>().Where(c => c.gameObject == go))
            {
                switch (c)
                {
                    // Texts whose parent is a Button are skipped, because the button entry carries
                    // them as its label. Tint adds a colour only when it is not white: pure red
                    // gives " (#FF0000)".
                    case TMP_Text t when Plain(t.text).Trim().Length > 0 && go.transform.parent?.GetComponent<Button>() == null:
                        output.AppendLine($"{go.name}: {Plain(t.text)}{Tint(t.color)}");
                        break;
                    // Images on a Selectable are left to that control's entry. Only a visible
                    // sprite, on an enabled image with alpha above 0, is listed.
                    case Image i when go.GetComponent<Selectable>() == null && Seen(i):
                        output.AppendLine($"{go.name}: [{i.sprite.name}]");
                        break;
                    case TMP_InputField f:
                        output.AppendLine($"{go.name}: [{f.text}]");
                        break;
                    case TMP_Dropdown d:
                        output.AppendLine($"{go.name}: <{d.shownText}>");
                        break;
                    case Toggle t:
                        output.AppendLine($"{go.name}: [{(t.isOn ? "x" : " ")}]");
                        break;
                    case Button b:
                        string label = go.GetComponentInChildren<TMP_Text>()?.text;
                        var image = go.GetComponent<Image>();
                        // The label is shown only where it differs from the object's name, the
                        // sprite only where seen, and "(locked)" when the button is not
                        // interactable.
                        buttons.Add(go.name + (label != null && label != go.name ? $" ({Plain(label)})" : "") + (Seen(image) ? $" [{image.sprite.name}]" : "") + (b.interactable ? "" : " (locked)"));
                        break;
                }
            }
        }
        if (buttons.Count > 0) output.AppendLine("buttons: " + string.Join(", ", buttons));
        output.AppendLine("selected: " + (EventSystem.current?.currentSelectedGameObject?.name ?? "nothing"));
        output.Append($"window: {Screen.width}x{Screen.height} {Screen.fullScreenMode}");
        return output.ToString();
    }
}
