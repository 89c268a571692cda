// The player's screen and input in text (nothing is drawn here): typed lines act on the UI as a person's clicks and keys
// would. `show` prints the open panels with their shown texts, input fields, buttons, toggles and lists, each by its path
// (panel/child/...); a PATH is such a path, or a scene object's path (GameObject.Find). A command is a static method of
// this class marked [Command("name", "arguments")]; more commands go in more files of this partial class.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MS;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
        public readonly string Name, Arguments;
        public CommandAttribute(string name, string arguments = "") { Name = name; Arguments = arguments; }
    }

    public static partial class TextScreen
    {
        static readonly MethodInfo[] commands = typeof(TextScreen).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .Where(m => m.IsDefined(typeof(CommandAttribute))).ToArray();

        // Runs one command line; returns the seconds the player should run before the next one.
        public static double Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return 0;
            Console.WriteLine("> " + line);
            int space = line.IndexOf(' ');
            string name = space < 0 ? line : line.Substring(0, space), args = space < 0 ? "" : line.Substring(space + 1).Trim();
            var command = commands.FirstOrDefault(m => m.GetCustomAttribute<CommandAttribute>().Name == name);
            if (command == null)
            {
                Console.WriteLine("commands: " + string.Join(", ", commands.Select(m => m.GetCustomAttribute<CommandAttribute>()).Select(c => (c.Name + " " + c.Arguments).Trim())));
                return 0;
            }
            try { return command.Invoke(null, new object[] { args }) is double wait ? wait : 0; }
            catch (TargetInvocationException e) { Console.WriteLine(name + ": " + e.InnerException.Message); return 0; }
        }

        [Command("show")]
        static void Show(string args)
        {
            var panels = UnityEngine.Object.FindObjectsOfType<UIBase>().Where(p => p.IsOpen)
                .OrderBy(p => p.Layer).ThenBy(p => p.transform.GetSiblingIndex());
            foreach (var panel in panels)
            {
                Console.WriteLine(panel.name + " (" + panel.Layer + ")");
                Widgets(panel.transform, panel.name);
            }
            // A scene's own canvas (not the UI manager's, e.g. the poker table's): its widgets by their scene paths.
            foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
            {
                var t = canvas.transform;
                if (canvas.GetComponentInParent<UIMgr>() != null || t.parent != null && t.parent.GetComponentInParent<Canvas>() != null) continue;
                string path = t.name;
                for (var p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
                Console.WriteLine(path + " (canvas)");
                Widgets(t, path);
            }
        }

        static void Widgets(Transform t, string path)
        {
            var go = t.gameObject;
            if (go.GetComponent<InputField>() is InputField input) Line("input", path, Quote(input.text), input.interactable);
            else if (go.GetComponent<TMP_InputField>() is TMP_InputField tmpInput) Line("input", path, Quote(tmpInput.text), tmpInput.interactable);
            else if (go.GetComponent<Toggle>() is Toggle toggle) Line("toggle", path, toggle.isOn ? " = on" : " = off", toggle.interactable);
            else if (go.GetComponent<Dropdown>() is Dropdown list) Line("list", path, Quote(list.options.Count > 0 ? list.options[list.value].text : ""), list.interactable);
            else if (go.GetComponent<Button>() is Button button) Line("button", path, "", button.interactable);
            else if (go.GetComponent<Text>() is Text text) Line("text", path, Quote(text.text), true);
            else if (go.GetComponent<TMP_Text>() is TMP_Text tmpText) Line("text", path, Quote(tmpText.text), true);
            else if (go.GetComponent<Image>() is Image image && image.sprite != null) Line("image", path, " = " + image.sprite.name, true);
            foreach (Transform child in t)
                if (child.gameObject.activeSelf) Widgets(child, path + "/" + child.name);
        }

        static string Quote(string text) => " = \"" + text + "\"";

        static void Line(string kind, string path, string value, bool interactable)
            => Console.WriteLine("  " + kind.PadRight(7) + path + value + (interactable ? "" : " (not interactable)"));

        // The object at PATH that is shown: under an open panel (panel/child/...), else in the scene.
        public static GameObject Find(string path)
        {
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            var panel = UnityEngine.Object.FindObjectsOfType<UIBase>().FirstOrDefault(p => p.IsOpen && p.name == first);
            var t = panel == null ? null : slash < 0 ? panel.transform
                : Shown(panel.transform, path.Substring(slash + 1).Split('/'), 0) ?? panel.transform.Find(path.Substring(slash + 1));
            var go = t != null ? t.gameObject : GameObject.Find(path);
            if (go == null || !go.activeInHierarchy) throw new ArgumentException("nothing shown at " + path);
            return go;
        }

        // Of several children of one name, the one shown: active and not scaled to nothing (a hidden space's panel).
        static Transform Shown(Transform t, string[] names, int i)
        {
            if (i == names.Length) return t;
            foreach (Transform child in t)
                if (child.name == names[i] && child.gameObject.activeSelf && child.localScale != Vector3.zero && Shown(child, names, i + 1) is Transform found)
                    return found;
            return null;
        }

        // A left click: pointer down, up, click on the object, as the EventSystem sends them.
        [Command("click", "PATH")]
        static void Click(string path)
        {
            var go = Find(path);
            var e = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickCount = 1 };
            ExecuteEvents.Execute<IPointerDownHandler>(go, e, (h, d) => h.OnPointerDown((PointerEventData)d));
            ExecuteEvents.Execute<IPointerUpHandler>(go, e, (h, d) => h.OnPointerUp((PointerEventData)d));
            ExecuteEvents.Execute<IPointerClickHandler>(go, e, (h, d) => h.OnPointerClick((PointerEventData)d));
        }

        [Command("toggle", "PATH")]
        static void Toggle(string path)
        {
            if (Find(path).GetComponent<Toggle>() == null) throw new ArgumentException("no toggle at " + path);
            Click(path);
        }

        // Selects the field, types the text, leaves the field (its end of edit).
        [Command("type", "PATH TEXT")]
        static void Type(string args)
        {
            int space = args.IndexOf(' ');
            string path = space < 0 ? args : args.Substring(0, space), text = space < 0 ? "" : args.Substring(space + 1);
            var go = Find(path);
            var input = (Selectable)go.GetComponent<InputField>() ?? go.GetComponent<TMP_InputField>();
            if (input == null) throw new ArgumentException("no input field at " + path);
            if (!input.IsInteractable()) throw new ArgumentException(path + " is not interactable");
            EventSystem.current.SetSelectedGameObject(go);
            if (input is InputField field) field.text = text; else ((TMP_InputField)input).text = text;
            EventSystem.current.SetSelectedGameObject(null);
        }

        // Down in the next frame (Input.GetKeyDown), released after it.
        [Command("key", "KEYCODE")]
        static void Key(string name)
        {
            var key = Enum.Parse<KeyCode>(name, true);
            Input.Press(key);
            Player.AfterNextFrame(() => Input.Release(key));
        }

        [Command("wait", "SECONDS")]
        static double Wait(string seconds) => double.Parse(seconds, CultureInfo.InvariantCulture);

        [Command("quit")]
        static void Quit(string args) => Application.Quit();
    }
}
