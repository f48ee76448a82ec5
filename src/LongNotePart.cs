/*
 * One trail piece of a long note, moving out from the origin by the same timer formula as its
 * head. On the first frame past distance 1 with its sprite hidden, it takes its direction from
 * MusicManager.RandomDis and shows itself; if flagged, it also calls RandomUDRefresh or clears
 * RandomDisFix. At distance 3.5 outside edit mode, it destroys itself. While a combo is running,
 * it then either breaks the combo or extends it and drags the combo effect along.
 */
using UnityEngine;

public class LongNotePart : MonoBehaviour {
    [HideInInspector]
    public float tempX, tempY;
    private float Distance;
    
    public bool UnFix;
    public bool LastUnFix;

    void Update()
    {
        float calculatedTime = MusicManager.MusicTimer * MusicManager.NoteSpeed + GetComponent<Note>().CreateTime * MusicManager.NoteSpeed;
        
        if (calculatedTime >= -3.5f)
        {
            Distance = calculatedTime + 3.5f;
            // Unlike the head, it moves from distance 0, along whatever direction it last had.
            transform.position = new Vector2(tempX * Distance, tempY * Distance);

            if (Distance >= 1f)
            {
                // A hidden sprite marks that the one-time setup has not run yet, since the setup
                // enables the sprite at its end.
                if (!GetComponent<SpriteRenderer>().enabled)
                {
                    if (UnFix)
                    {
                        MusicManager.RandomUDRefresh();
                    }

                    if (LastUnFix)
                    {
                        MusicManager.RandomDisFix = false;
                    }

                    // This overrides the chained direction that LongNote assigned.
                    GetComponent<Note>().Direction = MusicManager.RandomDis;

                    tempX = Mathf.Cos(GetComponent<Note>().Direction * Mathf.Deg2Rad);
                    tempY = Mathf.Sin(GetComponent<Note>().Direction * Mathf.Deg2Rad);

                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, GetComponent<Note>().Direction - 90));
                    transform.position = new Vector2(tempX * Distance, tempY * Distance);

                    GetComponent<SpriteRenderer>().enabled = true;
                }

                if (!NoteEditer.Editmode)
                {
                    // 터치 사라질 때(Distance >= 3.5f)
                    if (Distance >= 3.5f)
                    {
                        // Destroy waits until frame end, so the code below still sees this part's
                        // position.
                        Destroy(gameObject);

                        // 관계없는 손가락으로 Miss 출력 방지
                        if (TotalManager.ComboJudgment != Grade.Miss && TotalManager.ComboJudgment != Grade.NULL)
                        {
                            // Uses the same 0.75 radius as the head; a break sets Miss, so later
                            // parts skip this check.
                            if (Vector2.Distance(HitManager.Hitpos, transform.position) > 0.75f)
                            {
                                Destroy(TotalManager.ComboSprite);

                                TotalManager.ComboJudgment = Grade.Miss;
                                TotalManager.judgment = Grade.Miss;
                                TotalManager.LongCombo = 0;
                            }
                            else
                            {
                                // Stored each time, so LongNote places its clear effect where the
                                // last held part ended.
                                TotalManager.ComboClearPos = transform.position;
                                TotalManager.ComboClearDirection = transform.rotation.eulerAngles.z;

                                // 이펙트 계속해서 따라가게 하기
                                TotalManager.ComboSprite.transform.position = transform.position;

                                TotalManager.LongCombo++;
                            }
                        }
                    }
                }
                else
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, GetComponent<Note>().Direction - 90));
                    tempX = Mathf.Cos(GetComponent<Note>().Direction * Mathf.Deg2Rad);
                    tempY = Mathf.Sin(GetComponent<Note>().Direction * Mathf.Deg2Rad);
                }
            }
        }
        else
        {
            transform.position = Vector2.zero;
        }
    }
}
