/// <summary>
/// Flags with one bit each (1 to 512) that can be combined; no named zero value.
/// </summary>
[System.Flags]
public enum EntityEnum
{
    NoSave = 1 << 0,
    Batere = 1 << 1,
    Beverage = 1 << 2,
    RecycleArea = 1 << 3,
    TrashArea = 1 << 4,
    InstantDestroyArea = 1 << 5,
    Seed = 1 << 6,
    Pentungan = 1 << 7,
    NotStealable = 1 << 8,
    GiveableItem = 1 << 9
}
