/*
 * Turns each typed line into player input or a look at the running scene. Execute splits the line
 * into words, echoes it and hands it to Run, which dispatches on the first word. Frame commands
 * step Engine until a quit is requested, and mouse, key, message and contact commands change state
 * that the next frame reads. The sun is looked up by path on every use, and touching pairs each
 * touch with its later leave. Finish belongs after the command loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the player's part from typed commands, one a line: frames, the mouse and keys, UI clicks
/// and animation events through SendMessage, the contacts the engine stand-in does not detect, and
/// what the screen shows. The commands are listed in the README.
/// </summary>
public class Host
{
    /// <summary>
    /// Keyed by the name typed after touch, holding the collider that contact began on; leave
    /// removes the entry and a repeated touch replaces it.
    /// </summary>
    readonly Dictionary<string, Collider2D> touching = new Dictionary<string, Collider2D>();

    /// <summary>Runs one command; false once the game has quit.</summary>
    public bool Execute(string line)
    {
        // Empty entries are dropped, so runs of spaces and tabs count as one separator and a blank
        // line gives no words.
        string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        Console.WriteLine("> " + string.Join(" ", w));
        try
        {
            // Too few words raise IndexOutOfRangeException, an unparsable number raises
            // FormatException and an unknown key name raises ArgumentException from Enum.Parse;
            // each is reported and the session goes on, while any other exception propagates.
            Run(w);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            Console.WriteLine("bad command: " + string.Join(" ", w));
        }
        // False ends the read loop in Main once a command has led the game to request quitting.
        return !Engine.quitRequested;
    }

    /// <summary>The end of the session: OnApplicationQuit, then the player saves PlayerPrefs.</summary>
    public void Finish()
    {
        // Sent before saving, so whatever the scripts store on quit is part of the save.
        Engine.SendToAll("OnApplicationQuit");
        PlayerPrefs.Save();
    }

    void Run(string[] w)
    {
        switch (w[0])
        {
            case "frames": Frames(int.Parse(w[1])); break;
            // Seconds are converted at 60 frames a second and rounded: wait 1.5 runs 90 frames,
            // wait 0.01 runs 1.
            case "wait": Frames((int)Math.Round(Number(w[1]) * 60)); break;
            case "press":
                // The button stays held across frames until a release command.
                Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
                Input.SetMouseButton(0, true);
                break;
            case "move": Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0); break;
            case "release": Input.SetMouseButton(0, false); break;
            case "keydown": SetKey(w[1], true); break;
            case "keyup": SetKey(w[1], false); break;
            case "key":
                // The key is down for exactly one frame and is up again before the next command.
                SetKey(w[1], true);
                Frames(1);
                SetKey(w[1], false);
                break;
            // Words after the method name are joined by single spaces into one string argument;
            // with none, null is passed.
            case "send": Send(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
            case "touch": Touch(w[1]); break;
            case "leave": Leave(w[1]); break;
            case "warp": Warp(Number(w[1]), Number(w[2])); break;
            case "pause": Engine.SendToAll("OnApplicationPause", true); break;
            case "resume": Engine.SendToAll("OnApplicationPause", false); break;
            case "screen": PrintScreen(); break;
            case "inspect": Inspect(w[1]); break;
            case "seed": UnityEngine.Random.InitState(int.Parse(w[1])); break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    static float Number(string text)
    {
        // Invariant culture makes the dot the decimal point whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    public static void Frames(int count)
    {
        // Stops early once quit is requested, so no frame runs after the game has asked to end.
        for (int i = 0; i < count && !Engine.quitRequested; i++) Engine.Frame();
    }

    /// <summary>Unity key names; Mouse1 is the right button.</summary>
    static void SetKey(string name, bool down)
    {
        // Names must match a KeyCode member exactly, case included.
        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name);
        // The right button goes into the mouse-button state rather than the key table, so scripts
        // reading button 1 see it.
        if (key == KeyCode.Mouse1) Input.SetMouseButton(1, down);
        else Input.SetKey(key, down);
    }

    static void Send(string path, string method, string arg)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) Console.WriteLine("no active object at " + path);
        else go.SendMessage(method, arg);
    }

    static GameObject Sun { get { return GameObject.Find("/CircleSun"); } }

    /// <summary>
    /// Contacts are always reported from the BounceTrigger collider under the sun, the child that
    /// carries its collision relay.
    /// </summary>
    static Collider2D SunCollider { get { return Sun.transform.Find("BounceTrigger").GetComponent<Collider2D>(); } }

    void Touch(string name)
    {
        Collider2D target = Nearest(name);
        if (target == null)
        {
            Console.WriteLine("nothing named " + name + " to touch");
            return;
        }
        // Repeating a touch first ends the old contact, so each BeginContact is matched by one
        // EndContact.
        if (touching.ContainsKey(name)) Leave(name);
        touching[name] = target;
        Engine.BeginContact(SunCollider, target);
    }

    void Leave(string name)
    {
        // Without a remembered touch, the matching collider nearest the sun is used; if none is
        // found, nothing is sent.
        if (!touching.TryGetValue(name, out Collider2D target)) target = Nearest(name);
        touching.Remove(name);
        if (target != null) Engine.EndContact(SunCollider, target);
    }

    /// <summary>The active object of that name (a pooled copy's name without "(Clone)") nearest the sun, by its collider.</summary>
    static Collider2D Nearest(string name)
    {
        Vector3 sun = Sun.transform.position;
        Collider2D best = null;
        foreach (GameObject go in Matching(name))
        {
            // The object's own collider comes first, then one on a child, as for blocks whose
            // collider sits on Main; disabled colliders are skipped.
            Collider2D c = go.GetComponent<Collider2D>() ?? go.GetComponentInChildren<Collider2D>();
            if (c == null || !c.enabled) continue;
            // Distance runs from the sun's position to the bounds centre, so the closest of
            // several pooled copies wins; ties keep the first found.
            if (best == null || (c.bounds.center - sun).magnitude < (best.bounds.center - sun).magnitude) best = c;
        }
        return best;
    }

    static IEnumerable<GameObject> Matching(string name)
    {
        // Matches the object's own name, that name with (Clone) appended, or its full path, such
        // as /CircleSun/BounceTrigger.
        return Engine.Objects.Where(go => go.activeInHierarchy && (go.name == name || go.name == name + "(Clone)" || Path(go.transform) == name));
    }

    static void Warp(float x, float y)
    {
        Rigidbody2D rb = Sun.GetComponent<Rigidbody2D>();
        rb.position = new Vector2(x, y);
        // Zeroing velocity makes the sun start from rest at the new point.
        rb.velocity = Vector2.zero;
    }

    static string Path(Transform t)
    {
        // Recurses up to the root, giving /CircleSun/BounceTrigger for BounceTrigger under
        // CircleSun.
        return t.parent == null ? "/" + t.name : Path(t.parent) + "/" + t.name;
    }

    /// <summary>Every active object under the Canvas roots, with its text, then the sun.</summary>
    public static void PrintScreen()
    {
        // Root objects whose names start with Canvas are walked, so CanvasRate and CanvasIAP print
        // along with Canvas.
        foreach (GameObject root in Engine.Objects)
            if (root.transform.parent == null && root.name.StartsWith("Canvas") && root.activeInHierarchy) PrintTree(root.transform);
        GameObject sun = Sun;
        Console.WriteLine("sun: position " + (Vector2)sun.transform.position + " scale " + sun.transform.localScale.x.ToString("F2", CultureInfo.InvariantCulture) + " alive " + sun.GetComponent<Sun>().alive);
    }

    static void PrintTree(Transform t)
    {
        // An object switched off itself hides its whole subtree, so its children are not printed.
        if (!t.gameObject.activeSelf) return;
        Text text = t.GetComponent<Text>();
        Console.WriteLine(Path(t) + (text != null ? ": " + text.text : ""));
        foreach (Transform child in t) PrintTree(child);
    }

    static void Inspect(string name)
    {
        bool any = false;
        foreach (GameObject go in Matching(name))
        {
            any = true;
            string line = Path(go.transform) + " position " + go.transform.position + " scale " + go.transform.lossyScale;
            Animator animator = go.GetComponent<Animator>();
            // Prints - when the engine reports no state for the animator.
            if (animator != null) line += " state " + (Engine.StateOf(animator) ?? "-");
            Text text = go.GetComponent<Text>();
            if (text != null) line += " text \"" + text.text + "\"";
            Button button = go.GetComponent<Button>();
            if (button != null) line += " interactable " + button.interactable;
            Console.WriteLine(line);
        }
        if (!any) Console.WriteLine("no active object named " + name);
    }
}
