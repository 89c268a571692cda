// Stand-in for the INI Parser asset (INIParser, not available here): reads [section] key=value files,
// keeps written values and saves them back to the opened file on Close.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class INIParser
{
    readonly Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
    string path;
    bool modified;

    // A missing file opens as an empty one.
    public void Open(string path)
    {
        this.path = path;
        Parse(File.Exists(path) ? File.ReadAllText(path) : "");
    }

    public void OpenFromString(string str)
    {
        path = null;
        Parse(str ?? "");
    }

    void Parse(string text)
    {
        sections.Clear();
        modified = false;
        Dictionary<string, string> current = null;
        foreach (var raw in text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;
            if (line[0] == '[' && line.EndsWith("]"))
            {
                current = Section(line.Substring(1, line.Length - 2).Trim());
                continue;
            }
            int eq = line.IndexOf('=');
            if (eq <= 0 || current == null) continue;
            current[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
        }
    }

    Dictionary<string, string> Section(string name)
    {
        if (!sections.TryGetValue(name, out var s)) sections[name] = s = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        return s;
    }

    public string ReadValue(string sectionName, string key, string defaultValue)
        => sections.TryGetValue(sectionName, out var s) && s.TryGetValue(key, out var v) ? v : defaultValue;

    public void Close()
    {
        if (modified && path != null) File.WriteAllText(path, ToString());
        modified = false;
        path = null;
        sections.Clear();
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        foreach (var s in sections)
        {
            sb.Append('[').Append(s.Key).Append("]\n");
            foreach (var kv in s.Value) sb.Append(kv.Key).Append('=').Append(kv.Value).Append('\n');
            sb.Append('\n');
        }
        return sb.ToString();
    }
}
