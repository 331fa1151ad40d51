// Stand-in for the ad service, which is not rebuilt here: no ad is fetched; showing the full-screen ad
// only logs that it is shown.
using UnityEngine;

public class ADSManager : MonoBehaviour
{
    public void ShowFullAd()
    {
        Debug.Log("ADSManager: full-screen ad shown");
    }
}
