/*
 * Formats numbers with dot thousands grouping and no decimals: 1234.6 gives "1.235".
 */
using System.Globalization;

public static class TextFormat
{
    static readonly NumberFormatInfo _format = new NumberFormatInfo
    {
        NumberGroupSeparator = ".",
        NumberDecimalSeparator = ",",
    };

    public static string CurrencyDigit(float value)
    {
        return value.ToString("#,0", _format);
    }
}
