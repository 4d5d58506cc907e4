public enum ShootingTargetEnum
{
    Fly, Bomb
}
