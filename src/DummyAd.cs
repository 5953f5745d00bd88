using UnityEngine;
using ClientCore;

public class DummyAd : BaseAd {

  public DummyAd()
  {
  }
  
  public override void ShowAd(int adId, AdShowCallback showCallback)
  {
    base.ShowAd(adId, showCallback);
    if (showCallback != null)
    {
      showCallback.onRewardSuccess.Invoke(adId);
    }
  }

  public override bool HasVideo(string id)
  {
    return true;
  }

  /// <summary>
  /// Shows the interstitial.
  /// </summary>
  /// <param name="showCallback">Show callback.</param>
  public override void ShowInterstitial (int adId, AdShowCallback showCallback) {
    base.ShowInterstitial(adId, showCallback);
    var wnd = UIManager.instance.ShowCommonWindow("UIInterstitial", UILayer.AdTest) as UIInterstitial;
    wnd.Show(() => {
      if (showCallback != null && showCallback.onClosed != null) {
        showCallback.onClosed(adId);
      }
    });
    if (showCallback != null) {
      if (showCallback.onShowSuccess != null) {
        showCallback.onShowSuccess(adId);
      }
    }
  }

  /// <summary>
  /// Loads the interstitial.
  /// </summary>
  /// <param name="preloadCallback">Preload callback.</param>
  public override void LoadInterstitial (int adId, AdPreloadCallback preloadCallback) {
    base.LoadInterstitial(adId, preloadCallback);
    if(preloadCallback != null && preloadCallback.onCPAdLoaded != null){
      preloadCallback.onCPAdLoaded(adId);
    }
  }

  /// <summary>
  /// Determines whether this instance has interstitial.
  /// </summary>
  /// <returns><c>true</c> if this instance has interstitial; otherwise, <c>false</c>.</returns>
  public override bool HasInterstitial (int adId) {
    return true;
  }
}
