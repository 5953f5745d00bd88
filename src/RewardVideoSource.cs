/// <summary>
/// Rewarded-video source tags, numbered implicitly from None at 0 to MainInterstitial at 14, so
/// only appending keeps stored values.
/// </summary>
public enum RewardVideoSource
{
        None
       ,Victory
       ,LuckyGuy
       ,Task
       ,Shop
       ,GiftBox
       ,BuyStep
       ,MainGame
       ,Retry
       ,Hammer
       ,RandomReward
       ,AddSteps
       ,StartProp
       ,FreeEnergy
       ,MainInterstitial
}
