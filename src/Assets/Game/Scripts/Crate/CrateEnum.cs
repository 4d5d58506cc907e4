public enum CrateEnum
{
}
