/// <summary>
/// Lists animation kinds; NONE is value 0, so it is the default.
/// </summary>
public enum AnimationType
{
    NONE, Alpha, LocalMovement, LocalRotate, Scale
}
