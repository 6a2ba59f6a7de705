namespace SolneDex.UI
{
    /// <summary>The popups UIManager shows, each registered once as a prefab.</summary>
    public enum UIPopupNameType
    {
        Paused,
        StartGame,
        HintAwardCoin,
        FreeVideoSupplement,
        FacebookLogin,
        UnlockItem,
        GiftboxProp,
        PreWin,
        Win,
        Lose,
        HaveFun,
        RateSupplement,
        TaskHint,
        BuyBooster,
    }
}
