/// <summary>
/// None is 0 and the default; the rest count up from 1.
/// </summary>
public enum SatpamState
{
    None = 0,
    Idle,
    Unpaid,
    RunToBomber,
    HitBomber,
    WalkBack
}
