/// <summary>
/// Rules of the castle shop.
/// </summary>
public static class CastlePartService
{
    /// <summary>
    /// Whether the coins the player has cover the price of the style.
    /// </summary>
    public static bool IsEnoughCoins(DataOfStyleOfPart style)
    {
        return RewardsService.isCurrentCoinsAmountEnough(style.Price);
    }
}
