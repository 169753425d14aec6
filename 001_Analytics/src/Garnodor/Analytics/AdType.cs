namespace Garnodor.Analytics
{
    /// <summary>
    /// The ad formats the game shows; LogAdDisplayed writes the name as "ad_type".
    /// </summary>
    public enum AdType
    {
        Banner,
        Interstitial,
        RewardedVideo
    }
}
