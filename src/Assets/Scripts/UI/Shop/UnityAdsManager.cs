// The face of the ad service, a plain stand-in (no ad SDK here): no ad is ever ready, so no ad reward is ever given.
using UnityEngine;

public class UnityAdsManager : Singleton<UnityAdsManager>
{
    public bool IsAdvertisementReady(AdType adType, bool isRewarded)
    {
        return false;
    }
}
