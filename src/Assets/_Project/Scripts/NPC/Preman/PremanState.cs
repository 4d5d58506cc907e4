public enum PremanState
{
    Idle, WalkToIdle, WalkOut
}
