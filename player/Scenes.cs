// The example's scenes and prefabs: what the Unity editor would hold for the game, with just the
// objects, names, children, layers, colliders and inspector values that the scripts look up. The art
// is blank: a sprite is a name.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Registers the scenes in build order and the prefabs at the paths the scripts load.</summary>
    public static void Register()
    {
        // The order sets the build indexes: Init is 0, Logo 1, on to NoteEditer 7, and
        // Application.LoadLevel(int) maps an index back to these names. Each builder only makes
        // objects and sets fields; Host wakes them after the builder returns, so every field is in
        // place before any Awake.
        Host.AddScene("Init", Init);
        Host.AddScene("Logo", Logo);
        Host.AddScene("MusicSelect", MusicSelect);
        Host.AddScene("Loading", Loading);
        Host.AddScene("GamePlay", GamePlay);
        Host.AddScene("RankView", RankView);
        Host.AddScene("GameOver", GameOver);
        Host.AddScene("NoteEditer", () =>
        {
            // The editor scene is the whole GamePlay scene with one more object on top.
            GamePlay();
            Make("NoteEditer").AddComponent<NoteEditer>().MusicNameSetting = "Easy/Song1";
            // The chart's song, as the inspector sets it; the first build, before scene 0, has no music yet.
            if (DataManager.BGM != null) DataManager.BGM.clip = Resources.Load<AudioClip>("Musics/Song1");
        });

        // Each note prefab carries the shared Note component plus its own kind. Prefab takes the
        // tree out of the scene, so only the clones that Instantiate makes ever run.
        Host.Prefab("Prefabs/Note", Note<OneNote>("Note"));
        Host.Prefab("Prefabs/LongNoteGroup", Note<LongNote>("LongNoteGroup"));
        Host.Prefab("Prefabs/LongNote", Note<LongNotePart>("LongNote"));
        Host.Prefab("Prefabs/SpeedNote", Note<SpeedNote>("SpeedNote"));
        // These effects are plain sprites with nothing that removes them.
        foreach (var name in new[] { "L_Effect", "judgment_Perfect", "judgment_Great", "judgment_Good", "judgment_Break", "judgment_Miss" })
            Host.Prefab("Prefabs/" + name, Sprite(name));
        // One-shot effects go by themselves.
        foreach (var name in new[] { "Effect", "L_Effect_Clear", "NumberEffect", "Count" })
        {
            var effect = Sprite(name);
            effect.AddComponent<Destroy>();
            Host.Prefab("Prefabs/" + name, effect);
        }
    }

    static void Init()
    {
        // Both AudioSources sit on the DataManager's own object, beside it.
        var g = Make("DataManager");
        var data = g.AddComponent<DataManager>();
        g.AddComponent<AudioSource>();
        g.AddComponent<AudioSource>();
        // Each popup is a template. Its buttons' listeners are bound to the template's
        // PopupManager, and Host.Clone passes every UnityEvent through Remap with the copy map
        // when the popup is instantiated.
        data.ExitPopup = Popup("ExitPopup", ("OK", p => p.Exit_OK_Click), ("Cancel", p => p.Exit_Cancle_Click));
        data.Credit = Popup("Credit", ("Close", p => p.Credit_Click));
        data.Pause = Popup("Pause", ("Resume", p => p.Resume_Click), ("Restart", p => p.ReStart_Click), ("MusicSelect", p => p.MusicSelect_Click));
    }

    static void Logo()
    {
        Camera();
        var logo = Make("LogoAnimation").AddComponent<LogoAnimation>();
        logo.Cover = Sprite("Cover");
        logo.Black = Sprite("Black");
        // Black starts fully transparent, alpha 0.
        logo.Black.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        // The prompt sits 2.5 units below the centre.
        logo.touchtoStart = Sprite("touchtoStart", null, 0, -2.5f);
    }

    static void MusicSelect()
    {
        Camera();
        var select = Make("MusicSelect").AddComponent<MusicSelect>();
        // Each song's four numbers go in Easy, Nomal, Hard, Extra order.
        select.Musics = new[] { Song("Song1", 3, 6, 9, 12), Song("Song2", 2, 5, 8, 11) };
        // As the script's comment lists them; the speed dial's ring lies round the cover.
        select.UI = new[]
        {
            Sprite("BackGround"), Box("Cover", 0, 0, 2, 2, LayerMask.NameToLayer("Cover")), Box("Speed", 0, 0, 4, 4),
            Box("Left", -4, 0, 1, 1), Box("Right", 4, 0, 1, 1), Box("Level", 0, -3, 2, 1),
        };
        // The credit button is made but is not one of select.UI.
        Box("CreditButton", -5.5f, 3, 1, 1);
        // UI[3] is Left, mirrored by a negative x scale. BoxCollider2D.Holds takes the scale's
        // absolute value, so its hit box stays 1 by 1.
        select.UI[3].transform.localScale = new Vector3(-1, 1, 1);
        select.NumberSprite = Digits();
        // Index 0 to 3 matches the level order of MusicData's fields.
        select.LevelSprite = new[] { "Easy", "Nomal", "Hard", "Extra" }.Select(n => new Sprite { name = n }).ToArray();
        // The level uses 2 digits at (2,-3) and the score 6 digits at (0,3), both children of the
        // MusicSelect object.
        Row("LevelNumber", select.transform, 2, 2, -3);
        Row("ScoreNumber", select.transform, 6, 0, 3);
    }

    static void Loading()
    {
        Camera();
        var loading = Make("Loading").AddComponent<Loading>();
        loading.BackGround = Sprite("BackGround");
        loading.LoadingGage = Image("LoadingGage", 0, -3);
        loading.LoadingGage.GetComponent<Image>().fillAmount = 0;
    }

    static void GamePlay()
    {
        Camera();
        // The hit line turns round the centre; its hit point sits on the ring, 3.5 out along it.
        var line = Sprite("HitLine");
        // The hit manager is a child of the hit line, so it turns with the line around the centre.
        Make("HitManager", line.transform, 3.5f, 0).AddComponent<HitManager>();
        var music = Make("MusicManager");
        // MusicManager and PlayManager share one object, and that object is what GageManager gets
        // as PlayManager below.
        music.AddComponent<MusicManager>().BackGround = Sprite("BackGround");
        music.AddComponent<PlayManager>().HitLine = line;

        var total = Make("TotalManager").AddComponent<TotalManager>();
        total.Line = line;
        total.Number = Digits();
        // This is an empty anchor 1.5 units above the centre, under the TotalManager.
        Make("Judgment", total.transform, 0, 1.5f);
        Row("Combo", total.transform, 5, 0, 1);
        Row("Score", total.transform, 5, 0, 3);

        var gage = Make("GageManager").AddComponent<GageManager>();
        gage.HPGage = Image("HPGage", -6, 0);
        gage.FeverGage = Image("FeverGage", 6, 0);
        gage.FeverFullGage = Image("FeverFullGage", 6, 0);
        // "press FeverFullGage" clicks this, but only while the object is active and the button is
        // enabled and interactable.
        gage.FeverFullGage.AddComponent<Button>().onClick.AddListener(gage.FeverStart);
        gage.HPBlur = Make("HPBlur", null, -6, 0);
        gage.FeverBlur = Make("FeverBlur", null, 6, 0);
        gage.FeverCircle = Sprite("FeverCircle");
        gage.Record = Sprite("Record");
        gage.FeverEffect = Make("FeverEffect");
        gage.NomalCircleSprite = new Sprite { name = "NomalCircle" };
        gage.FeverCircleSprite = new Sprite { name = "FeverCircle" };
        gage.NomalRecord = new Sprite { name = "NomalRecord" };
        gage.FeverRecord = new Sprite { name = "FeverRecord" };
        gage.PlayManager = music;
        // "press Pause" finds this button. The DataManager's Pause popup is a template outside
        // Host.Objects, and its clones are named "Pause(Clone)", so the two never clash.
        Make("Pause", null, 6, 3).AddComponent<Button>().onClick.AddListener(gage.PauseOpen);
    }

    static void RankView()
    {
        Camera();
        var rank = Make("RankManager").AddComponent<RankManager>();
        // The manager keeps the six digit objects, not the row that holds them.
        rank.ScoreNumber = Row("ScoreNumber", rank.transform, 6, 0, 0);
        rank.OK = Box("OK", 0, -2.5f, 2, 1);
        rank.Cover = Sprite("Cover", null, 0, 2);
        rank.NumberSprite = Digits();
    }

    static void GameOver()
    {
        Camera();
        var g = Make("GameOver");
        var over = g.AddComponent<GameOver>();
        // Both buttons go on the "UI" layer, which a layer mask can then include or leave out.
        over.UI = new[] { Box("Restart", -2, -2, 2, 1, LayerMask.NameToLayer("UI")), Box("MusicSelect", 2, -2, 2, 1, LayerMask.NameToLayer("UI")) };
        // Set when the scene's opening animation ends; no animation runs here.
        over.TouchOn = true;
        over.Effect = g.AddComponent<AudioSource>();
        over.Effect.clip = Resources.Load<AudioClip>("Sound/GameOver");
        over.Button = g.AddComponent<AudioSource>();
        over.Button.clip = Resources.Load<AudioClip>("Sound/Button_2");
        Make("UnityAdsHelper").AddComponent<UnityAdsHelper>();
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        // The parent is set before the position, so x and y are world coordinates even for a
        // child.
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.position = new Vector2(x, y);
        return g;
    }

    static GameObject Sprite(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var g = Make(name, parent, x, y);
        g.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return g;
    }

    static GameObject Box(string name, float x, float y, float width, float height, int layer = 0)
    {
        var g = Sprite(name, null, x, y);
        // Layer 0 is "Default" unless a layer is given. The size is in units before the object's
        // scale.
        g.layer = layer;
        g.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return g;
    }

    static GameObject Image(string name, float x, float y)
    {
        // It has no SpriteRenderer; Show prints its fill amount instead.
        var g = Make(name, null, x, y);
        g.AddComponent<Image>();
        return g;
    }

    static void Camera()
    {
        // Every scene but Init gets one; Camera.main takes the first active, enabled camera.
        var g = Make("Main Camera");
        g.AddComponent<Camera>();
        g.AddComponent<CameraResolution>();
    }

    /// <summary>
    /// Sprite i is named for digit i, from "0" to "9".
    /// </summary>
    static Sprite[] Digits() => Enumerable.Range(0, 10).Select(i => new Sprite { name = i.ToString() }).ToArray();

    /// <summary>Digit i (10^i) is child i, laid leftwards; only the units show at first.</summary>
    static GameObject[] Row(string name, Transform parent, int count, float x, float y)
    {
        var row = Make(name, parent, x, y);
        return Enumerable.Range(0, count).Select(i =>
        {
            // Digits step 0.21 units to the left in world space. For example, a 6-digit row at
            // (0,3) puts its digits at x = 0, -0.21, …, -1.05, all at y = 3.
            var digit = Sprite("Digit" + i, row.transform, x - 0.21f * i, y);
            // Only the units digit is enabled; the rest stay hidden until a script enables them.
            digit.GetComponent<SpriteRenderer>().enabled = i == 0;
            return digit;
        }).ToArray();
    }

    static MusicSelect.MusicData Song(string name, int easy, int nomal, int hard, int extra) =>
        new MusicSelect.MusicData { name = name, Easy = easy, Nomal = nomal, Hard = hard, Extra = extra };

    static GameObject Note<T>(string name) where T : Component, new()
    {
        var g = Sprite(name);
        // Note is added before the note kind, so it comes first in the object's component order.
        g.AddComponent<Note>();
        g.AddComponent<T>();
        return g;
    }

    /// <summary>A popup prefab: child 0 is its canvas, holding the backdrop and the buttons.</summary>
    static GameObject Popup(string name, params (string button, Func<PopupManager, UnityEngine.Events.UnityAction> handler)[] buttons)
    {
        var g = Make(name);
        var popup = g.AddComponent<PopupManager>();
        var canvas = Make("Canvas", g.transform);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<GraphicRaycaster>();
        // Black is made bare and gets a RectTransform before it joins the canvas as its first
        // child, ahead of the buttons.
        popup.Black = new GameObject("Black");
        popup.Black.AddComponent<RectTransform>();
        popup.Black.transform.parent = canvas.transform;
        foreach (var (button, handler) in buttons)
            Make(button, canvas.transform).AddComponent<Button>().onClick.AddListener(handler(popup));
        // Template removes the whole popup tree from the scene, so nothing in it wakes until it is
        // instantiated.
        return Host.Template(g);
    }
}
