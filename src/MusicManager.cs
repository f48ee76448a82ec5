/*
 * Runs a play or edit session: Start loads shared effect and judgment prefabs into DataManager,
 * sets the background, builds note objects from a text pattern under this transform, and starts
 * the music with a fade-in. Update keeps MusicTimer in step with the audio, recomputes NoteSpeed
 * and drifts RandomDis by RDisV, which the RandomUD coroutine re-rolls at random intervals. Notes
 * read these statics to place themselves. Outside edit mode, when the timer reaches the clip's
 * whole-second length, a higher score is saved and the RankView scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class MusicManager : MonoBehaviour
{
	public static float MusicTimer;
	public static float NoteSpeed = 1;
    public static float PlayerSetSpeed = 1;
    public static float PlayingSpeed = 1;

    /// <summary>
    /// Angle in degrees at which newly shown notes are placed. It starts at a random whole value
    /// from 0 to 359 and moves by RDisV every frame.
    /// </summary>
    public static float RandomDis;
	public static bool RandomDisFix = false;
	public GameObject BackGround;

    void Start () {
		// set random
        RandomDis = Random.Range(0, 360);
        StartCoroutine(RandomUD());

        //load effect
        DataManager.Effect = Resources.Load("Prefabs/Effect") as GameObject;
        DataManager.L_Effect = Resources.Load("Prefabs/L_Effect") as GameObject;
        DataManager.L_Effect_Clear = Resources.Load("Prefabs/L_Effect_Clear") as GameObject;
        DataManager.LongNote = Resources.Load("Prefabs/LongNote") as GameObject;
        //load judgment
        DataManager.judgment_Perfect = Resources.Load("Prefabs/judgment_Perfect") as GameObject;
        DataManager.judgment_Great = Resources.Load("Prefabs/judgment_Great") as GameObject;
        DataManager.judgment_Good = Resources.Load("Prefabs/judgment_Good") as GameObject;
        DataManager.judgment_Break = Resources.Load("Prefabs/judgment_Break") as GameObject;
        DataManager.judgment_Miss = Resources.Load("Prefabs/judgment_Miss") as GameObject;
        DataManager.NumberBlur = Resources.Load("Prefabs/NumberEffect") as GameObject;

        // Count
        DataManager.CountPab = Resources.Load("Prefabs/Count") as GameObject;
        //load background
        BackGround.GetComponent<SpriteRenderer>().sprite = DataManager.BackGroundSprite;
        //Setting Notes
        NotePatternGetText();

        StartCoroutine(BGMUP());
    }
	IEnumerator BGMUP()
    {
        // Playback begins three seconds after this call. The fade below takes about two seconds
        // (20 steps of 0.05, one every 0.1 s), so the volume is already full when the audio
        // starts.
        DataManager.BGM.PlayDelayed(3);
        DataManager.BGM.volume = 0;
        while (DataManager.BGM.volume < 1)
        {
            DataManager.BGM.volume += 0.05f;
            yield return new WaitForSeconds(0.1f);
        }
        DataManager.BGM.volume = 1;

    }

	/// <summary>
	/// Picks a new drift speed at once, using the same per-level factors as RandomUD. RDisV is
	/// random within ±Time.deltaTime times the factor, so at 60 fps on Hard it is about ±0.67
	/// degrees per frame.
	/// </summary>
	public static void RandomUDRefresh()
	{
		switch(MusicSelect.LevelString)
        {
            case "Easy":
                RDisV = Random.Range(-Time.deltaTime, Time.deltaTime) * 20;
                break;
            case "Nomal":
                RDisV = Random.Range(-Time.deltaTime, Time.deltaTime) * 30;
                break;
            case "Hard":
                RDisV = Random.Range(-Time.deltaTime, Time.deltaTime) * 40;
                break;
            case "Extra":
                RDisV = Random.Range(-Time.deltaTime, Time.deltaTime) * 50;
                break;
            default:
                RDisV = Random.Range(-Time.deltaTime, Time.deltaTime) * 60;
                break;

        }
    }
	public static float RDisV = 0;
	/// <summary>
	/// Re-rolls RDisV, then waits a random time whose lower bound shrinks with difficulty: 0.5 s on
	/// Easy, down to 0.1 s for any unmatched level string. In edit mode it zeroes the angle and the
	/// drift, then ends.
	/// </summary>
	IEnumerator RandomUD()
	{
		while(true)
		{
			if(NoteEditer.Editmode)
			{
				RandomDis = 0;
				RDisV = 0;
				break;
			}
			// While RandomDisFix is set, the switch is skipped and RDisV keeps its last value, so
			// the drift goes on at that rate.
			if(!RandomDisFix)
			switch(MusicSelect.LevelString)
			{
			case "Easy":
				RDisV = Random.Range(-Time.deltaTime, Time.deltaTime) * 20;
				yield return new WaitForSeconds(Random.Range(0.5f, 1));
				break;
			case "Nomal":
				RDisV = Random.Range(-Time.deltaTime, Time.deltaTime) * 30;
				yield return new WaitForSeconds(Random.Range(0.4f, 1));
				break;
			case "Hard":
				RDisV = Random.Range(-Time.deltaTime, Time.deltaTime) * 40;
				yield return new WaitForSeconds(Random.Range(0.3f, 1));
				break;
			case "Extra":
				RDisV = Random.Range(-Time.deltaTime, Time.deltaTime) * 50;
				yield return new WaitForSeconds(Random.Range(0.2f, 1));
				break;
			default:
				RDisV = Random.Range(-Time.deltaTime, Time.deltaTime) * 60;
				yield return new WaitForSeconds(Random.Range(0.1f, 1));
				break;
			}


			yield return null;
		}
	}

	void Update()
	{
		// While a popup is open nothing here runs, so the timer and the drift freeze.
		if (DataManager.Popup == null)
		{
			if (NoteEditer.Editmode)
			{
				MusicTimer = DataManager.BGM.timeSamples / (float)DataManager.BGM.clip.frequency;    
			}
			else
			{
				// While the clip plays, the timer runs on smoothed frame time. Otherwise,
				// including the three-second delay before playback, it is read back from the
				// sample position.
				MusicTimer = DataManager.BGM.isPlaying ? MusicTimer += Time.smoothDeltaTime : DataManager.BGM.timeSamples / (float)DataManager.BGM.clip.frequency;
			}
			NoteSpeed = PlayerSetSpeed * PlayingSpeed;


			RandomDis += RDisV;


		// Both sides are truncated to whole seconds, so a 123.4 s clip ends the song as soon as
		// the timer reaches 123.0.
		if (DataManager.BGM.clip != null && !NoteEditer.Editmode && (int)DataManager.BGM.clip.length == (int)MusicTimer)
		{
			DataManager.BGM.Stop();
			// The key is song name plus difficulty, e.g. "Song1Hard", the same key MusicSelect
			// reads to show the best score; only a higher score is written.
			if (TotalManager.Score > PlayerPrefs.GetInt(DataManager.MusicName + MusicSelect.LevelString))
			PlayerPrefs.SetInt(DataManager.MusicName + MusicSelect.LevelString, TotalManager.Score);
			Application.LoadLevel("RankView");
		}
		}
	}

	/// <summary>
	/// Parses space-separated tokens of comma-separated fields: O,time for a plain note,
	/// L,time,len,... for a long note with one Snap per extra field, and S,time,speed for a speed
	/// note. For example, L,2.5,4,8 gives CreateTime 2.5 and snaps of length 4 and 8. Any
	/// exception, such as a missing asset, is caught and logged, and notes made before it stay.
	/// </summary>
	void NotePatternGetText()
	{
		try
		{
			TextAsset textAsset;
			if (NoteEditer.Editmode)
			{
				textAsset = Resources.Load("Notes/" + GameObject.Find("NoteEditer").GetComponent<NoteEditer>().MusicNameSetting, typeof(TextAsset)) as TextAsset;
			}
			else
			{
				textAsset = Resources.Load("Notes/"+MusicSelect.LevelString+"/"+DataManager.MusicName, typeof(TextAsset)) as TextAsset;
			}
			StringReader reader = new StringReader(textAsset.text);
			string[] temp = reader.ReadToEnd().Split(' ');

			// The last Split piece is skipped, so "O,1 O,2 " (three pieces, the last one empty)
			// parses only the two real tokens.
			for (int i = 0; i < temp.Length - 1; i++)
			{
				string[] temp1 = temp[i].Split(',');
				switch (temp1[0])
				{
					case "O":
						GameObject o = Instantiate(DataManager.Ins_ONote, transform);
						o.GetComponent<Note>().CreateTime = float.Parse(temp1[1], CultureInfo.InvariantCulture);
						o.name = temp1[1];
						break;
					case "L":
						GameObject l = Instantiate(DataManager.Ins_LNote, transform);
						l.GetComponent<Note>().CreateTime = float.Parse(temp1[1], CultureInfo.InvariantCulture);
						l.name = temp1[1];
						Snap[] snap = new Snap[temp1.Length - 2];
						for (int j = 0; j < snap.Length; j++)
						{
							snap[j] = new Snap();
						}
						l.GetComponent<LongNote>().snap = snap;
						for (int j = 2; j < temp1.Length; j++)
						{
							l.GetComponent<LongNote>().snap[j - 2].Length = int.Parse(temp1[j]);
						}
						break;
				case "S":
						GameObject s = Instantiate(DataManager.Ins_SNote, transform);
						s.GetComponent<Note>().CreateTime = float.Parse(temp1[1], CultureInfo.InvariantCulture);
						s.name = temp1[1];
						s.GetComponent<SpeedNote>().SpeedSetting = float.Parse(temp1[2], CultureInfo.InvariantCulture);
						break;
					default:
						break;
				}
			}
		}catch
        {
			Debug.Log("Not Find NotePattern : " + DataManager.MusicName + "_" + MusicSelect.LevelString);
        }
	}


	/// <summary>
	/// Loads a pattern stored as a prefab instead of text and instantiates it under this transform.
	/// In edit mode a missing prefab is replaced by an empty child named MusicNameSetting plus
	/// _new.
	/// </summary>
	void NotePatternGet()
	{
		try
		{
			if(NoteEditer.Editmode)
			{
				GameObject go = Resources.Load("Notes/"+GameObject.Find("NoteEditer").GetComponent<NoteEditer>().MusicNameSetting) as GameObject;
				if(go == null)
				{
					GameObject act = new GameObject(GameObject.Find("NoteEditer").GetComponent<NoteEditer>().MusicNameSetting + "_new");
					act.transform.parent = transform;
				}else
				{
					GameObject act = Instantiate(go, transform);
				}
			}else
			{
				GameObject act = Instantiate(Resources.Load("Notes/"+ MusicSelect.LevelString + "/" + DataManager.MusicName) as GameObject, transform);
			}
		}catch
		{
			Debug.Log("Not Find NotePattern : " + DataManager.MusicName + "_" + MusicSelect.LevelString);
		}
	}
}
