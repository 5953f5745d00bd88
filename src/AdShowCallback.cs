/*
 * Holder for optional callbacks an ad backend calls during one show, each given an integer ad id.
 */
using System;

public class AdShowCallback
{
    public Action<int> onShowSuccess;
    public Action<int> onShowFailed;
    public Action<int> onPlayCompleted;
    public Action<int> onClosed;
    public Action<int> onClicked;
    public Action<int> onRewardSuccess;
    public Action<int> onRewardFailed;
}
