public enum ColorType
{
    Skin, Hair, Custom
}
