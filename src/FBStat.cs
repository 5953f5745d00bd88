/*
 * Shares a link on Facebook and reports the outcome: onSucceed(postId), or onFail(true, "") when
 * the player cancelled and onFail(false, error) on an error. Either callback may be null.
 */
using System;
using Facebook.Unity;

public static class FBStat
{
    public static void FBShareLink(string uri, string title, string desc, string picUri, Action<string> onSucceed, Action<bool, string> onFail)
    {
        FB.ShareLink(new Uri(uri), title, desc, new Uri(picUri), result =>
        {
            if (result.Cancelled)
            {
                if (onFail != null)
                {
                    onFail(true, string.Empty);
                }
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                if (onFail != null)
                {
                    onFail(false, result.Error);
                }
            }
            else if (onSucceed != null)
            {
                onSucceed(result.PostId);
            }
        });
    }
}
