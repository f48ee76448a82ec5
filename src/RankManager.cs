/*
 * Shows the final score on the result screen and counts it up from zero after half a second. It
 * also spins the cover art into place and goes back to music selection when a touch ends on a
 * collider. nViewScore stays at -1 until Delay sets it to 0, and that gates the count-up in
 * Update.
 */
using UnityEngine;
using System.Collections;

public class RankManager : MonoBehaviour {
    public GameObject[] ScoreNumber;
    public GameObject OK;
    public GameObject Cover;

    public Sprite[] NumberSprite;

    float CoverRotate;

    int nViewScore = -1;

    void Awake()
    {
        Cover.GetComponent<SpriteRenderer>().sprite = DataManager.Cover;
    }

    void Start () {
        CoverRotate = 360;
        StartCoroutine(Delay());
        DataManager.BGM.clip = (AudioClip)Resources.Load("Musics/MainBGM");
        DataManager.BGM.Play();
    }
	
    IEnumerator Delay()
    {
        yield return new WaitForSeconds(0.5f);
        nViewScore = 0;
    }

	void Update () {
        if (nViewScore >= 0)
        {
            // Each frame adds one eighteenth of the remaining gap plus 2, then clamps to the
            // score. Example with Score 1800: 0 becomes 102, then 198.
            if ((nViewScore += (TotalManager.Score - nViewScore) / 18 + 2) > TotalManager.Score)
                nViewScore = TotalManager.Score;
            for (int i = 0; i < 6; i++)
            {
                // Digit i is (n mod 10^(i+1)) / 10^i. Digit i+1 is shown only once n reaches
                // 10^(i+1), which hides leading zeros. The units digit's visibility is never
                // changed here.
                ScoreNumber[i].GetComponent<SpriteRenderer>().sprite = NumberSprite[(nViewScore % (int)Mathf.Pow(10f, i + 1)) / (int)Mathf.Pow(10f, i)];
                if (i < 5)
                {
                    ScoreNumber[i+1].GetComponent<SpriteRenderer>().enabled = (nViewScore >= (Mathf.Pow(10f, i + 1)) ? true : false);
                }
            }
        }

        if (Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                Vector3 InputPos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                // A ray with zero direction returns whatever 2D collider lies under the touch
                // point, so any collider there counts as a press.
                RaycastHit2D Hit = Physics2D.Raycast(new Vector2(InputPos.x, InputPos.y), Vector2.zero);
                if (Hit.collider != null) {
                    OK.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
                    OK.transform.localScale = new Vector2(0.95f, 0.95f);
                }
            }

            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                Vector3 InputPos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                RaycastHit2D Hit = Physics2D.Raycast(new Vector2(InputPos.x, InputPos.y), Vector2.zero);
                if (Hit.collider != null)
                {
                    DataManager.Sound.clip = DataManager.Button_2;
                    DataManager.Sound.Play();
                    Application.LoadLevel("MusicSelect");
                }
                OK.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
                OK.transform.localScale = new Vector2(1, 1);
            }
        }

        CoverRotation();
    }

    private void CoverRotation()
    {
        if(CoverRotate > 0.1f || CoverRotate < -0.1f)
        {
            Cover.transform.rotation = Quaternion.Euler(new Vector3(0, 0, CoverRotate));
            // Dividing by 1.15 each frame eases 360 degrees below 0.1 in about 59 frames, after
            // which the cover snaps upright.
            CoverRotate /= 1.15f;
        }
        else
            Cover.transform.rotation = Quaternion.identity;
    }
}
