/// <summary>
/// Lp, Money and Coin are aliases of Normal (all 0); SpecialToken is 1, Gold 2 and Gem 3.
/// </summary>
public enum MoneyType
{
    Normal = 0,
    Lp = Normal,
    Money = Normal,
    Coin = Normal,
    SpecialToken,
    Gold,
    Gem
}
