/*
 * Sets up a headless run of the player and then drives it from standard input. Setup makes a Data
 * folder beside the executable, deletes the old log, copies in a fresh config.xml, seeds Random
 * from an optional first argument, registers the scenes and loads scene 0. Each input line is
 * split into words and handed to Run. Run turns clicks, taps, drags and multi-finger touches into
 * simulated input, with a Player.Frame call between steps so the scene sees the press, each move
 * and the release on separate frames. Show and Click both walk the active hierarchy through
 * Active.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of the player: the data folder, the seed, the build's scenes, then commands
/// typed on standard input until quit or end of input.
/// </summary>
public static class Program
{
    const string Usage = "commands: click NAME | tap X Y | drag X1 Y1 X2 Y2 | touch X1 Y1 X2 Y2 [X1 Y1 X2 Y2 ...] | wait SECONDS | show | quit";

    public static void Main(string[] args)
    {
        // Invariant culture makes float.Parse read "1.5" with a dot on every machine, whatever its
        // locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
        Directory.CreateDirectory(Application.dataPath);
        File.Delete(Path.Combine(Application.dataPath, "output_log.txt")); // a player's log starts afresh each run
        File.Copy(Path.Combine(AppContext.BaseDirectory, "config.xml"), Path.Combine(Application.dataPath, "config.xml"), true);
        // A non-numeric seed makes int.Parse throw here, outside any catch, so the run ends before
        // a scene loads.
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));

        Scenes.Register();
        SceneManager.LoadScene(0);
        Player.Frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            if (w[0] == "quit") break;
            bool ok;
            // Every number is parsed while the arguments are built, before Drag, Touch or
            // Player.Run is called. A bad number therefore throws FormatException with no input
            // sent, and only the usage line is printed.
            try { ok = Run(w); }
            catch (FormatException) { ok = false; }
            if (!ok) Console.WriteLine(Usage);
        }
        Player.Quit();
    }

    static bool Run(string[] w)
    {
        float F(int i) => float.Parse(w[i]);
        switch (w[0])
        {
            case "click" when w.Length == 2: Click(w[1]); return true;
            case "tap" when w.Length == 3: Drag(new Vector2(F(1), F(2)), null); return true;
            case "drag" when w.Length == 5: Drag(new Vector2(F(1), F(2)), new Vector2(F(3), F(4))); return true;
            // Touch takes groups of four numbers per finger. For example, "touch 0 0 10 10 5 5 20
            // 20" has 9 words, 9 % 4 == 1, and gives two fingers whose numbers start at words 1
            // and 5.
            case "touch" when w.Length > 1 && w.Length % 4 == 1:
                var fingers = Enumerable.Range(0, w.Length / 4).Select(k => 4 * k + 1).ToArray();
                Touch(fingers.Select(i => new Vector2(F(i), F(i + 1))).ToArray(), fingers.Select(i => new Vector2(F(i + 2), F(i + 3))).ToArray());
                return true;
            case "wait" when w.Length == 2: Player.Run(F(1)); return true;
            case "show" when w.Length == 1: Show(); return true;
        }
        return false;
    }

    public static void Click(string name)
    {
        // Takes the first object, in Active's depth-first order, that has the name and a Button
        // component; a disabled or inactive ancestor hides it.
        var button = Active().Select(a => a.go).Where(g => g.name == name)
            .Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null) Console.WriteLine("no active button " + name);
        else if (!button.interactable) Console.WriteLine(name + " is not interactable");
        else button.onClick.Invoke();
        // A frame is run even when nothing was clicked, so every command advances time.
        Player.Frame();
    }

    /// <summary>A tap when to is null; else a press, half a second's move to `to`, a release.</summary>
    public static void Drag(Vector2 from, Vector2? to) =>
        Press(new[] { from }, to == null ? null : new[] { to.Value }, (points, down) => Input.SetMouse(points[0], down));

    /// <summary>Fingers down together at `from`, moved together to `to`, lifted together; a tap when none moves.</summary>
    public static void Touch(Vector2[] from, Vector2[] to) =>
        Press(from, from.SequenceEqual(to) ? null : to, (points, down) => Input.SetTouches(down ? points : new Vector2[0]));

    /// <summary>
    /// One frame down at from; when to is given, 31 more frames follow, each at from + (to - from)
    /// * i/30 for i = 0..30. The release then comes at the last point; a tap is just two frames at
    /// the same point.
    /// </summary>
    static void Press(Vector2[] from, Vector2[] to, Action<Vector2[], bool> set)
    {
        set(from, true);
        Player.Frame();
        for (int i = 0; to != null && i <= 30; i++)
        {
            set(from.Select((point, k) => Vector2.Lerp(point, to[k], i / 30f)).ToArray(), true);
            Player.Frame();
        }
        set(to ?? from, false);
        Player.Frame();
    }

    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        // Each active object is printed indented two spaces per depth, with its position rounded
        // to whole units. Text is added in quotes, Image size and a "hidden" flag if the image is
        // disabled, and the Animator's last trigger in angle brackets.
        foreach (var (go, depth) in Active())
        {
            var p = go.transform.position;
            var s = new string(' ', 2 * depth) + go.name + $" ({p.x:0}, {p.y:0})";
            var text = go.GetComponent<Text>();
            if (text != null) s += " \"" + text.text + "\"";
            var image = go.GetComponent<Image>();
            if (image != null)
                s += $" [{image.rectTransform.sizeDelta.x:0}x{image.rectTransform.sizeDelta.y:0}]" + (image.enabled ? "" : " hidden");
            var animator = go.GetComponent<Animator>();
            if (animator != null && !string.IsNullOrEmpty(animator.lastTrigger)) s += " <" + animator.lastTrigger + ">";
            Console.WriteLine(s);
        }
    }

    /// <summary>
    /// Depth-first, parent before children. An object whose activeSelf is false is left out
    /// together with its whole subtree, because Walk returns before visiting its children.
    /// </summary>
    static List<(GameObject go, int depth)> Active()
    {
        var list = new List<(GameObject, int)>();
        void Walk(Transform t, int depth)
        {
            if (!t.gameObject.activeSelf) return;
            list.Add((t.gameObject, depth));
            foreach (Transform child in t) Walk(child, depth + 1);
        }
        foreach (var root in Player.Roots.ToList()) Walk(root.transform, 0);
        return list;
    }
}
