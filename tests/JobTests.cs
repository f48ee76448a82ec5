/*
 * Runs each of the game's jobs end to end through the Game base. A test opens a scene, then feeds
 * touches in world units, Escape and button presses one frame at a time. Touch maps x to 640 +
 * 100x pixels. It then asserts on the scene name, the managers' statics, shown sprites and
 * PlayerPrefs. The base constructor resets the statics to their fresh values, and tests never run
 * in parallel, so a test may set HP, scores or saved bests before a step and read them after it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, through the player's scenes.</summary>
public class JobTests : Game
{
    [Fact]
    public void StartOpensLogoThroughSceneZeroAndKeepsFullWidth()
    {
        var scenes = new List<string>();
        // Records every scene load in order; the hook is cleared after the second Open so later
        // loads add nothing.
        Host.SceneLoaded = scenes.Add;
        Open();
        Assert.Equal(new[] { "Init", "Logo" }, scenes);
        // At 1280x720 the camera's half-height is 720 / 2 / 100 = 3.6 units, at 100 pixels a unit.
        Assert.Equal(3.6f, Camera.main.orthographicSize, 4);
        Assert.NotNull(DataManager.Ins_ONote);

        DataManager.NextScene = null;
        scenes.Clear();
        Screen.width = 1024;
        Screen.height = 768;
        Open("RankView");
        Host.SceneLoaded = null;
        // Opening RankView directly goes through Init and then back to RankView.
        Assert.Equal(new[] { "RankView", "Init", "RankView" }, scenes);
        // The width stays 12.8 units, so the half-height at 1024x768 is 6.4 × 768 / 1024 = 4.8
        // rather than 3.84.
        Assert.Equal(4.8f, Camera.main.orthographicSize, 4);
    }

    [Fact]
    public void LogoTapSpinsAndFadesTheCoverThenOpensSongSelect()
    {
        Open();
        Assert.Equal("MainBGM", DataManager.BGM.clip.name);
        Assert.True(DataManager.BGM.isPlaying);
        // The centre tap lands on the cover; 25 frames later it is part way through its spin and
        // fade, so its alpha sits strictly inside the bounds.
        Tap(0, 0);
        Frames(25);
        Assert.NotEqual(0, Find("Cover").transform.rotation.eulerAngles.z);
        Assert.InRange(Renderer("Cover").color.a, 0.1f, 0.9f);
        Until(() => Scene == "MusicSelect", 300);
    }

    [Fact]
    public void SongSelectCyclesSongsAndLevelsOpensCreditAndStartsTheSong()
    {
        Open("MusicSelect");
        // Tap(4, 0) is pixel (1040, 360), right of the cover, and moves to the next song, whose
        // music starts playing.
        Tap(4, 0);
        Assert.Equal("Song2", Renderer("Cover").sprite.name);
        Assert.Equal("Song2", DataManager.BGM.clip.name);
        Assert.True(DataManager.BGM.isPlaying);
        Assert.Equal("2", Digits("LevelNumber"));
        // Pixel (640, 60), below the cover: the level goes from Easy to Nomal and its number from
        // 2 to 5.
        Tap(0, -3);
        Assert.Equal("Nomal", MusicSelect.LevelString);
        Assert.Equal("Nomal", Renderer("Level").sprite.name);
        Assert.Equal("5", Digits("LevelNumber"));

        // Pixel (90, 660), top left, opens the credit popup; the next tap shows that taps do not
        // change the song while it is open.
        Tap(-5.5f, 3);
        Assert.NotNull(Find("Credit(Clone)"));
        Tap(4, 0);
        Assert.Equal("Song2", Renderer("Cover").sprite.name);
        Press("Close");
        Assert.Null(Find("Credit(Clone)"));

        Tap(0, 0);
        Assert.Equal("Loading", Scene);
        Assert.Equal("Song2", DataManager.MusicName);
    }

    [Fact]
    public void LoadingResetsTheRunShowsBackgroundAndProgressThenPlays()
    {
        Open("MusicSelect");
        // These are set away from their fresh values so that the assertions below prove Loading
        // resets them.
        GageManager.HP = 0.2f;
        GageManager.Fever = 1;
        GageManager.FeverMode = true;
        TotalManager.Score = 500;
        TotalManager.Combo = 9;
        MusicManager.PlayingSpeed = 1.5f;
        Tap(0, 0);
        var gage = Find("LoadingGage").GetComponent<Image>();
        Frames(1);
        Assert.Equal("Song1", Renderer("BackGround").sprite.name);
        // MusicTimer starts at -3, three seconds before the song.
        Assert.Equal((1f, 0f, false, 0, 0, 1f, -3f), (GageManager.HP, GageManager.Fever, GageManager.FeverMode, TotalManager.Score, TotalManager.Combo, MusicManager.PlayingSpeed, MusicManager.MusicTimer));
        Frames(1);
        // Loading shows 0.9 on its second frame, the same frame on which GamePlay is open.
        Assert.Equal(0.9f, gage.fillAmount);
        Assert.Equal("GamePlay", Scene);
    }

    [Fact]
    public void PlayDraggingOntoEachNoteHitsThemAllAndSavesTheScore()
    {
        StartSong();
        // The finger goes down at the line's angle, then drags it onto the farthest note inside the ring.
        Touch(TouchPhase.Began, 2, 0);
        var judged = new List<string>();
        while (Scene == "GamePlay")
        {
            // Only shown notes nearer than 3.5 units to the centre count; after ordering by
            // distance, LastOrDefault takes the farthest of them.
            var next = Host.Objects.Where(o => o.GetComponent<Note>() != null && o.GetComponent<SpriteRenderer>().enabled && Distance(o) < 3.5f).OrderBy(Distance).LastOrDefault();
            if (next != null)
            {
                float angle = next.GetComponent<Note>().Direction * Mathf.Deg2Rad;
                // The finger moves to 2 units (200 pixels) out along the note's direction, which
                // drags the line onto it.
                Host.Touch(TouchPhase.Moved, 640 + 200 * Mathf.Cos(angle), 360 + 200 * Mathf.Sin(angle));
            }
            Host.Frame();
            // Every frame that shows a judgment records its name, so one Miss anywhere fails the
            // test.
            if (Find("Judgment")?.transform.childCount > 0) judged.Add(Judged);
        }
        Assert.Equal("RankView", Scene);
        Assert.DoesNotContain("judgment_Miss(Clone)", judged);
        // The chart has eight notes, each Perfect for 20, so 8 × 20 = 160; its speed note leaves
        // the playing speed at 1.5, and the score is saved under song and level.
        Assert.Equal(8, TotalManager.Combo);
        Assert.Equal(160, TotalManager.Score);
        Assert.Equal(1.5f, MusicManager.PlayingSpeed);
        Assert.Equal(160, PlayerPrefs.GetInt("Song1Easy"));
    }

    static float Distance(GameObject o) => Vector2.Distance(Vector2.zero, o.transform.position);

    [Fact]
    public void PausePausesTheSongResumesAfterThreeBeepsRestartsAndLeaves()
    {
        StartSong();
        Press("Pause");
        Assert.NotNull(Find("Pause(Clone)"));
        Assert.False(DataManager.BGM.isPlaying);
        Assert.False(Find("Pause").GetComponent<Button>().interactable);
        float clock = MusicManager.MusicTimer;
        Frames(30);
        // MusicTimer must not move while paused.
        Assert.Equal(clock, MusicManager.MusicTimer);

        Press("Resume");
        Assert.Equal("Count", DataManager.Sound.clip.name);
        // The count-in is still going after 170 frames; within the next 20 the popup goes and the
        // song plays again.
        Frames(170);
        Assert.False(DataManager.BGM.isPlaying);
        Until(() => Find("Pause(Clone)") == null, 20);
        Assert.True(DataManager.BGM.isPlaying);
        Assert.True(Find("Pause").GetComponent<Button>().interactable);

        // Escape in play opens the same pause popup as the button.
        Key();
        Assert.NotNull(Find("Pause(Clone)"));
        Press("Restart");
        Assert.Equal("Loading", Scene);
        Until(() => Scene == "GamePlay");
        Key();
        Press("MusicSelect");
        Assert.Equal("MusicSelect", Scene);
    }

    [Fact]
    public void EscapeOutsidePlayAsksToExit()
    {
        Open("MusicSelect");
        Key();
        // A second Escape still leaves exactly one exit popup.
        Key();
        Assert.Single(Host.Objects, o => o.name == "ExitPopup(Clone)");
        Press("Cancel");
        Assert.Null(Find("ExitPopup(Clone)"));
        // Host.Quitted records the quit request without ending the test run.
        Assert.False(Host.Quitted);
        Key();
        Press("OK");
        Assert.True(Host.Quitted);
    }

    [Fact]
    public void GameOverWhenHPRunsOutThenRestartOrBackToSongSelect()
    {
        StartSong();
        GageManager.HP = 0.03f;
        // A Miss costs 0.05 HP, more than the 0.03 left, and HP stops at 0 rather than going
        // negative.
        Hit(2);
        Assert.Equal(0, GageManager.HP);
        Frames(2);
        Assert.Equal("GameOver", Scene);
        Assert.False(DataManager.BGM.isPlaying);
        // A button fires only where the touch began.
        Touch(TouchPhase.Began, -2, -2);
        Touch(TouchPhase.Ended, 2, -2);
        Assert.Equal("GameOver", Scene);
        // A full tap on the left button, pixel (440, 160), restarts through Loading; the right
        // one, at (840, 160), goes to song select.
        Tap(-2, -2);
        Assert.Equal("Loading", Scene);

        Open("GameOver");
        Tap(2, -2);
        Assert.Equal("MusicSelect", Scene);
    }

    [Fact]
    public void RankViewCountsUpTheScoreAndSongSelectKeepsTheBest()
    {
        PlayerPrefs.SetInt("Song2Easy", 2000);
        StartSong(1);
        // No touch is made, so notes can only miss and add nothing, and the score set here is the
        // one the run ends on.
        Until(() => MusicManager.MusicTimer > 3.2f, 500);
        TotalManager.Score = 1234;
        Until(() => Scene == "RankView", 600);
        // 1234 is below 2000, so the saved best stays.
        Assert.Equal(2000, PlayerPrefs.GetInt("Song2Easy"));
        Frames(35);
        // 35 frames in, the count-up has passed 0 but not yet reached 1234.
        Assert.InRange(int.Parse(Digits("ScoreNumber")), 1, 1233);
        Until(() => Digits("ScoreNumber") == "1234" && Find("Cover").transform.rotation.eulerAngles.z == 0, 120);
        Tap(0, -2.5f);
        Assert.Equal("MusicSelect", Scene);
        Frames(1);
        // Song select shows the saved best, 2000, not the last score.
        Assert.Equal("2000", Digits("ScoreNumber"));
    }

    [Fact]
    public void GameOverShowsTheAdOnceTheServiceIsReady()
    {
        Open("GameOver");
        Frames(10);
        // The stub's ad service is always ready and each Show writes one log line, so exactly one
        // line means GameOver shows the ad once, not every frame.
        Assert.Single(Log.ToString().Split('\n'), l => l.StartsWith("Advertisement.Show"));
    }

    [Fact]
    public void NoteEditorShowsTheChartPinnedAndJudgesNothing()
    {
        Open("NoteEditer");
        Assert.True(NoteEditer.Editmode);
        Frames(240);
        Assert.InRange(MusicManager.MusicTimer, 0.95f, 1.05f);
        // Song1 is sampled at 48 kHz.
        Assert.InRange(DataManager.BGM.timeSamples / 48000f - MusicManager.MusicTimer, 0, 0.02f);
        var first = Find("-1");
        Assert.True(first.GetComponent<SpriteRenderer>().enabled);
        // A note is named after its creation time; the one named -1 sits on the x axis at 3.5
        // units when the timer is 1 and moves out as the timer grows.
        Assert.Equal(3.5f + MusicManager.MusicTimer - 1, first.transform.position.x, 3);
        Assert.Equal(0, first.transform.position.y, 3);
        Assert.True(Find("-4").GetComponent<SpriteRenderer>().enabled);
        // All eight notes of the chart exist at once, and none is judged.
        Assert.Equal(8, Find("MusicManager").transform.childCount);
        Assert.Equal(0, Find("Judgment").transform.childCount);
        Key();
        // Escape opens no popup in the editor.
        Assert.Null(DataManager.Popup);
    }
}
