/*
 * Awake raises the static Editmode flag, which MusicManager and notes check.
 */
using UnityEngine;

public class NoteEditer : MonoBehaviour {
    public static bool Editmode = false;
    public string MusicNameSetting = "Empty";
    public GameObject SaveNote;

    void Awake()
    {
        Editmode = true;
    }
}
