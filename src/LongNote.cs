/*
 * Head of a long note: it flies outward from the origin along its direction as the music timer
 * advances. On first reaching distance 1, it builds child Snap groups that hold LongNotePart
 * pieces with staggered times and directions. At distance 3.5 outside edit mode, it judges the hit
 * point once to open a combo, removes empty groups, and destroys itself after all parts are gone.
 * In edit mode, it reshapes groups and parts every frame to match the snap array.
 */
using UnityEngine;

/// <summary>
/// Serializable so the array can be edited in the Inspector; each entry is one segment of Length
/// parts, each turned SnapRotation × 0.01 degrees from the part before.
/// </summary>
[System.Serializable]
public class Snap
{
    public float SnapRotation;
    public int Length;
}

public class LongNote : MonoBehaviour {
    public Snap[] snap;

    [HideInInspector]
    public float tempX, tempY;
    /// <summary>
    /// interval is the music-timer gap between consecutive parts.
    /// </summary>
    private float Distance, interval = 0.01f;

    /// <summary>
    /// Set to true after the one-time build, so the build runs once per note.
    /// </summary>
    private bool Set = false;

	void Start () {
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, GetComponent<Note>().Direction - 90));
        tempX = Mathf.Cos(GetComponent<Note>().Direction * Mathf.Deg2Rad);
        tempY = Mathf.Sin(GetComponent<Note>().Direction * Mathf.Deg2Rad);
    }
	
	void Update () {
        // Distance reaches the judge distance 3.5 when MusicTimer equals -CreateTime, whatever
        // NoteSpeed is. With CreateTime -10 and NoteSpeed 2, Distance is 0 at timer 8.25, 1 at
        // 8.75 and 3.5 at 10.
        float calculatedTime = MusicManager.MusicTimer * MusicManager.NoteSpeed + GetComponent<Note>().CreateTime * MusicManager.NoteSpeed;

        if (calculatedTime >= -3.5f)
        {
            Distance = calculatedTime + 3.5f;

            // The head is positioned only from distance 1 on, so it does not move between distance
            // 0 and 1.
            if (Distance >= 1f)
            {
                if (!Set)
                {
                    // Raised here and lowered by the part flagged LastUnFix.
                    MusicManager.RandomDisFix = true;
                    // The spawn direction is replaced by MusicManager.RandomDis at this moment.
                    GetComponent<Note>().Direction = MusicManager.RandomDis;
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, GetComponent<Note>().Direction - 90));
                    tempX = Mathf.Cos(GetComponent<Note>().Direction * Mathf.Deg2Rad);
                    tempY = Mathf.Sin(GetComponent<Note>().Direction * Mathf.Deg2Rad);
                    GetComponent<SpriteRenderer>().enabled = true;

                    // Adds one empty Snap group for each snap entry still missing one.
                    while (transform.childCount < snap.Length)
                    {
                        GameObject ins = new GameObject("Snap");
                        ins.transform.parent = transform;
                    }

                    float dir = GetComponent<Note>().Direction, I = 0f;

                    for (int i = 0; i < snap.Length; i++)
                    {
                        if (snap[i].Length < 0)
                        {
                            snap[i].Length = 0;
                        }

                        while (transform.GetChild(i).transform.childCount < snap[i].Length)
                        {
                            GameObject ins = Instantiate(DataManager.LongNote, Vector2.zero, Quaternion.identity, transform.GetChild(i)) as GameObject;

                            ins.name = "LongNotePart";

                            // Only the part that completes a group gets UnFix, and in the last
                            // group it also gets LastUnFix; groups that were already full get no
                            // flags.
                            if (transform.GetChild(i).transform.childCount == snap[i].Length)
                            {
                                ins.GetComponent<LongNotePart>().UnFix = true;

                                if (i == snap.Length - 1)
                                {
                                    ins.GetComponent<LongNotePart>().LastUnFix = true;
                                }
                            }
                        }

                        for (int j = 0; j < transform.GetChild(i).transform.childCount; j++)
                        {
                            transform.GetChild(i).transform.GetChild(j).GetComponent<LongNotePart>().GetComponent<Note>().CreateTime = GetComponent<Note>().CreateTime - I * interval;
                            // Directions chain: from a head at 90 with SnapRotation 50, parts sit
                            // at 90.5, 91 and 91.5 degrees.
                            transform.GetChild(i).transform.GetChild(j).GetComponent<LongNotePart>().GetComponent<Note>().Direction = dir + snap[i].SnapRotation * 0.01f;
                            dir = transform.GetChild(i).transform.GetChild(j).GetComponent<LongNotePart>().GetComponent<Note>().Direction;
                            I++;
                        }
                    }

                    Set = true;
                }

                transform.position = new Vector2(tempX * Distance, tempY * Distance);

                if (!NoteEditer.Editmode)
                {
                    // 터치 사라질 때(Distance >= 3.5f)
                    if (Distance >= 3.5f)
                    {
                        // Only the first frame past 3.5 with no combo running does the judging;
                        // later frames see a grade already set.
                        if (TotalManager.ComboJudgment == Grade.NULL)
                        {
                            // A hit point farther than 0.75 misses. Otherwise the grade is Perfect
                            // under 0.2, Great under 0.4, Good under 0.6 and Break up to 0.75, so
                            // 0.5 gives Good.
                            if (Vector2.Distance(HitManager.Hitpos, transform.position) > 0.75f)
                            {
                                Destroy(TotalManager.ComboSprite);
                                TotalManager.ComboJudgment = Grade.Miss;
                                TotalManager.judgment = Grade.Miss;
                                TotalManager.LongCombo = 0;
                            }
                            else
                            {
                                GameObject ins = Instantiate(DataManager.L_Effect, transform.position, Quaternion.Euler(new Vector3(0, 0, GetComponent<Note>().Direction))) as GameObject;
                                TotalManager.ComboSprite = ins;
                                // LongCombo starts at 20, and LongNotePart adds one for each part
                                // held.
                                TotalManager.LongCombo = 20;

                                if (Vector2.Distance(HitManager.Hitpos, transform.position) < 0.2f)
                                {
                                    TotalManager.ComboJudgment = Grade.Perfect;
                                }
                                else if (Vector2.Distance(HitManager.Hitpos, transform.position) < 0.4f)
                                {
                                    TotalManager.ComboJudgment = Grade.Great;
                                }
                                else if (Vector2.Distance(HitManager.Hitpos, transform.position) < 0.6f)
                                {
                                    TotalManager.ComboJudgment = Grade.Good;
                                }
                                else
                                {
                                    TotalManager.ComboJudgment = Grade.Break;
                                }
                            }
                        }

                        // Groups are removed once their parts have destroyed themselves.
                        for (int i = 0; i < transform.childCount; i++)
                        {
                            if (transform.GetChild(i).childCount < 1)
                            {
                                Destroy(transform.GetChild(i).gameObject);
                            }
                        }

                        // The head hides but stays while parts remain, since they are its
                        // descendants. Destroy takes effect at frame end, so the head outlives its
                        // last part by at least a frame.
                        if (transform.childCount > 0)
                        {
                            GetComponent<SpriteRenderer>().enabled = false;
                        }
                        else
                        {
                            Destroy(gameObject);
                            Destroy(TotalManager.ComboSprite);

                            // The clear effect uses the position and angle stored by the most
                            // recent held part.
                            if (TotalManager.ComboJudgment != Grade.Miss)
                                Instantiate(DataManager.L_Effect_Clear, TotalManager.ComboClearPos, Quaternion.Euler(new Vector3(0f, 0f, TotalManager.ComboClearDirection + 90)));

                            // Resets so the next long note can open a new combo.
                            TotalManager.ComboJudgment = Grade.NULL;
                        }
                    }
                }
                else
                {
                    // Edit mode recomputes from Direction each frame so edits show immediately.
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, GetComponent<Note>().Direction - 90));
                    tempX = Mathf.Cos(GetComponent<Note>().Direction * Mathf.Deg2Rad);
                    tempY = Mathf.Sin(GetComponent<Note>().Direction * Mathf.Deg2Rad);

                    // Surplus groups and parts are trimmed from the end, then missing ones are
                    // added without UnFix flags.
                    for (int i = transform.childCount; i > snap.Length; i--)
                    {
                        Destroy(transform.GetChild(i - 1).gameObject);
                    }

                    while (transform.childCount < snap.Length)
                    {
                        GameObject ins = new GameObject();
                        ins.transform.parent = transform;
                        ins.name = "Snap";
                    }

                    float dir = GetComponent<Note>().Direction, I = 0f;

                    for (int i = 0; i < snap.Length; i++)
                    {
                        if (snap[i].Length < 0)
                        {
                            snap[i].Length = 0;
                        }

                        for (int j = transform.GetChild(i).transform.childCount; j > snap[i].Length; j--)
                        {
                            Destroy(transform.GetChild(i).transform.GetChild(j - 1).gameObject);
                        }

                        while (transform.GetChild(i).transform.childCount < snap[i].Length)
                        {
                            GameObject ins = Instantiate(DataManager.LongNote, Vector2.zero, Quaternion.identity) as GameObject;
                            ins.transform.parent = transform.GetChild(i);
                            ins.name = "LongNotePart";
                        }

                        for (int j = 0; j < transform.GetChild(i).transform.childCount; j++)
                        {
                            // Times are restaggered every frame; part directions are left as they
                            // are.
                            transform.GetChild(i).transform.GetChild(j).GetComponent<LongNotePart>().GetComponent<Note>().CreateTime = GetComponent<Note>().CreateTime - I * interval;
                            dir = transform.GetChild(i).transform.GetChild(j).GetComponent<LongNotePart>().GetComponent<Note>().Direction;
                            I++;
                        }
                    }
                }
            }
        }
        else
        {
            // Before its time, the note waits at the origin.
            transform.position = Vector2.zero;
        }
	}
}
