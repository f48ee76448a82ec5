/*
 * Sends a directly opened scene through the first scene, then widens the orthographic camera on
 * screens narrower than 16:9.
 */
using UnityEngine;

public class CameraResolution : MonoBehaviour {
    private float DefaultSize = 3.6f;
    private float DefaultRatio = (16f / 9f);
    
	void Awake () {
        if (DataManager.NextScene == null)
        {
            DataManager.NextScene = Application.loadedLevelName;
            Application.LoadLevel(0);
        }

        if ((float)Screen.width / Screen.height <= DefaultRatio)
        {
            // At 1024x768 this gives 16/9 × 0.75 × 3.6 = 4.8.
            gameObject.GetComponent<Camera>().orthographicSize = (DefaultRatio / (float)Screen.width * Screen.height) * DefaultSize;
        }
        else
        {
            gameObject.GetComponent<Camera>().orthographicSize = DefaultSize;
        }
	}
}
