public interface ICustomEditor
{
}
