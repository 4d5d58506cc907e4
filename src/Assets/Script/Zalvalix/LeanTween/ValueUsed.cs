/// <summary>
/// Two choices; CurrentObjValue is 0 and so the default value.
/// </summary>
public enum ValueUsed
{
    CurrentObjValue, Custom
}
