/*
 * Rotates the hit line when a finger drags around the world origin, and drains the fever gauge
 * while fever mode is on. Both happen only while DataManager.Popup is null. A touch start records
 * the line's angle and the finger's polar angle. Each move then sets the line to that angle plus
 * how far the finger has swept. TouchReset takes both angles again, so a drag resumed after a
 * pause starts from the line's current rotation.
 */
using UnityEngine;

public class PlayManager : MonoBehaviour {
    public GameObject HitLine;

    void Update()
    {
        if (DataManager.Popup == null)
        {
            if (GageManager.FeverMode)
            {
                // The gauge loses 1/13 per second, so a full gauge of 1 empties in about 13
                // seconds. The final step clamps it to 0 and leaves fever mode.
                if (GageManager.Fever - Time.deltaTime / 13 > 0)
                    GageManager.Fever -= Time.deltaTime / 13;
                else
                {
                    GageManager.Fever = 0;
                    GageManager.FeverMode = false;
                }
            }

            if (Input.touchCount > 0)
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    Vector3 InputPos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                    FirstAngle = HitLine.transform.rotation.eulerAngles.z;
                    // Atan2 returns -180 to 180 degrees. Adding 360 to negative values maps it to
                    // 0 to 360, the same range eulerAngles.z uses.
                    BeginAngle = Mathf.Atan2(InputPos.y, InputPos.x) * Mathf.Rad2Deg;
                    if (BeginAngle < 0)
                        BeginAngle += 360;
                }

                if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    // If the first finger lifts while a second is still down, the drag is rebased
                    // on the second finger so the line does not jump.
                    if (Input.touchCount > 1)
                    {
                        FirstAngle = HitLine.transform.rotation.eulerAngles.z;
                        Vector3 InputPos = Camera.main.ScreenToWorldPoint(Input.touches[1].position);
                        BeginAngle = Mathf.Atan2(InputPos.y, InputPos.x) * Mathf.Rad2Deg;
                        if (BeginAngle < 0)
                            BeginAngle += 360;
                    }
                }

                if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    Vector3 InputPos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                    float Angle = Mathf.Atan2(InputPos.y, InputPos.x) * Mathf.Rad2Deg;
                    if (Angle < 0)
                        Angle += 360;

                    // Example: the line was at 90, the touch began at 30 and the finger is now at
                    // 50, so the line goes to 110. Crossing the 0/360 seam makes the difference
                    // jump by 360, which gives the same rotation.
                    HitLine.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, (FirstAngle + (Angle - BeginAngle))));
                }
            }
        }
    }

    public void TouchReset()
    {
        if (Input.touchCount > 0)
        {
            Vector3 InputPos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
            FirstAngle = HitLine.transform.rotation.eulerAngles.z;
            BeginAngle = Mathf.Atan2(InputPos.y, InputPos.x) * Mathf.Rad2Deg;
            if (BeginAngle < 0)
                BeginAngle += 360;
        }
    }

    public static float FirstAngle;
    public static float BeginAngle;
    string TouchBeginName;
}
