public enum AnimateTarget
{
}
