namespace SolneDex.Bubble
{
    /// <summary>Holds the kinds of things the player owns: coins, pre-game boosters and in-game items.</summary>
    public class GameItem
    {
        public enum Type
        {
            None,
            Coin,
            Award8,
            Award10,
            BombBubble,
            FireBubble,
            Shield,
            RainbowBuble,
            DoubleCoins,
            AimingLine,
            MagicBottle,
        }
    }
}
