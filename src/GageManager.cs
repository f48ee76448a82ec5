/*
 * Draws the HP and fever gauges from static values each frame and switches between normal and
 * fever visuals. FeverStart, or Fever.Fever_Click, turns fever mode on once the fever value is
 * exactly 1; nothing in this class turns it off. All drawing pauses while DataManager.Popup is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class GageManager : MonoBehaviour {
    /// <summary>
    /// Both are fractions from 0 to 1, used directly as Image fill amounts; Loading resets them to
    /// 1 and 0.
    /// </summary>
    public static float HP = 1f, Fever = 0f;
    public static bool FeverMode = false;

    public GameObject HPGage;
    public GameObject FeverGage;
    public GameObject FeverFullGage;
    public GameObject HPBlur;
    public GameObject FeverBlur;
    public GameObject FeverCircle;
    public GameObject Record;
    public GameObject FeverEffect;
    public Sprite NomalCircleSprite;
    public Sprite FeverCircleSprite;
    public Sprite NomalRecord;
    public Sprite FeverRecord;
    public GameObject PlayManager;

    private string TouchBeginName;

    public void PauseOpen()
    {
        // Reaches the persistent DataManager through the transform it stored in Start.
        DataManager.DataManagerSelf.GetComponent<DataManager>().PauseEvent();
    }

    public void FeverStart()
    {
        // This is an exact comparison, so 0.999 does not count as full.
        if (Fever == 1f)
        {
            DataManager.Sound.clip = DataManager.Fever;
            DataManager.Sound.Play();
            FeverMode = true;
        }
    }

    void Update()
    {
        if (DataManager.Popup == null)
        {
            HPGage.GetComponent<Image>().fillAmount = HP;
            FeverGage.GetComponent<Image>().fillAmount = Fever;
            FeverFullGage.GetComponent<Image>().fillAmount = Fever;

            // The HP glow shows only at exactly full health.
            if (HP == 1f)
            {
                HPBlur.SetActive(true);
            }
            else
            {
                HPBlur.SetActive(false);
            }

            if (FeverMode)
            {
                // In fever mode the full gauge stays shown and the plain gauge hides; both are
                // filled from Fever.
                FeverFullGage.SetActive(true);
                Record.SetActive(true);
                FeverEffect.SetActive(true);
                FeverGage.SetActive(false);
                // The record turns 2 degrees clockwise and the circle turns 3 degrees
                // counterclockwise per frame, so their speed follows the frame rate.
                Record.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Record.transform.rotation.eulerAngles.z - 2));
                FeverCircle.GetComponent<SpriteRenderer>().sprite = FeverCircleSprite;
                FeverCircle.transform.rotation = Quaternion.Euler(new Vector3(0, 0, FeverCircle.transform.rotation.eulerAngles.z + 3));
            }
            else
            {
                Record.SetActive(false);
                FeverEffect.SetActive(false);
                FeverGage.SetActive(true);
                FeverCircle.GetComponent<SpriteRenderer>().sprite = NomalCircleSprite;
                // Leaving fever mode snaps the circle back to no rotation.
                FeverCircle.transform.rotation = Quaternion.identity;

                // A full gauge swaps the plain bar for the clickable full bar and its glow; anything
                // below full hides and disables them.
                if (Fever == 1f)
                {
                    FeverFullGage.GetComponent<Button>().interactable = true;
                    FeverFullGage.SetActive(true);
                    FeverBlur.SetActive(true);
                    FeverGage.SetActive(false);
                }
                else
                {
                    FeverFullGage.GetComponent<Button>().interactable = false;
                    FeverFullGage.SetActive(false);
                    FeverBlur.SetActive(false);
                    FeverGage.SetActive(true);
                }
            }
        }
    }
}
