public enum CasinoType
{
    Money, Object
}
