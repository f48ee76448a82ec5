/*
 * A note drawn only in edit mode that changes the playing speed. It moves outward from the origin
 * along its Note's Direction. Once it reaches the judgment distance, it steps
 * MusicManager.PlayingSpeed by 0.01 per frame toward SpeedSetting and destroys itself on arrival.
 * In edit mode its direction is read again every frame, so changes show at once.
 */
using UnityEngine;

public class SpeedNote : MonoBehaviour {
    [HideInInspector]
    public float tempX, tempY;

    void Start()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, GetComponent<Note>().Direction - 90));
        if (NoteEditer.Editmode)
            GetComponent<SpriteRenderer>().enabled = true;
        else
            GetComponent<SpriteRenderer>().enabled = false;
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, GetComponent<Note>().Direction - 90));
        tempX = Mathf.Cos(GetComponent<Note>().Direction * Mathf.Deg2Rad);
        tempY = Mathf.Sin(GetComponent<Note>().Direction * Mathf.Deg2Rad);
    }

    void Update()
    {
        // Timing is NoteSpeed times (MusicTimer + CreateTime). Below -3.5 the note waits at the
        // origin. Otherwise it sits Timing + 3.5 units out, so Distance reaches 3.5 exactly when
        // Timing reaches 0.
        float Timing = (MusicManager.MusicTimer * MusicManager.NoteSpeed + GetComponent<Note>().CreateTime * MusicManager.NoteSpeed);
        if (-3.5f <= Timing)
        {
            Distance = Timing + 3.5f;
            transform.position = new Vector2(tempX * Distance, tempY * Distance);
        }
        else
        {
            transform.position = Vector2.zero;
            return;
        }

        if (NoteEditer.Editmode == false)
        {
            // Variation latches once set, so the speed change runs to completion even after the
            // note moves on.
            if (Distance >= 3.5f)
                Variation = true;
        }
        else
        {
            transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, GetComponent<Note>().Direction - 90));
            tempX = Mathf.Cos(GetComponent<Note>().Direction * Mathf.Deg2Rad);
            tempY = Mathf.Sin(GetComponent<Note>().Direction * Mathf.Deg2Rad);
        }

        if (Variation)
        {
            if (MusicManager.PlayingSpeed != SpeedSetting)
            {
                // Example: going from 1.0 toward 1.5 takes about 50 steps, and the last step lands
                // exactly on SpeedSetting.
                if (MusicManager.PlayingSpeed + 0.01f < SpeedSetting)
                    MusicManager.PlayingSpeed += 0.01f;
                else if (MusicManager.PlayingSpeed - 0.01f > SpeedSetting)
                    MusicManager.PlayingSpeed -= 0.01f;
                else
                {
                    MusicManager.PlayingSpeed = SpeedSetting;
                    Destroy(gameObject);
                }
            }
        }
    }

    public float SpeedSetting = 1.0f;

    bool Variation = false;
    float Distance;
}
