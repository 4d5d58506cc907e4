public enum CategoryShop
{
}
