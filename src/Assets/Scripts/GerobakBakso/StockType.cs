/// <summary>
/// Six stock kinds numbered 0 to 5 in order, Bakso first.
/// </summary>
public enum StockType
{
    Bakso, Bumbu, MieBihun, Cabai, Sayur, Gas
}
