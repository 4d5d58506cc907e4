public enum HantuState
{
    MoveToTargetNPC, WalkToTarget, OnTarget
}
