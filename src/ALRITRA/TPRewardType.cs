namespace ALRITRA
{
    /// <summary>
    /// Award type codes (GameAward.awardType): 0 is coins, 8 is money in yuan, as TPRedSettleView
    /// and the balance asset types read them.
    /// </summary>
    public enum TPRewardType
    {
        Coin = 0,
        CoinText = 8,
    }
}
