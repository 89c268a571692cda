using System.Linq;

/// <summary>
/// string 的扩展：把字符串重复若干次（如加载提示的省略号）。
/// </summary>
public static class StringExtension
{
    /// <summary>"." repeated 3 times gives "..."; 0 or less gives "".</summary>
    public static string RepeatLinq(this string text, long count)
    {
        if (count <= 0 || string.IsNullOrEmpty(text))
            return string.Empty;
        return string.Concat(Enumerable.Repeat(text, (int)count));
    }
}
