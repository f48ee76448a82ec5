/*
 * Removes its own game object on its first frame.
 */
using UnityEngine;

public class Destroy : MonoBehaviour {
	void Start () {
        Destroy(gameObject);
	}
}
