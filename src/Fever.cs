/*
 * Plays its sound and starts fever mode only when the gauge is exactly full.
 */
using UnityEngine;

public class Fever : MonoBehaviour {
    public AudioSource FeverAS;

    public void Fever_Click()
    {
        if (GageManager.Fever == 1f)
        {
            FeverAS.Play();
            GageManager.FeverMode = true;
        }
    }
}
