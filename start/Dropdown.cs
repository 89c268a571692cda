// The drop-down lists of the text screen: `choose PATH OPTION` opens the list at PATH and picks the option shown as
// OPTION (its text), as a click on that item does (a new choice raises the list's value change).
using System;
using System.Linq;
using UnityEngine.UI;

namespace Start
{
    public static partial class TextScreen
    {
        [Command("choose", "PATH OPTION")]
        static void Choose(string args)
        {
            int space = args.IndexOf(' ');
            string path = space < 0 ? args : args.Substring(0, space), option = space < 0 ? "" : args.Substring(space + 1);
            var dropdown = Find(path).GetComponent<Dropdown>() ?? throw new ArgumentException("no drop-down list at " + path);
            int index = dropdown.options.FindIndex(o => o.text == option);
            if (index < 0) throw new ArgumentException("options: " + string.Join(", ", dropdown.options.Select(o => o.text)));
            dropdown.value = index;
        }
    }
}
