/*
 * Holds a note's spawn time and angle; Awake hides the note and points its up axis along
 * Direction.
 */
using UnityEngine;

public class Note : MonoBehaviour {
    public float CreateTime;
    public float Direction;

    private void Awake()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, this.Direction-90));
    }
}
