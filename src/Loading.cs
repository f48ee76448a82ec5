/*
 * Stops the music, loads the chosen song's background, resets gauges, timer, speed and score, then
 * loads GamePlay asynchronously while filling a progress bar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Loading : MonoBehaviour {
    public GameObject BackGround,LoadingGage;

	void Start () {
        DataManager.BGM.Stop();

        DataManager.BackGroundSprite = Resources.Load<Sprite>("BackGrounds/" + DataManager.MusicName);
        BackGround.GetComponent<SpriteRenderer>().sprite = DataManager.BackGroundSprite;

        GageManager.FeverMode = false;
        GageManager.HP = 1f;
        GageManager.Fever = 0f;
        MusicManager.MusicTimer = -3f;
        MusicManager.PlayingSpeed = 1f;
        TotalManager.LongCombo = 0;
        TotalManager.Combo = 0;
        TotalManager.Score = 0;

        // Starting by name passes the scene name to the coroutine as its one argument.
        StartCoroutine("GetLoadingProgress", "GamePlay");
    }

    private AsyncOperation async;

    IEnumerator GetLoadingProgress(string LoadingSceneName)
    {
        async = Application.LoadLevelAsync(LoadingSceneName);

        while (!async.isDone)
        {
            // Updated once per frame until the load finishes.
            LoadingGage.GetComponent<Image>().fillAmount = async.progress;
            yield return null;
        }
    }
}
