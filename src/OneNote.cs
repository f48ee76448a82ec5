/*
 * Moves a note outward from the origin along its angle as the song plays. Outside edit mode it
 * judges the note against HitManager.Hitpos when it reaches distance 3.5.
 */
using UnityEngine;

public class OneNote : MonoBehaviour {
	private float Distance;
    public float tempX, tempY;

    private void Update()
    {
        //노트 비율
        float MusicSpeed = MusicManager.MusicTimer * MusicManager.NoteSpeed +  GetComponent<Note>().CreateTime * MusicManager.NoteSpeed;
        if (-3.5f <= MusicSpeed)
        {
            // The note appears at distance 1 and is judged at 3.5, so in that example it travels
            // from 7.5 s to 10 s.
            Distance = MusicSpeed + 3.5f;
            if (Distance >= 1f)
            {
                // The angle comes from RandomDis only when the note is first shown, so in play
                // mode it keeps that angle.
                if (!GetComponent<SpriteRenderer>().enabled)
                {
                    GetComponent<Note>().Direction = MusicManager.RandomDis;
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, this.GetComponent<Note>().Direction - 90));
                    tempX = Mathf.Cos(GetComponent<Note>().Direction * Mathf.Deg2Rad);
                    tempY = Mathf.Sin(GetComponent<Note>().Direction * Mathf.Deg2Rad);
                    GetComponent<SpriteRenderer>().enabled = true;
                }
                transform.position = new Vector2((tempX) * Distance, (tempY) * Distance);
                if (!NoteEditer.Editmode)
                {
                    if (Distance >= 3.5)
                    {
                        // Destroy takes effect after this frame, so the position can still be read
                        // below. A note more than 0.75 from the hit point is a miss. Under 0.2,
                        // 0.4 and 0.6 give perfect, great and good, and anything else is a break.
                        Destroy(gameObject);
                        if (Vector2.Distance(HitManager.Hitpos, transform.position) > 0.75)
                        {
                            TotalManager.judgment = Grade.Miss;
                            return;
                        }

                        Instantiate(DataManager.Effect, transform.position, Quaternion.Euler(new Vector3(0, 0, GetComponent<Note>().Direction)));
                        if (Vector2.Distance(HitManager.Hitpos, transform.position) < 0.2)
                        {
                            TotalManager.judgment = Grade.Perfect;
                        }
                        else if (Vector2.Distance(HitManager.Hitpos, transform.position) < 0.4)
                        {
                            TotalManager.judgment = Grade.Great;
                        }
                        else if (Vector2.Distance(HitManager.Hitpos, transform.position) < 0.6)
                        {
                            TotalManager.judgment = Grade.Good;
                        }
                        else
                        {
                            TotalManager.judgment = Grade.Break;
                        }
                    }
                }
                else
                {
                    // In edit mode the direction is re-read every frame, so changes to it show at
                    // once.
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, GetComponent<Note>().Direction - 90));
                    tempX = Mathf.Cos(GetComponent<Note>().Direction * Mathf.Deg2Rad);
                    tempY = Mathf.Sin(GetComponent<Note>().Direction * Mathf.Deg2Rad);
                }
            }
        }else
        {
            transform.position = Vector2.zero;
        }
    }
}
