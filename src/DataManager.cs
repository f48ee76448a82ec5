/*
 * Persistent hub whose static fields hand shared assets, audio sources and the open popup to other
 * scripts. Start caches two AudioSources, loads sounds and prefabs from Resources, keeps this
 * object across scene loads, then opens NextScene or "Logo". Update turns Escape into a pause
 * popup in GamePlay or an exit popup elsewhere, unless a popup is already open or the note editor
 * is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataManager : MonoBehaviour {
    /// <summary>
    /// Loading builds the background path "BackGrounds/" plus this name.
    /// </summary>
    public static string MusicName = "Empty";

    public static Transform DataManagerSelf;

    public static GameObject Effect;
    public static GameObject L_Effect;
    public static GameObject L_Effect_Clear;
    public static GameObject LongNote;
    public static GameObject judgment_Perfect;
    public static GameObject judgment_Great;
    public static GameObject judgment_Good;
    public static GameObject judgment_Break;
    public static GameObject judgment_Miss;
    public static GameObject NumberBlur;
    public static GameObject CountPab;

    public static Sprite Cover;
    public static Sprite BackGroundSprite;

    public static AudioClip MusicClip;
    public static AudioClip Button_0;
    public static AudioClip Button_1;
    public static AudioClip Button_2;
    public static AudioClip Button_3;
    public static AudioClip Count;
    public static AudioClip Fever;
    public static AudioClip GameOver;
    public static AudioSource BGM;
    public static AudioSource Sound;

    /// <summary>
    /// CameraResolution sets this when a scene runs before this object exists, and Start loads it.
    /// </summary>
    public static string NextScene;

    /// <summary>
    /// While this is non-null, Escape opens no new popup here, and GageManager and LogoAnimation
    /// skip their per-frame work.
    /// </summary>
    public static GameObject Popup;
    public GameObject ExitPopup,Credit,Pause;

    public static GameObject Ins_ONote;
    public static GameObject Ins_LNote;
    public static GameObject Ins_SNote;

    void Start () {
        DataManagerSelf = transform;
        // Needs at least two AudioSource components: the first plays music, the second plays
        // effects.
        BGM = GetComponents<AudioSource>()[0];
        Sound = GetComponents<AudioSource>()[1];
        
        Button_0 = Resources.Load<AudioClip>("Sound/Button_0");
        Button_1 = Resources.Load<AudioClip>("Sound/Button_1");
        Button_2 = Resources.Load<AudioClip>("Sound/Button_2");
        Button_3 = Resources.Load<AudioClip>("Sound/Button_3");
        Ins_ONote = Resources.Load("Prefabs/Note") as GameObject;
        LongNote = Resources.Load("Prefabs/LongNote") as GameObject;
        Ins_LNote = Resources.Load("Prefabs/LongNoteGroup") as GameObject;
        Ins_SNote = Resources.Load("Prefabs/SpeedNote") as GameObject;
        Count = Resources.Load<AudioClip>("Sound/Count");
        Fever = Resources.Load<AudioClip>("Sound/Fever");
        GameOver = Resources.Load<AudioClip>("Sound/GameOver");
        // BGM, Sound and popups parented here stay valid after later scene loads.
        DontDestroyOnLoad(gameObject);

        if (NextScene == null || NextScene == string.Empty)
        {
            NextScene = "Logo";
        }
        Application.LoadLevel(NextScene);
    }

    void Update () {
        if (Input.GetKeyDown(KeyCode.Escape) && Popup == null && !NoteEditer.Editmode)
        {
            switch (Application.loadedLevelName)
            {
                case "GamePlay":
                    PauseEvent();
                    break;
                default:
                    Popup = Instantiate(ExitPopup, transform) as GameObject;
                    break;
            }
        }
	}

    public void PauseEvent()
    {
        Popup = Instantiate(Pause, transform) as GameObject;
        // Disables the button on the scene object named Pause while this popup is up.
        GameObject.Find("Pause").GetComponent<Button>().interactable = false;
        BGM.Pause();
    }
}
