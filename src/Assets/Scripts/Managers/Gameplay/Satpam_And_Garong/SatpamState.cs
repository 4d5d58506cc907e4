public enum SatpamState
{
    None = 0,
    NONE = None,
    Idle,
    Hired,
    Unpaid,
    RunToBomber,
    HitBomber,
    WalkBack
}
