public enum EffectType
{
    WaitingTime, EatingTime, Rating
}
