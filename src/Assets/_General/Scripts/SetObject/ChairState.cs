public enum ChairState
{
    Inactive, Standby, Reserved, InUse
}
