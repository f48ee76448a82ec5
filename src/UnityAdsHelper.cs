/*
 * Checks every frame from Start until an ad is ready, then shows one ad.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class UnityAdsHelper : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(AdsReady());
    }

    IEnumerator AdsReady()
    {
        while (!Advertisement.IsReady()) yield return null;
        Advertisement.Show();
    }
}
