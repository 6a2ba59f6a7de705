namespace SolneDex.Advertisement
{
    /// <summary>
    /// Ad kinds; each member's int value follows this order.
    /// </summary>
    public enum AdsType
    {
        Banner,
        Interstitial,
        CustomBanner,
    }
}
