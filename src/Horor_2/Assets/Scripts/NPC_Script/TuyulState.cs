public enum TuyulState
{
    Inactive, WalkToTarget, Fixing, Exit
}
