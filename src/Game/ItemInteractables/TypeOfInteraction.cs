public enum TypeOfInteraction
{
    Purchase, Pickable, InteractItem
}
