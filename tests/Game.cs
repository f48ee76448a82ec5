using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the player's scenes as a user would: touches in screen pixels (1280x720, so 100 pixels a
/// unit round the centre), Escape and UI clicks, one frame at a time.
/// </summary>
public abstract class Game
{
    protected readonly StringWriter Log = new StringWriter();

    /// <summary>The scripts' statics as a fresh run has them.</summary>
    static readonly (FieldInfo field, object value)[] Fresh = typeof(DataManager).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

    static Game() => Scenes.Register();

    protected Game()
    {
        foreach (var (field, value) in Fresh) field.SetValue(null, value);
        Screen.width = 1280;
        Screen.height = 720;
        Console.SetOut(Log);
    }

    protected static string Scene => Application.loadedLevelName;

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static SpriteRenderer Renderer(string name) => Find(name).GetComponent<SpriteRenderer>();

    protected static void Frames(int count)
    {
        while (count-- > 0) Host.Frame();
    }

    protected static void Until(Func<bool> done, int frames = 1200)
    {
        for (; !done(); Host.Frame())
            Assert.True(frames-- > 0, "timed out in " + Scene);
    }

    protected static void Open(string scene = null)
    {
        Host.Start(scene);
        Frames(2);
    }

    protected static void Touch(TouchPhase phase, float x, float y)
    {
        Host.Touch(phase, 640 + x * 100, 360 + y * 100);
        Host.Frame();
    }

    protected static void Tap(float x, float y)
    {
        Touch(TouchPhase.Began, x, y);
        Touch(TouchPhase.Ended, x, y);
    }

    protected static void Press(string button)
    {
        Host.Press(button);
        Host.Frame();
    }

    protected static void Key()
    {
        Host.Key(KeyCode.Escape);
        Host.Frame();
    }

    /// <summary>Song select, a tap on the cover, and on through Loading into play.</summary>
    protected static void StartSong(int rights = 0)
    {
        Open("MusicSelect");
        while (rights-- > 0) Tap(4, 0);
        Tap(0, 0);
        Until(() => Scene == "GamePlay");
        Host.Frame();
    }

    /// <summary>Sends a note of the prefab, as the chart does, to reach the ring in the given time.</summary>
    protected static GameObject Spawn(GameObject prefab, float seconds)
    {
        var note = UnityEngine.Object.Instantiate(prefab, Find("MusicManager").transform);
        note.GetComponent<Note>().CreateTime = -MusicManager.MusicTimer - seconds;
        return note;
    }

    /// <summary>A tap note, with the line turned so that the note passes this far from the hit point.</summary>
    protected static void Hit(float off)
    {
        var note = Spawn(DataManager.Ins_ONote, 0.2f);
        Host.Frame();
        Aim(note.GetComponent<Note>().Direction + 2 * (float)Math.Asin(off / 7) * Mathf.Rad2Deg);
        Until(() => note == null);
        Host.Frame();
    }

    protected static void Aim(float degrees) => Find("HitLine").transform.rotation = Quaternion.Euler(new Vector3(0, 0, degrees));

    protected static string Judged => Find("Judgment").transform.GetChild(0).name;

    /// <summary>The shown digits of a row, most significant first.</summary>
    protected static string Digits(string row)
    {
        var t = Find(row).transform;
        return string.Concat(Enumerable.Range(0, t.childCount).Reverse().Select(i => t.GetChild(i).GetComponent<SpriteRenderer>()).Where(r => r.enabled).Select(r => r.sprite.name));
    }
}
