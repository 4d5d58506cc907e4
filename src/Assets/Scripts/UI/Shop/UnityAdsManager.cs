using UnityEngine;

public class UnityAdsManager : Singleton<UnityAdsManager>
{
    public bool IsAdvertisementReady(AdType adType, bool isRewarded)
    {
        return false;
    }
}
