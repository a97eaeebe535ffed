// The start: does the engine's part for the game's scripts. It builds scene "main" in code (SceneMain),
// runs frames and turns typed commands into input, printing what the game logs.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static Vector3 pointer = new Vector3(540, 960, 0);

    public static int Main(string[] args)
    {
        string dataDir = "save";
        for (int i = 0; i < args.Length - 1; i++)
            if (args[i] == "--data") dataDir = args[i + 1];
        // A `--data` given as the very last argument has no value and is skipped; if it appears
        // more than once, the last pair wins. The path is made absolute against the current
        // working directory.
        Boot(Path.GetFullPath(dataDir));
        string line;
        // Commands are read until input ends, when ReadLine returns null, or until Execute returns
        // false for `quit`.
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Execute(line)) break;
            }
            catch (Exception e)
            {
                // A failing command, such as `press` with a missing coordinate or a number that
                // won't parse, prints its exception here and the loop goes on to the next line.
                Console.WriteLine("error: " + e);
            }
        }
        return 0;
    }

    /// <summary>Resets the engine on dataDir, registers scene "main", loads it and runs its first frame.</summary>
    public static void Boot(string dataDir)
    {
        Engine.Platform = RuntimePlatform.Android;
        Engine.Reset(dataDir);
        // Assets must exist before the scene is registered and loaded, because SceneMain.Build
        // reads the asset fields that CreateAssets fills.
        SceneMain.CreateAssets();
        Engine.RegisterScene("main", SceneMain.Build);
        SceneManager.LoadScene("main");
        Engine.Step();
    }

    /// <summary>Runs one typed command; false for quit.</summary>
    public static bool Execute(string commandLine)
    {
        // Splitting on spaces and tabs and dropping empty entries lets extra whitespace between
        // words pass.
        string[] w = commandLine.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and `#` lines are skipped and not echoed.
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        // The echo shows the command with its whitespace normalised, so the output can be matched
        // to the input.
        Console.WriteLine("> " + string.Join(" ", w));
        switch (w[0])
        {
            case "quit": return false;
            case "wait": Engine.Run(w.Length > 1 ? Num(w[1]) : 1f); break;
            case "tap":
                Engine.PointerOverUI = false;
                // With no coordinates the tap lands at the screen centre. The press and the
                // release each run two frames.
                Pointer(w.Length > 2 ? new Vector3(Num(w[1]), Num(w[2]), 0) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0), true, 2);
                // `pointer` was just set to the press position, so the release happens at the same
                // spot.
                Pointer(pointer, false, 2);
                break;
            case "press":
            case "move":
                Engine.PointerOverUI = false;
                // `press` and `move` both set a pressed pointer for three frames, so a move is a
                // press at a new position.
                Pointer(new Vector3(Num(w[1]), Num(w[2]), 0), true, 3);
                break;
            // Releases wherever the last pointer command left the pointer.
            case "release": Pointer(pointer, false, 3); break;
            case "click": Click(w.Length > 1 ? w[1] : ""); break;
            case "answer":
                // Only the exact word `yes` answers yes; any other word, or none, answers no. A
                // frame still runs when there was no dialog.
                if (!SA.CrossPlatform.UI.UM_NativeDialogBuilder.Answer(w.Length > 1 && w[1] == "yes")) Console.WriteLine("error: no open dialog");
                Engine.Step();
                break;
            case "screen": PrintScreen(); break;
            default: Console.WriteLine("error: unknown command " + w[0] + " (wait S, tap [X Y], press X Y, move X Y, release, click NAME, answer yes|no, screen, quit)"); break;
        }
        return true;
    }

    /// <summary>
    /// Invariant culture makes `1.5` parse the same on every locale.
    /// </summary>
    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Pointer(Vector3 position, bool pressed, int frames)
    {
        // The position is kept so that `release` and `click` can reuse it.
        pointer = position;
        Engine.SetPointer(position, pressed);
        for (int i = 0; i < frames; i++) Engine.Step();
    }

    static void Click(string name)
    {
        // This takes the first active object with that exact name, in SceneMain.Roots order.
        GameObject target = SceneMain.FindActive(name);
        if (target == null)
        {
            Console.WriteLine("error: no active object named " + name);
            return;
        }
        // The over-UI flag is set only while the click's events run and their two frames pass,
        // then it is cleared again.
        Engine.PointerOverUI = true;
        // The event carries the last pointer position, not the target's own position.
        var data = new PointerEventData(EventSystem.current) { position = pointer };
        ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
        Engine.Step();
        ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
        Engine.Step();
        Engine.PointerOverUI = false;
    }

    static void PrintScreen()
    {
        foreach (GameObject root in SceneMain.Roots)
        {
            // GetComponentsInChildren without includeInactive also skips Texts under inactive
            // children.
            if (root == null || !root.activeInHierarchy) continue;
            foreach (Text text in root.GetComponentsInChildren<Text>())
                if (text.enabled) Console.WriteLine(SceneMain.PathOf(text.transform) + ": " + text.text);
        }
        var panels = new System.Collections.Generic.List<string>();
        Transform canvas = SceneMain.Canvas != null ? SceneMain.Canvas.transform : null;
        // Canvas children are listed by their own active flag; if there is no canvas, the list is
        // empty.
        for (int i = 0; canvas != null && i < canvas.childCount; i++)
            if (canvas.GetChild(i).gameObject.activeSelf) panels.Add(canvas.GetChild(i).name);
        Console.WriteLine("panels: " + string.Join(", ", panels));
    }
}
