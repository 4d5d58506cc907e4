public enum ThiefState
{
    WalkToTarget, WalkToItem, Exit
}
