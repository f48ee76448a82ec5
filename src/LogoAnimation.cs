/*
 * Title screen: plays the main music and, on the first click with no popup open, runs an animation
 * that spins the cover faster each frame, fades it out, darkens the screen and then loads
 * MusicSelect.
 */
using UnityEngine;
using System.Collections;

public class LogoAnimation : MonoBehaviour {
    public GameObject Cover, Black, touchtoStart;
    /// <summary>
    /// Speed is degrees of spin per frame; DelayBlack counts seconds after the cover vanishes.
    /// </summary>
    private float DelayBlack, Speed = 1f;
    private bool Started = false;

    void Start()
    {
        DataManager.BGM.clip = Resources.Load<AudioClip>("Musics/MainBGM");
        DataManager.BGM.Play();
    }

    void Update()
    {
        // Only the first click starts the animation.
        if (DataManager.Popup == null && !Started && Input.GetMouseButtonDown(0))
        {
            Started = true;
            StartCoroutine(StartAnim());
            // The GameOver clip is played here as the start sound.
            DataManager.Sound.clip = DataManager.GameOver;
            DataManager.Sound.Play();
        }
    }

    IEnumerator StartAnim()
    {
        while (true)
        {
            touchtoStart.SetActive(false);

            if (Cover.GetComponent<SpriteRenderer>().color.a - 0.1f > 0)
            {
                // DO : 빙글빙글
                Cover.transform.Rotate(new Vector3(0, 0, Speed));
                // Speed grows 1.5 times per frame: 1.5^17 ≈ 986 and 1.5^18 ≈ 1478, so fading
                // begins on the eighteenth frame.
                Speed *= 1.5f;

                // DO : 1000이상에서 투명도
                if (Speed > 1000)
                {
                    Cover.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, Cover.GetComponent<SpriteRenderer>().color.a - 0.05f);
                }
            }
            else
            {
                Cover.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0f);
                Cover.SetActive(false);
                
                // DO : 암전
                DelayBlack = DelayBlack < 0.5f ? DelayBlack + Time.smoothDeltaTime : 1f;

                if (DelayBlack > 0.5f)
                {
                    // Alpha rises 0.05 per frame, so the screen takes about twenty frames to reach
                    // full black.
                    if (Black.GetComponent<SpriteRenderer>().color.a + 0.05 < 1)
                    {
                        Black.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, Black.GetComponent<SpriteRenderer>().color.a + 0.05f);
                    }
                    else
                    {
                        Black.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 1f);
                        yield return new WaitForSeconds(0.5f);
                        Application.LoadLevel("MusicSelect");
                        break;
                    }
                }
            }

            yield return null;
        }
    }
}
