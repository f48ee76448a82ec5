/*
 * Button handlers for the pause and exit popups. Most play a click sound and destroy the popup.
 * Resume hides the popup and runs a three-second countdown. It then rebases the drag angles in
 * PlayManager, enables the Pause button again and restarts the music before destroying the popup.
 */
using UnityEngine;
using System.Collections;

public class PopupManager : MonoBehaviour {
    public GameObject Black;

	void Start () {
        // Scales the dimming backdrop to the screen size in pixels so it covers the whole view.
        Black.GetComponent<RectTransform>().localScale = new Vector2(Screen.width, Screen.height);
    }

    public void Exit_OK_Click()
    {
        DataManager.Sound.clip = DataManager.Button_3;
        DataManager.Sound.Play();
        Application.Quit();
        Destroy(gameObject);
    }

    public void Exit_Cancle_Click()
    {
        DataManager.Sound.clip = DataManager.Button_3;
        DataManager.Sound.Play();
        Destroy(gameObject);
    }

    public void Credit_Click()
    {
        DataManager.Sound.clip = DataManager.Button_3;
        DataManager.Sound.Play();
        Destroy(gameObject);
    }

    public void Resume_Click()
    {
        StartCoroutine(ResumeCo());
    }

    public void ReStart_Click()
    {
        Application.LoadLevel("Loading");
        Destroy(gameObject);
    }

    public void MusicSelect_Click()
    {
        Application.LoadLevel("MusicSelect");
        Destroy(gameObject);
    }

    IEnumerator ResumeCo()
    {
        // Turning off the canvas and its raycaster makes the popup invisible and unclickable
        // during the countdown. The object, and this coroutine with it, stay alive.
        transform.GetChild(0).GetComponent<Canvas>().enabled = false;
        transform.GetChild(0).GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;

        Instantiate(DataManager.CountPab, Vector2.zero, Quaternion.identity);

        DataManager.Sound.clip = DataManager.Count;
        DataManager.Sound.Play();
        yield return new WaitForSeconds(1f);

        DataManager.Sound.clip = DataManager.Count;
        DataManager.Sound.Play();
        yield return new WaitForSeconds(1f);

        DataManager.Sound.clip = DataManager.Count;
        DataManager.Sound.Play();
        yield return new WaitForSeconds(1f);

        // Rebasing the touch angles here stops a finger held through the countdown from snapping
        // the hit line to a new angle.
        GameObject.Find("MusicManager").GetComponent<PlayManager>().TouchReset();
        GameObject.Find("Pause").GetComponent<UnityEngine.UI.Button>().interactable = true;
        DataManager.BGM.Play();
        Destroy(gameObject);
    }

}
