public enum AdType
{
    RestockOnline
}
