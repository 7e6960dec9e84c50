using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows Unity ads. unityAdStatus is set when an ad ends: 1 when it was watched to the end, -1 when
/// it was skipped, -2 when it failed. The callers reset it to 0 and wait for 1 or more, so only a
/// finished ad grants the reward.
/// </summary>
public class UnityAds : MonoBehaviour
{
    public static UnityAds control;

    public int unityAdStatus;

    public string placementVideo = "video";
    public string placementRewardedVideo = "rewardedVideo";

    /// <summary>
    /// Sits on the persistent GameControl object, so the first instance serves every scene.
    /// </summary>
    void Awake()
    {
        if (control == null)
        {
            control = this;
        }
    }

    public void ShowAd()
    {
        showPlacement(placementVideo);
    }

    public void ShowRewardedVideo()
    {
        showPlacement(placementRewardedVideo);
    }

    void showPlacement(string placement)
    {
        Debug.Log("UnityAds: showing " + placement);
        ShowOptions options = new ShowOptions();
        options.resultCallback = handleShowResult;
        Advertisement.Show(placement, options);
    }

    void handleShowResult(ShowResult result)
    {
        Debug.Log("UnityAds: " + result);
        switch (result)
        {
            case ShowResult.Finished:
                unityAdStatus = 1;
                break;
            case ShowResult.Skipped:
                unityAdStatus = -1;
                break;
            default:
                unityAdStatus = -2;
                break;
        }
    }
}
