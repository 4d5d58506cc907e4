public enum SatpamState
{
    None = 0,
    NONE = None,
    Hired = None,
    Idle,
    Unpaid,
    RunToBomber,
    HitBomber,
    WalkBack
}
