/*
 * Pins down the numbers the jobs rest on: how a note's distance from the hit point becomes a
 * grade, and the steps and caps of score, combo, HP and fever. It also covers long and speed
 * notes, fever drain, song-select cycling, the speed dial and chart parsing. Each test starts a
 * song or scene through the Game base. It then steers single notes with Spawn, Hit and Aim rather
 * than playing the chart.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class RuleTests : Game
{
    [Fact]
    public void TapNotesAreJudgedByDistanceIntoScoreComboHPAndFever()
    {
        StartSong();
        // The cases run in order on one song, so score and combo add up: Perfect 20, Great +15,
        // Good +10, Break +5, Miss +0; a Miss empties combo and fever and costs 0.05 HP.
        var cases = new (float off, string grade, int score, int combo, float hp, float fever)[]
        {
            (0, "Perfect", 20, 1, 1, 0.02f), (0.3f, "Great", 35, 2, 1, 0.032f), (0.5f, "Good", 45, 3, 1, 0.038f),
            (0.7f, "Break", 50, 4, 1, 0.038f), (0.8f, "Miss", 50, 0, 0.95f, 0),
        };
        foreach (var c in cases)
        {
            // Hit turns the line by 2·asin(off / 7), a chord of exactly off on the 3.5-unit ring;
            // off 0.7 is a turn of about 11.5 degrees.
            Hit(c.off);
            Assert.Equal("judgment_" + c.grade + "(Clone)", Judged);
            Assert.Equal((c.score, c.combo), (TotalManager.Score, TotalManager.Combo));
            Assert.Equal(c.hp, GageManager.HP, 4);
            Assert.Equal(c.fever, GageManager.Fever, 4);
        }
        Assert.Equal(0.3f, DataManager.BGM.volume);

        // Near the caps: 99990 + 20 stops at 99999, the combo stays at 99999, and 0.99 + 0.02
        // fever stops at 1.
        TotalManager.Score = 99990;
        TotalManager.Combo = 99999;
        GageManager.Fever = 0.99f;
        Hit(0);
        Assert.Equal((99999, 99999, 1f), (TotalManager.Score, TotalManager.Combo, GageManager.Fever));
    }

    [Fact]
    public void LongNotesCountWhileHeldAndMissWhenTheTouchStrays()
    {
        StartSong();
        // Three snaps of 20; ComboJudgment turns Perfect while the line stays on the note.
        var held = LongNote(20, 20, 20);
        Until(() => TotalManager.ComboJudgment != Grade.NULL);
        Assert.Equal(Grade.Perfect, TotalManager.ComboJudgment);
        Assert.True(TotalManager.LongCombo >= 20);
        Host.Frame();
        // The first snap has scored 20 by now; each snap adds one combo and 20, so the three give
        // 3 and 60.
        Assert.Equal(20, TotalManager.Score);
        Until(() => held == null);
        Host.Frame();
        Assert.Equal((3, 60), (TotalManager.Combo, TotalManager.Score));
        Assert.Equal(Grade.NULL, TotalManager.ComboJudgment);

        var strayed = LongNote(20, 20);
        Until(() => TotalManager.ComboJudgment != Grade.NULL);
        var effect = TotalManager.ComboSprite;
        Aim(strayed.GetComponent<Note>().Direction + 30);
        Until(() => TotalManager.ComboJudgment == Grade.Miss);
        Assert.Equal(0, TotalManager.LongCombo);
        Host.Frame();
        Assert.Equal(("judgment_Miss(Clone)", 0), (Judged, TotalManager.Combo));
        Assert.True(effect == null);
    }

    static GameObject LongNote(params int[] lengths)
    {
        // Reaches the ring in 0.5 s; one frame runs before its Direction is read and the line is
        // aimed at it.
        var head = Spawn(DataManager.Ins_LNote, 0.5f);
        head.GetComponent<LongNote>().snap = lengths.Select(n => new Snap { Length = n }).ToArray();
        Host.Frame();
        Aim(head.GetComponent<Note>().Direction);
        return head;
    }

    [Fact]
    public void SpeedNotesEaseThePlayingSpeedToTheirSetting()
    {
        StartSong();
        var note = Spawn(DataManager.Ins_SNote, 0.2f);
        note.GetComponent<SpeedNote>().SpeedSetting = 1.2f;
        // The speed eases: nine frames after passing 1 it is at 1.1, halfway, and it is exactly
        // 1.2 once the note is gone; a frame later NoteSpeed is the player's speed times 1.2.
        Until(() => MusicManager.PlayingSpeed > 1);
        Frames(9);
        Assert.Equal(1.1f, MusicManager.PlayingSpeed, 3);
        Until(() => note == null);
        Assert.Equal(1.2f, MusicManager.PlayingSpeed);
        Host.Frame();
        Assert.Equal(MusicManager.PlayerSetSpeed * 1.2f, MusicManager.NoteSpeed);
    }

    [Fact]
    public void FeverStartsOnlyOnAFullGaugeUpgradesHitsAndDrainsIn13Seconds()
    {
        StartSong();
        GageManager.Fever = 0.99f;
        Host.Frame();
        // At 0.99 the full-gauge button does nothing; only a gauge at 1 starts fever.
        Press("FeverFullGage");
        Assert.False(GageManager.FeverMode);
        GageManager.Fever = 1;
        Host.Frame();
        Press("FeverFullGage");
        Assert.True(GageManager.FeverMode);
        Assert.Equal("Fever", DataManager.Sound.clip.name);

        Frames(130);
        // Fever drains 1/780 a frame, 780 frames for the 13 seconds of the test's name; 131 steps
        // have gone, the 130 frames plus the frame of the press.
        Assert.Equal(1 - 131 / 780f, GageManager.Fever, 3);
        // An offset of 0.3 is Great outside fever; in fever it is judged Perfect.
        Hit(0.3f);
        Assert.Equal("judgment_Perfect(Clone)", Judged);
        GageManager.Fever = 0.01f;
        // Once the gauge runs dry, fever ends and the gauge stays at 0.
        Frames(10);
        Assert.False(GageManager.FeverMode);
        Assert.Equal(0, GageManager.Fever);
    }

    [Fact]
    public void SongSelectWrapsCyclesLevelsSnapsTheSpeedDialAndHidesLeadingZeros()
    {
        PlayerPrefs.SetInt("Song2Easy", 7);
        PlayerPrefs.SetInt("Song2Extra", 305);
        Open("MusicSelect");
        // Tap(-4, 0) goes left from Song1 and wraps round to Song2.
        Tap(-4, 0);
        Assert.Equal("Song2", Renderer("Cover").sprite.name);
        Assert.Equal(("2", "7"), (Digits("LevelNumber"), Digits("ScoreNumber")));
        // Select is lazy: the taps happen when ToArray enumerates it below, each before its reads.
        var levels = Enumerable.Range(0, 4).Select(i =>
        {
            Tap(0, -3);
            return MusicSelect.LevelString + Digits("LevelNumber") + "/" + Digits("ScoreNumber");
        });
        // Levels cycle Easy, Nomal, Hard, Extra and back to Easy, numbered 2, 5, 8 and 11; each
        // shows its own saved best, 0 where none is saved, with no leading zeros.
        Assert.Equal(new[] { "Nomal5/0", "Hard8/0", "Extra11/305", "Easy2/7" }, levels.ToArray());

        Dial(100);
        Assert.Equal(0.9f, MusicManager.PlayerSetSpeed, 4);
        Dial(345);
        Assert.Equal(0.6f, MusicManager.PlayerSetSpeed, 4);
        // Left alone, the dial turns back to within a degree of 0.
        Frames(120);
        Assert.Equal(0, Find("Speed").transform.rotation.eulerAngles.z, 1);
    }

    /// <summary>Drags the speed dial round by its ring to the given angle and lets go.</summary>
    static void Dial(float degrees)
    {
        // The turn is relative to the dial's current angle; from 0 to 100 the finger goes from
        // (1.5, 0) to about (-0.26, 1.48), on the ring 1.5 units out.
        float turn = (degrees - Find("Speed").transform.rotation.eulerAngles.z) * Mathf.Deg2Rad;
        Touch(TouchPhase.Began, 1.5f, 0);
        Touch(TouchPhase.Moved, 1.5f * Mathf.Cos(turn), 1.5f * Mathf.Sin(turn));
        Touch(TouchPhase.Ended, 1.5f * Mathf.Cos(turn), 1.5f * Mathf.Sin(turn));
        Host.Frame();
    }

    [Fact]
    public void ChartTextBecomesNotesAndAMissingChartIsLogged()
    {
        // Chart times have a decimal point on a device whose culture writes a comma.
        var culture = CultureInfo.CurrentCulture;
        // The chart is read during StartSong, so it is parsed under the comma culture, which is
        // restored right after.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        StartSong();
        CultureInfo.CurrentCulture = culture;
        var notes = Enumerable.Range(0, Find("MusicManager").transform.childCount).Select(i => Find("MusicManager").transform.GetChild(i)).ToArray();
        // Notes are the manager's children in chart order, each named after its creation time.
        Assert.Equal(new[] { "-1", "-1.5", "-2", "-2.5", "-3.5", "-4", "-4.5", "-5" }, notes.Select(n => n.name));
        Assert.Equal(new[] { -1, -1.5f, -2, -2.5f, -3.5f, -4, -4.5f, -5 }, notes.Select(n => n.GetComponent<Note>().CreateTime));
        Assert.Equal(6, notes.Count(n => n.GetComponent<OneNote>() != null));
        // The fourth note is a long note with two snaps of 20, and the sixth a speed note of 1.5.
        Assert.Equal(new[] { 20, 20 }, notes[3].GetComponent<LongNote>().snap.Select(s => s.Length));
        Assert.Equal(1.5f, notes[5].GetComponent<SpeedNote>().SpeedSetting);

        Open("MusicSelect");
        // Song1 has no Nomal chart: the load logs it, no notes are made, and the song still plays
        // through to RankView.
        Tap(0, -3);
        Tap(0, 0);
        Until(() => Scene == "GamePlay");
        Frames(1);
        Assert.Contains("Not Find NotePattern : Song1_Nomal", Log.ToString());
        Assert.Equal(0, Find("MusicManager").transform.childCount);
        Until(() => Scene == "RankView", 600);
    }
}
