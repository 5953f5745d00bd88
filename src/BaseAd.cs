/*
 * Default ad provider whose methods do nothing and are overridden by concrete providers. Its
 * availability checks return false, so callers holding only the base class never see an
 * interstitial or video as ready.
 */
using UnityEngine;

public class BaseAd
{
    public BaseAd()
    {
    }

    public virtual void Init(string appId)
    {
    }

    public virtual void LoadAd(int adId, AdPreloadCallback preloadCallback)
    {
    }

    public virtual void LoadInterstitial(int adId, AdPreloadCallback preloadCallback)
    {
    }

    public virtual bool HasInterstitial(int adId)
    {
        return false;
    }

    public virtual void ShowAd(int adId, AdShowCallback showCallback)
    {
    }

    public virtual void ShowInterstitial(int adId, AdShowCallback showCallback)
    {

    }

    public virtual void SetDebugModel(bool isDebug)
    {
    }

    public virtual bool HasVideo(string id)
    {
        return false;
    }
}
