/*
 * Drives the song-select screen. TapRayCast tracks touches on the cover, arrows, level button,
 * credit button and speed dial, and acts only when a touch ends on the collider it began on.
 * Changing song swaps the cover, restarts the preview with a fade-in and spins the cover back to
 * rest. Changing level cycles LevelString, which MusicManager uses to find the pattern. The dial
 * snaps to ten 36-degree steps that set MusicManager.PlayerSetSpeed from 0.6 to 1.5, and a cover
 * tap loads the Loading scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicSelect : MonoBehaviour {

    /// <summary>
    /// Per-song entry: name builds the Musics/ and Covers/ resource paths and the score key, and
    /// the four ints are the level numbers shown for each difficulty.
    /// </summary>
    [System.Serializable]
    public class MusicData
    {
        public int Easy;
        public int Nomal;
        public int Hard;
        public int Extra;
        public string name="empty";
    }
    public MusicData[] Musics;
    public GameObject[] UI;
    //0:background 1:cover 2:speed 3:left 4:right 5:level
    public GameObject Credit;

    public Sprite[] NumberSprite;
    public Sprite[] LevelSprite;

    /// <summary>
    /// Remaining cover spin in degrees. It is set to ±360 on a song change and shrunk every frame
    /// by CoverRotation.
    /// </summary>
    private float CoverRotate;
    private float SpeedRotate;
    /// <summary>
    /// Dial angle when the touch began, and finger angle around the world origin at that moment. A
    /// drag rotates the dial by how far the finger angle has changed.
    /// </summary>
    private float FirstAngle, BeginAngle;
    /// <summary>
    /// Static, so the chosen song, speed step and level remain when this scene loads again. Speed
    /// step 4 means 144 degrees and a speed of 1.0.
    /// </summary>
    private static int SelectMusicIndex;
    private static int SelectSpeedIndex = 4;
    public static string LevelString = "Easy";


    /// <summary>
    /// Name of the collider hit when the current touch began, or null once no finger is down.
    /// "Speed" marks an active dial drag.
    /// </summary>
    private string TouchBeginName;
    private static LEVEL SelectLevel;

    private Vector3 TouchPos;
    /// <summary>
    /// Loads the background for the stored DataManager.MusicName and the shared prefabs. It then
    /// starts the preview of the selected song and restores the cover, level sprite, numbers and
    /// dial from the static selection.
    /// </summary>
    void Start () {
        DataManager.BGM.Stop();
        //Setting Backgrounds
        DataManager.BackGroundSprite = Resources.Load<Sprite>("BackGrounds/" + DataManager.MusicName);

        // Load Prefabs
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
        DataManager.CountPab = Resources.Load("Prefabs/Count") as GameObject;

        //Play Selected Music
        DataManager.BGM.clip = Resources.Load("Musics/" + Musics[SelectMusicIndex].name) as AudioClip;
        DataManager.BGM.Play();
        StartCoroutine(BGMUP());
        //Setting Covers
        UI[1].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Covers/" + Musics[SelectMusicIndex].name);
        DataManager.Cover = UI[1].GetComponent<SpriteRenderer>().sprite;
        //Setting Level
        LevelSpriteSetting();

        SetNumberSprite();
        // Puts the dial back on the stored step, at 36 degrees per step.
        UI[2].transform.rotation = Quaternion.Euler(new Vector3(0, 0, SelectSpeedIndex * 36));
    }

    /// <summary>
    /// Shows the sprite for SelectLevel without changing the level. LevelSprite is indexed 0 to 3,
    /// from EASY to EXTRA.
    /// </summary>
    void LevelSpriteSetting()
    {
        switch (SelectLevel)
        {
            case LEVEL.EASY:
                UI[5].GetComponent<SpriteRenderer>().sprite = LevelSprite[0];
                break;
            case LEVEL.NOMAL:
                UI[5].GetComponent<SpriteRenderer>().sprite = LevelSprite[1];
                break;
            case LEVEL.HARD:
                UI[5].GetComponent<SpriteRenderer>().sprite = LevelSprite[2];
                break;
            case LEVEL.EXTRA:
                UI[5].GetComponent<SpriteRenderer>().sprite = LevelSprite[3];
                break;
        }
    }
    /// <summary>
    /// Advances one difficulty, wrapping EXTRA back to EASY, and keeps LevelString and the sprite
    /// in step. The spelling Nomal becomes part of every score key and Notes/ path built from
    /// LevelString.
    /// </summary>
    void SetSelectLevel()
    {
        if (SelectLevel == LEVEL.EASY)
        {
            SelectLevel = LEVEL.NOMAL;
            LevelString = "Nomal";
            UI[5].GetComponent<SpriteRenderer>().sprite = LevelSprite[1];
        }else
        if (SelectLevel == LEVEL.NOMAL)
        {
            SelectLevel = LEVEL.HARD;
            LevelString = "Hard";
            UI[5].GetComponent<SpriteRenderer>().sprite = LevelSprite[2];
        }
        else
        if (SelectLevel == LEVEL.HARD)
        {
            SelectLevel = LEVEL.EXTRA;
            LevelString = "Extra";
            UI[5].GetComponent<SpriteRenderer>().sprite = LevelSprite[3];
        }
        else
        if (SelectLevel == LEVEL.EXTRA)
        {
            SelectLevel = LEVEL.EASY;
            LevelString = "Easy";
            UI[5].GetComponent<SpriteRenderer>().sprite = LevelSprite[0];
        }

    }
    /// <summary>
    /// Level number of the selected song at the current difficulty, used by SetNumberSprite. It
    /// returns 0 for an unmatched value.
    /// </summary>
    int GetMusicDataLevel()
    {
        switch (SelectLevel)
        {
            case LEVEL.EASY:
                return Musics[SelectMusicIndex].Easy;
            case LEVEL.NOMAL:
                return Musics[SelectMusicIndex].Nomal;
            case LEVEL.HARD:
                return Musics[SelectMusicIndex].Hard;
            case LEVEL.EXTRA:
                return Musics[SelectMusicIndex].Extra;
            default:
                return 0;
        }
    }
    void Update()
    {
        if (DataManager.Popup == null)
        {
            TapRayCast();
            CoverRotation();
            SpeedRotation();
        }
    }
    /// <summary>
    /// Unlike MusicManager's version, this does not delay playback. The volume rises 0.05 every 0.1
    /// s and reaches full in about two seconds.
    /// </summary>
    IEnumerator BGMUP()
    {
        DataManager.BGM.volume = 0;
        while (DataManager.BGM.volume < 1)
        {
            DataManager.BGM.volume += 0.05f;
            yield return new WaitForSeconds(0.1f);
        }
        DataManager.BGM.volume = 1;

    }
    void TapRayCast()
    {
        if(Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                // The Cover layer is tested first, so a touch on the cover never reaches the
                // Default-layer buttons. A zero-direction ray finds only colliders at that point.
                RaycastHit2D rayhit = Physics2D.Raycast(new Vector2(worldPos.x, worldPos.y), Vector2.zero, Mathf.Infinity, 1 << LayerMask.NameToLayer("Cover"));
                if (rayhit.collider != null)
                {
                    TouchBeginName = rayhit.collider.name;
                    UI[1].transform.localScale = new Vector2(0.97f, 0.97f);
                    return;
                }
                RaycastHit2D rayhit1 = Physics2D.Raycast(new Vector2(worldPos.x, worldPos.y), Vector2.zero, Mathf.Infinity, 1 << LayerMask.NameToLayer("Default"));
                if (rayhit1.collider != null)
                {
                    TouchBeginName = rayhit1.collider.name;
                    switch (TouchBeginName)
                    {
                        case "Left":
                            UI[3].transform.localScale = new Vector2(-1.1f, 1.1f);
                            break;
                        case "Right":
                            UI[4].transform.localScale = new Vector2(1.1f, 1.1f);
                            break;
                        case "Level":
                            UI[5].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
                            UI[5].transform.localScale = new Vector2(0.95f, 0.95f);
                            break;
                        case "CreditButton":
                            UI[0].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
                            UI[0].transform.localScale = new Vector2(0.95f, 0.95f);
                            break;
                    }
                    // Recorded for every Default-layer hit, so a drag starting on Speed has a base
                    // angle. The angle is measured around the world origin and moved into the
                    // range 0 to 360.
                    FirstAngle = UI[2].transform.rotation.eulerAngles.z;
                    BeginAngle = Mathf.Atan2(worldPos.y, worldPos.x) * Mathf.Rad2Deg;
                    if (BeginAngle < 0) BeginAngle += 360;
                    return;
                }
            }
            if(Input.touches[0].phase == TouchPhase.Ended)
            {
                Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                RaycastHit2D rayhit = Physics2D.Raycast(new Vector2(worldPos.x, worldPos.y), Vector2.zero, Mathf.Infinity, 1 << LayerMask.NameToLayer("Cover"));
                if (rayhit.collider != null)
                {
                    // The action runs only if the release lands on the collider the touch began
                    // on, so sliding off cancels it.
                    if (TouchBeginName == rayhit.collider.name)
                    {
                        DataManager.Sound.clip = DataManager.Button_2;
                        DataManager.Sound.Play();
                        // The stored name is what MusicManager later uses for the pattern path and
                        // the score key.
                        DataManager.MusicName = Musics[SelectMusicIndex].name;
                        Application.LoadLevel("Loading");
                    }
                }else
                {
                    RaycastHit2D rayhit1 = Physics2D.Raycast(new Vector2(worldPos.x, worldPos.y), Vector2.zero, Mathf.Infinity, 1 << LayerMask.NameToLayer("Default"));
                    if (rayhit1.collider != null)
                    {
                        if(TouchBeginName == rayhit1.collider.name)
                        {
                            switch (TouchBeginName)
                            {
                                case "Left":
                                    DataManager.Sound.clip = DataManager.Button_0;
                                    DataManager.Sound.Play();
                                    // Wraps around: left from the first song goes to the last, and
                                    // right from the last goes to the first.
                                    SelectMusicIndex = SelectMusicIndex > 0 ? SelectMusicIndex - 1 : Musics.Length - 1;
                                    SetNumberSprite();
                                    UI[1].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Covers/" + Musics[SelectMusicIndex].name);
                                    DataManager.Cover = UI[1].GetComponent<SpriteRenderer>().sprite;
                                    // The sign sets the spin direction, and CoverRotation eases it
                                    // toward 0.
                                    CoverRotate = -360;
                                    DataManager.BGM.clip = Resources.Load("Musics/" + Musics[SelectMusicIndex].name) as AudioClip;
                                    // Stops any earlier fade so that only one coroutine changes
                                    // the volume.
                                    StopAllCoroutines();
                                    StartCoroutine(BGMUP());
                                    DataManager.BGM.Play();
                                    break;
                                case "Right":
                                    DataManager.Sound.clip = DataManager.Button_0;
                                    DataManager.Sound.Play();
                                    SelectMusicIndex = SelectMusicIndex < Musics.Length - 1 ? SelectMusicIndex + 1 : 0;
                                    SetNumberSprite();
                                    UI[1].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Covers/" + Musics[SelectMusicIndex].name);
                                    DataManager.Cover = UI[1].GetComponent<SpriteRenderer>().sprite;
                                    CoverRotate = 360;
                                    DataManager.BGM.clip = Resources.Load("Musics/" + Musics[SelectMusicIndex].name) as AudioClip;
                                    StopAllCoroutines();
                                    StartCoroutine(BGMUP());
                                    DataManager.BGM.Play();
                                    break;
                                case "CreditButton":
                                    DataManager.Sound.clip = DataManager.Button_2;
                                    DataManager.Sound.Play();
                                    // While DataManager.Popup is set, this Update does nothing.
                                    DataManager.Popup = Instantiate(DataManager.DataManagerSelf.GetComponent<DataManager>().Credit, DataManager.DataManagerSelf);
                                    break;
                                case "Level":
                                    DataManager.Sound.clip = DataManager.Button_2;
                                    DataManager.Sound.Play();
                                    SetSelectLevel();
                                    // The numbers are refreshed because the level number and the
                                    // score key both depend on the new level.
                                    SetNumberSprite();
                                    break;
                            }
                        }

                    }

                }
                // Press feedback is undone on every release, whether or not the action ran.
                UIReset();


				// If another finger is still down, the base angles are rebased on touches[1] so
				// the next drag starts from there.
				if(Input.touchCount > 1)
				{
					FirstAngle = UI[2].transform.rotation.eulerAngles.z;
					Vector3 worldPos2 = Camera.main.ScreenToWorldPoint(Input.touches[1].position);
                    BeginAngle = Mathf.Atan2(worldPos2.y, worldPos2.x) * Mathf.Rad2Deg;
                    if (BeginAngle < 0) BeginAngle += 360;
				}

            }
            if(Input.touches[0].phase == TouchPhase.Moved)
            {
                // The dial angle is the start angle plus how far the finger has turned. For
                // example, start 144 with the finger moving from 30 to 60 degrees gives 174.
                if (TouchBeginName == "Speed")
                {
                    Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                    float Angle = Mathf.Atan2(worldPos.y, worldPos.x) * Mathf.Rad2Deg;
                    if (Angle < 0) Angle += 360;
                    UI[2].transform.rotation = Quaternion.Euler(new Vector3(0, 0, FirstAngle + (Angle - BeginAngle)));
                }
            }
        }else
        {
            // Clearing the name once every finger is up lets SpeedRotation resume snapping.
            TouchBeginName = null;
        }
    }
    void UIReset()
    {
        UI[0].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
        UI[5].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
        UI[0].transform.localScale = new Vector2(1, 1);
        UI[1].transform.localScale = new Vector2(1, 1);
        UI[3].transform.localScale = new Vector2(-1, 1);
        UI[4].transform.localScale = new Vector2(1, 1);
        UI[5].transform.localScale = new Vector2(1, 1);
    }
    /// <summary>
    /// Divides the remaining spin by 1.15 every frame, so 360 drops below 0.1 after about 59
    /// frames. The cover is then set square.
    /// </summary>
    void CoverRotation()
    {
        if (CoverRotate > 0.1f || CoverRotate < -0.1f)
        {
            UI[1].transform.rotation = Quaternion.Euler(new Vector3(0, 0, CoverRotate));
            CoverRotate /= 1.15f;
        }else
        {
            UI[1].transform.rotation = Quaternion.identity;
        }
    }
    /// <summary>
    /// Snaps the dial whenever it is not being dragged. The step is (angle + 18) / 36, truncated,
    /// so each step covers ±18 degrees, and angles of 342 or more belong to step 0. Speed is 0.6
    /// plus 0.1 per step. At 100 degrees: step 118/36 = 3, speed 0.9, offset 100 - 108 = -8, shrunk
    /// to about -7.3, so the dial eases toward 108.
    /// </summary>
    void SpeedRotation()
    {
        if (TouchBeginName != "Speed")
        {
            if (UI[2].transform.rotation.eulerAngles.z >= 342)
            {
                SelectSpeedIndex = 0;
                MusicManager.PlayerSetSpeed = 0.6f;
            }else
            {
                SelectSpeedIndex = (int)(UI[2].transform.rotation.eulerAngles.z + 18) / 36;
                MusicManager.PlayerSetSpeed = (SelectSpeedIndex * 0.1f) + 0.6f;
            }
            float size = 0;
            if (SelectSpeedIndex != 0)
                size = UI[2].transform.rotation.eulerAngles.z - (SelectSpeedIndex*36);
            else
                if (UI[2].transform.rotation.eulerAngles.z >= 342)
                size = UI[2].transform.rotation.eulerAngles.z - 360;
                else
                    size = UI[2].transform.rotation.eulerAngles.z;

            // Offsets within 0.1 degrees are dropped to zero, which ends the easing.
            if (size <= 0.1f && size >= -0.1f) size = 0;
            else size /= 1.1f;
            UI[2].transform.rotation = Quaternion.Euler(new Vector3(0, 0, SelectSpeedIndex*36 + size));
        }
    }

    /// <summary>
    /// Shows the level number with two digit sprites and the best score with six, where digit i is
    /// value mod 10^(i+1) divided by 10^i. A higher digit is enabled only once the value reaches
    /// 10^(i+1), so leading zeros are hidden. For example, level 7 shows one digit and a score of
    /// 12345 shows five. The score is read from PlayerPrefs under song name plus LevelString.
    /// </summary>
    void SetNumberSprite()
    {
        for(int i = 0; i < 2; i++)
        {
            transform.FindChild("LevelNumber").GetChild(i).GetComponent<SpriteRenderer>().sprite = NumberSprite[(GetMusicDataLevel() % (int)Mathf.Pow(10, (i + 1))) / ((int)Mathf.Pow(10, i))];
            if(i < 1 )transform.FindChild("LevelNumber").GetChild(i + 1).GetComponent<SpriteRenderer>().enabled = GetMusicDataLevel() >= Mathf.Pow(10, (i + 1)) ? true : false;
        }
        for (int i = 0; i < 6; i++)
        {
            transform.FindChild("ScoreNumber").GetChild(i).GetComponent<SpriteRenderer>().sprite= NumberSprite[(PlayerPrefs.GetInt(Musics[SelectMusicIndex].name + LevelString) % (int)Mathf.Pow(10, (i + 1))) / ((int)Mathf.Pow(10, i))];
            if (i < 5) transform.FindChild("ScoreNumber").GetChild(i + 1).GetComponent<SpriteRenderer>().enabled = PlayerPrefs.GetInt(Musics[SelectMusicIndex].name + LevelString) >= Mathf.Pow(10, (i + 1)) ? true : false;
        }
    }

	
}
