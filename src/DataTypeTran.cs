/*
 * Parses saved vector strings back into Vector3. It accepts both "x,y,z" and the "(x, y, z)" form,
 * always parsing the numbers with invariant culture.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// 数据类型转换：保存的空间数据把向量存成字符串（"x,y,z" 或 Vector3.ToString() 的 "(x, y, z)"）。
/// </summary>
public static class DataTypeTran
{
    /// <summary>
    /// 字符串转 Vector3。解析失败时 v3 为 Vector3.zero，返回 false。
    /// </summary>
    public static bool StringToV3(string str, out Vector3 v3)
    {
        v3 = Vector3.zero;
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }
        // For example, "(1.5, 2, -3)" loses its outer parentheses and splits into "1.5", " 2" and
        // " -3". Each part is trimmed before parsing.
        string[] parts = str.Trim().TrimStart('(').TrimEnd(')').Split(',');
        if (parts.Length != 3)
        {
            return false;
        }
        float x, y, z;
        // Invariant culture makes "1.5" parse the same way on machines whose locale uses a comma
        // as the decimal mark.
        if (!float.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out x) ||
            !float.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out y) ||
            !float.TryParse(parts[2].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out z))
        {
            // On a bad number v3 stays Vector3.zero, as set at the top.
            return false;
        }
        v3 = new Vector3(x, y, z);
        return true;
    }
}
