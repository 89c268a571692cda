// The player's screen and input in text (nothing is drawn here): typed lines act on the UI as a person's clicks and keys
// would. `show` prints the open panels with their shown texts, input fields, buttons, toggles and lists (not under an
// object scaled to nothing or a CanvasGroup faded out), each by its path (panel/child/...; NAME[N] the Nth of the active
// objects that share a name under one parent); a PATH is such a path, or a scene object's path. A command is a static
// method of this class marked [Command("name", "arguments")], run on the player loop's synchronization context; more
// commands go in more files of this partial class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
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
            // As Unity runs input events: on the player loop's synchronization context, so that awaits in a click handler
            // come back on the loop, and what an async void handler throws is logged there while the game plays on.
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(EngineLoop.Context);
            try { return command.Invoke(null, new object[] { args }) is double wait ? wait : 0; }
            catch (TargetInvocationException e) { Console.WriteLine(name + ": " + e.InnerException.Message); return 0; }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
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
                string path = Segment(t);
                for (var p = t.parent; p != null; p = p.parent) path = Segment(p) + "/" + path;
                Console.WriteLine(path + " (canvas)");
                Widgets(t, path);
            }
        }

        static void Widgets(Transform t, string path)
        {
            var go = t.gameObject;
            if (go.GetComponent<CanvasGroup>() is CanvasGroup group && group.alpha == 0) return;   // faded out: not seen
            if (go.GetComponent<InputField>() is InputField input) Line("input", path, Quote(input.text), input.interactable);
            else if (go.GetComponent<TMP_InputField>() is TMP_InputField tmpInput) Line("input", path, Quote(tmpInput.text), tmpInput.interactable);
            else if (go.GetComponent<Toggle>() is Toggle toggle) Line("toggle", path, toggle.isOn ? " = on" : " = off", toggle.interactable);
            else if (go.GetComponent<Dropdown>() is Dropdown list) Line("list", path, Quote(list.options.Count > 0 ? list.options[list.value].text : ""), list.interactable);
            else if (go.GetComponent<Button>() is Button button) Line("button", path, "", button.interactable);
            else if (go.GetComponent<Text>() is Text text) Line("text", path, Quote(text.text), true);
            else if (go.GetComponent<TMP_Text>() is TMP_Text tmpText) Line("text", path, Quote(tmpText.text), true);
            else if (go.GetComponent<Image>() is Image image && image.sprite != null) Line("image", path, " = " + image.sprite.name, true);
            foreach (Transform child in t)   // what a click reaches: not under an object scaled to nothing (a hidden space's panel)
                if (child.gameObject.activeSelf && child.localScale != Vector3.zero) Widgets(child, path + "/" + Segment(child));
        }

        // The object's name in a path; with its place, [1], [2] ..., among the shown objects that share its name and parent.
        static string Segment(Transform t)
        {
            var same = (t.parent != null ? t.parent.Cast<Transform>() : Roots()).Where(s => s.name == t.name && s.gameObject.activeSelf).ToList();
            return same.Count < 2 ? t.name : t.name + "[" + (same.IndexOf(t) + 1) + "]";
        }

        static IEnumerable<Transform> Roots() => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);

        static string Quote(string text) => " = \"" + text + "\"";

        static void Line(string kind, string path, string value, bool interactable)
            => Console.WriteLine("  " + kind.PadRight(7) + path + value + (interactable ? "" : " (not interactable)"));

        // The object at PATH that is shown: under an open panel (panel/child/...), else in the scene.
        public static GameObject Find(string path)
        {
            var names = path.Split('/');
            var panel = UnityEngine.Object.FindObjectsOfType<UIBase>().FirstOrDefault(p => p.IsOpen && p.name == names[0]);
            var t = panel == null ? Shown(Roots(), names, 0) : names.Length == 1 ? panel.transform
                : Shown(panel.transform.Cast<Transform>(), names, 1) ?? panel.transform.Find(path.Substring(names[0].Length + 1));
            var go = t != null ? t.gameObject : GameObject.Find(path);
            if (go == null || !go.activeInHierarchy) throw new ArgumentException("nothing shown at " + path);
            return go;
        }

        // The object at names[i..] from one of these: NAME[N] is the Nth active one of that name (as `show` numbers them);
        // of several of one plain name, the one shown: active and not scaled to nothing (a hidden space's panel).
        static Transform Shown(IEnumerable<Transform> level, string[] names, int i)
        {
            var active = level.Where(c => c.gameObject.activeSelf).ToList();
            var numbered = Regex.Match(names[i], @"^(.*)\[(\d+)\]$");
            var candidates = numbered.Success && !active.Any(c => c.name == names[i])
                ? active.Where(c => c.name == numbered.Groups[1].Value).Skip(int.Parse(numbered.Groups[2].Value) - 1).Take(1)
                : active.Where(c => c.name == names[i] && c.localScale != Vector3.zero);
            foreach (var c in candidates)
            {
                if (i + 1 == names.Length) return c;
                if (Shown(c.Cast<Transform>(), names, i + 1) is Transform found) return found;
            }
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

        // Held (Input.GetKey) for SECONDS of the game's time from the next frame on, down (GetKeyDown) in that first frame,
        // released after the last (GetKeyUp in the frame after). The next command comes at once: keys held together are one
        // `hold` each; `wait` lets the time pass.
        [Command("hold", "KEYCODE SECONDS")]
        static void Hold(string args)
        {
            var words = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length != 2) throw new ArgumentException("hold KEYCODE SECONDS");
            var key = Enum.Parse<KeyCode>(words[0], true);
            double seconds = double.Parse(words[1], CultureInfo.InvariantCulture), held = 0;
            Input.Press(key);
            void Check()
            {
                // Each frame that saw it held lasts its deltaTime: released once they last SECONDS together.
                held += Time.deltaTime;
                if (held > seconds - 1e-4) Input.Release(key);
                else Player.AfterNextFrame(Check);
            }
            Player.AfterNextFrame(Check);
        }

        [Command("wait", "SECONDS")]
        static double Wait(string seconds) => double.Parse(seconds, CultureInfo.InvariantCulture);

        [Command("quit")]
        static void Quit(string args) => Application.Quit();
    }
}
