public enum CustomerState
{
    WalkToChair, WalkGetBakso, Waiting, WalkBack, Eat, Exit
}
