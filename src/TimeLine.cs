/*
 * Holds only a public array of float values named Timing.
 */
using UnityEngine;

public class TimeLine : MonoBehaviour {
    public float[] Timing;
}
