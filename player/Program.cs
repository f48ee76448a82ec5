// The example that plays the Unity player's part: it opens scene 0 (or the named scene, as the editor
// does), runs frames at 60 a second of game time and feeds the touch screen's input from commands on
// standard input. See README.md for the commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // A second argument gives the screen size as WIDTHxHEIGHT. For example, "800x480" sets 800
        // by 480 pixels before any scene is built. A value that int.Parse cannot read throws and
        // ends the program.
        if (args.Length > 1)
        {
            var size = args[1].Split('x');
            Screen.width = int.Parse(size[0]);
            Screen.height = int.Parse(size[1]);
        }
        Scenes.Register();
        // This is set before Start, so the first scene's name is printed along with every later
        // load.
        Host.SceneLoaded = name => Console.WriteLine("scene: " + name);
        Host.Start(args.Length > 0 ? args[0] : null);

        string line;
        // Runs until standard input ends or a script has called Application.Quit. Each command is
        // one space-separated line, and blank lines are skipped.
        while (!Host.Quitted && (line = Console.ReadLine()) != null)
        {
            var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0) continue;
            // Arguments parse with the invariant culture, so "0.5" reads the same on every
            // machine. A missing argument throws.
            Func<int, float> number = i => float.Parse(word[i], CultureInfo.InvariantCulture);
            switch (word[0])
            {
                case "wait":
                    // Runs round(seconds × 60) frames, so "wait 1.5" gives 90 and "wait 0.005"
                    // gives 0. It stops early on quit, and the continue keeps the extra frame
                    // below from running.
                    for (int i = (int)Math.Round(number(1) * 60); i > 0 && !Host.Quitted; i--) Host.Frame();
                    continue;
                case "show":
                    Show();
                    continue;
                case "down":
                    // Input commands only queue input, in screen pixels. The single frame at the
                    // end of the loop sees it, and that frame then drops ended touches and turns
                    // the rest stationary.
                    Host.Touch(TouchPhase.Began, number(1), number(2));
                    break;
                case "move":
                    Host.Touch(TouchPhase.Moved, number(1), number(2));
                    break;
                case "up":
                    Host.Touch(TouchPhase.Ended, number(1), number(2));
                    break;
                case "key":
                    // The word must name a KeyCode member, as in "key Escape"; any other word
                    // throws.
                    Host.Key(Enum.Parse<KeyCode>(word[1]));
                    break;
                case "press":
                    Host.Press(word[1]);
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    continue;
            }
            Host.Frame();
        }
        if (Host.Quitted) Console.WriteLine("quit");
    }

    /// <summary>Every active object, one a line.</summary>
    static void Show()
    {
        // Host.Objects holds scene objects only, so prefab and popup templates never show. Numbers
        // print invariant: two decimals for position and colour, one for the z rotation, as in
        // "HitLine pos=(0,0) rot=90".
        foreach (var o in Host.Objects.Where(o => o.activeInHierarchy))
        {
            var p = o.transform.position;
            string s = FormattableString.Invariant($"{o.name} pos=({p.x:0.##},{p.y:0.##}) rot={o.transform.rotation.eulerAngles.z:0.#}");
            var r = o.GetComponent<SpriteRenderer>();
            if (r != null)
                s += r.enabled ? FormattableString.Invariant($" sprite={r.sprite?.name} color=({r.color.r:0.##},{r.color.g:0.##},{r.color.b:0.##},{r.color.a:0.##})") : " hidden";
            if (o.GetComponent<Image>() is Image image) s += FormattableString.Invariant($" fill={image.fillAmount:0.##}");
            if (o.GetComponent<Button>() is Button button) s += " interactable=" + button.interactable;
            foreach (var a in o.GetComponents<AudioSource>())
                s += $" audio={a.clip?.name}:{(a.isPlaying ? "playing" : "stopped")}@{a.timeSamples}";
            Console.WriteLine(s);
        }
    }
}
