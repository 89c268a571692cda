// Dragging with the mouse on the text screen: `drag PATH TARGET` presses on the shown object PATH (a list item), moves
// the mouse onto the scene object TARGET (its screen point through Camera.main, as `point` puts it) while the drag goes
// on for half a second, and lets go there: begin drag, a drag each frame, end drag, as the EventSystem sends them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Start
{
    public static partial class TextScreen
    {
        const int DragFrames = 30;

        [Command("drag", "PATH TARGET")]
        static double Drag(string args)
        {
            // Names may hold spaces ("MirrorPlayer [connId=0]"): the first split where both paths name shown objects.
            var split = Enumerable.Range(1, Math.Max(0, args.Length - 2)).Where(i => args[i] == ' ')
                .Select(i => (item: TryFind(args.Substring(0, i).Trim()), target: TryFind(args.Substring(i + 1).Trim())))
                .FirstOrDefault(p => p.item != null && p.target != null);
            if (split.item == null) throw new ArgumentException("drag PATH TARGET: nothing shown at one of them");
            var (item, target) = split;
            // As the EventSystem does, the drag goes to the nearest object up from the pointed one that handles it.
            while (item.transform.parent != null && !item.GetComponents<Component>().Any(c => c is IBeginDragHandler)) item = item.transform.parent.gameObject;
            if (Camera.main == null) throw new InvalidOperationException("no main camera");
            var e = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            ExecuteEvents.Execute<IBeginDragHandler>(item, e, (h, d) => h.OnBeginDrag((PointerEventData)d));
            void DragOn(int left)
            {
                Input.SetMouse(ScreenPointOf(target));
                ExecuteEvents.Execute<IDragHandler>(item, e, (h, d) => h.OnDrag((PointerEventData)d));
                if (left > 0) Player.AfterNextFrame(() => DragOn(left - 1));
                else ExecuteEvents.Execute<IEndDragHandler>(item, e, (h, d) => h.OnEndDrag((PointerEventData)d));
            }
            Player.AfterNextFrame(() => DragOn(DragFrames));
            return (DragFrames + 2) / 60.0;
        }

        static GameObject TryFind(string path)
        {
            try { return Find(path); } catch (ArgumentException) { return null; }
        }
    }
}
