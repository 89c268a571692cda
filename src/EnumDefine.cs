/// <summary>
/// Static holder for the nested EventKey enum; its sole member is zero.
/// </summary>
public static class EnumDefine
{
    public enum EventKey
    {
        UpdateSpaceMapPos,
    }
}
