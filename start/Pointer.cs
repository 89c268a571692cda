// The mouse and the file dialogs of the text screen: `point PATH` puts the mouse on a scene object's screen point
// (through Camera.main, so that the camera's ray hits the object), `press`/`release` a mouse button for the next frame,
// `file PATH` the file that the next file dialog answers with.
using System;
using UnityEngine;

namespace Start
{
    public static partial class TextScreen
    {
        [Command("point", "PATH")]
        static void Point(string path)
        {
            var go = Find(path);
            var collider = go.GetComponent<Collider>();
            var camera = Camera.main ?? throw new InvalidOperationException("no main camera");
            Input.SetMouse(camera.WorldToScreenPoint(collider != null ? collider.bounds.center : go.transform.position));
            Console.WriteLine("  mouse at " + Input.mousePosition);
        }

        // BUTTON 0 left, 1 right, 2 middle; COUNT presses in frames close together (2: a double click), the last one held.
        [Command("press", "[BUTTON] [COUNT]")]
        static void Press(string args)
        {
            var words = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var key = KeyCode.Mouse0 + (words.Length > 0 ? int.Parse(words[0]) : 0);
            int count = words.Length > 1 ? int.Parse(words[1]) : 1;
            void PressAgain(int left)
            {
                Input.Press(key);
                if (left > 1) Player.AfterNextFrame(() => { Input.Release(key); Player.AfterNextFrame(() => PressAgain(left - 1)); });
            }
            PressAgain(count);
        }

        [Command("release", "[BUTTON]")]
        static void Release(string args) => Input.Release(KeyCode.Mouse0 + (args.Length > 0 ? int.Parse(args) : 0));

        // No PATH: the next dialog ends as cancelled.
        [Command("file", "[PATH]")]
        static void File(string path) => FileDialogChoice.Set(path.Length > 0 ? System.IO.Path.GetFullPath(path) : null);
    }
}
