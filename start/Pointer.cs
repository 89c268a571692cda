// The mouse and the file dialogs of the text screen: `point PATH` puts the mouse on a scene object's screen point
// (through Camera.main, so that the camera's ray meets the object first; a part of it in view when its centre is not),
// `press`/`release` a mouse button for the next frame (a release after a double click's presses), `file PATH...` the
// files that the next file dialog answers with.
using System;
using System.Linq;
using UnityEngine;

namespace Start
{
    public static partial class TextScreen
    {
        [Command("point", "PATH")]
        static void Point(string path)
        {
            Input.SetMouse(ScreenPointOf(Find(path)));
            Console.WriteLine("  mouse at " + Input.mousePosition);
        }

        // A scene object's screen point: its centre's, or, when that is off the screen (a ground wider than the view) or
        // behind something else, the point of the screen whose ray meets the object first (what is seen there), nearest
        // the camera.
        static Vector3 ScreenPointOf(GameObject go)
        {
            var camera = Camera.main ?? throw new InvalidOperationException("no main camera");
            var collider = go.GetComponent<Collider>();
            var p = camera.WorldToScreenPoint(collider != null ? collider.bounds.center : go.transform.position);
            RaycastHit First(Vector3 s) => Physics.RaycastAll(camera.ScreenPointToRay(s), Mathf.Infinity, ~0).OrderBy(h => h.distance).FirstOrDefault();
            if (collider == null || p.z > 0 && p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height && First(p).collider == collider) return p;
            return (from i in Enumerable.Range(1, 19) from j in Enumerable.Range(1, 19)
                    let s = new Vector3(Screen.width * i / 20f, Screen.height * j / 20f, 0)
                    let h = First(s)
                    where h.collider == collider
                    orderby h.distance
                    select s).DefaultIfEmpty(p).First();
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
                pressing = true;
                Player.AfterNextFrame(() => { if (left > 1) { Input.Release(key); Player.AfterNextFrame(() => PressAgain(left - 1)); } else pressing = false; });
            }
            PressAgain(count);
        }

        static bool pressing;   // a `press` whose last press no frame has seen yet: a `release` comes after it

        [Command("release", "[BUTTON]")]
        static void Release(string args)
        {
            if (pressing) Player.AfterNextFrame(() => Release(args));
            else Input.Release(KeyCode.Mouse0 + (args.Length > 0 ? int.Parse(args) : 0));
        }

        // The files the next dialog answers with (a dialog that allows several takes them all); no PATH: it ends as cancelled.
        [Command("file", "[PATH...]")]
        static void File(string paths) => FileDialogChoice.Set(paths.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(System.IO.Path.GetFullPath).ToArray());
    }
}
