// Saved as Land.currentState: 0 is an empty plot, 1..5 the growth steps (SeedItemData.maxStep = 5), one model each.
public enum PlantState
{
    Empty = 0,
    Plant20 = 1,
    Plant40 = 2,
    Plant60 = 3,
    Plant80 = 4,
    Plant100 = 5
}
