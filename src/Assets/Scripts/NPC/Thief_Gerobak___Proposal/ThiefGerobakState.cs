public enum ThiefGerobakState
{
    WalkToTarget, WalkMuterMuter, Exit
}
