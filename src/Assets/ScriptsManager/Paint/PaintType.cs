public enum PaintType
{
    Color, Texture
}
