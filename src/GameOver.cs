/*
 * Game over screen: stops the music and plays its effect, then handles taps on Restart and
 * MusicSelect once TouchOn is set. A touch that begins on a button darkens it; releasing over the
 * same button loads its scene, and any release restores both buttons' colour.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {
    /// <summary>
    /// UI[0] is the Restart sprite and UI[1] is the MusicSelect sprite; both must exist.
    /// </summary>
    public GameObject[] UI;
    /// <summary>
    /// Nothing in this class sets this to true.
    /// </summary>
    public bool TouchOn = false;
    private string TouchBeginName;

    public AudioSource Effect;
    public AudioSource Button;

    void Start()
    {
        DataManager.BGM.Stop();
        Effect.Play();
    }

    void Update ()
    {
	    if (TouchOn && Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                Vector3 v = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                // A zero-length ray works as a point test at the touch's world position, limited
                // to the UI layer.
                RaycastHit2D r = Physics2D.Raycast(new Vector2(v.x, v.y), Vector2.zero, Mathf.Infinity, 1 << LayerMask.NameToLayer("UI"));

                if (r.collider != null)
                {
                    // Kept so that a release counts only over the button where the touch began.
                    TouchBeginName = r.collider.name;

                    switch (TouchBeginName)
                    {
                        case "Restart":
                            Button.Play();
                            UI[0].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
                            break;
                        case "MusicSelect":
                            Button.Play();
                            UI[1].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
                            break;
                        default:
                            break;
                    }
                }
            }
            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                Vector3 v = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                RaycastHit2D r = Physics2D.Raycast(new Vector2(v.x, v.y), Vector2.zero, Mathf.Infinity, 1 << LayerMask.NameToLayer("UI"));

                if (r.collider != null)
                    if (TouchBeginName == r.collider.name)
                        switch (TouchBeginName)
                        {
                            case "Restart":
                                // Restart goes through Loading, which resets play state before
                                // loading GamePlay.
                                Application.LoadLevel("Loading");
                                break;
                            case "MusicSelect":
                                Application.LoadLevel("MusicSelect");
                                break;
                            default:
                                break;
                        }
                UI[0].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
                UI[1].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
            }
        }
    }
}
