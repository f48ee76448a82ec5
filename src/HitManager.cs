/*
 * Publishes this object's position each frame for notes to judge against.
 */
using UnityEngine;

public class HitManager : MonoBehaviour {
    public static Vector2 Hitpos = new Vector2();
    
    void Update () {
        Hitpos = transform.position;
	}
}
