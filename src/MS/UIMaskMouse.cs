/*
 * Draws a software cursor driven by relative input and hides the system cursor while it is
 * visible. Each Move turns the change from the previous input sample into a screen-space offset
 * and places the object through the effects camera. Two coroutines hide the cursor after 2 seconds
 * without movement. They also drop the previous sample after 0.2 seconds, so the next move starts
 * fresh instead of jumping.
 */
using System.Collections;
using UnityEngine;

namespace MS
{
    public class UIMaskMouse : SingletonMono<UIMaskMouse>
    {
        public Vector2 lastPos;
        public Vector2 screenPos;
        public Vector3 uiPos;

        protected override void Awake()
        {
            base.Awake();
            Show(false);
            // Starts at screen centre; integer division, so 1921 wide gives x = 960.
            screenPos = new Vector2(Screen.width / 2, Screen.height / 2);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            ResetLastPos();
        }

        public override void Show(bool show)
        {
            // The system cursor is hidden exactly while this cursor is shown.
            Cursor.visible = !show;
            base.Show(show);
        }

        public void Move(float x, float y)
        {
            ShowWaitHide();
            // Zero marks "no previous sample", so the first Move after a reset yields a zero
            // delta.
            if (lastPos == Vector2.zero)
            {
                lastPos = new Vector2(x, y);
            }
            Vector2 v = new Vector2(x, y);
            // Y is inverted. Example: last (0.50, 0.50), new (0.51, 0.49) gives w = (0.01, 0.01),
            // scaled to (6, 6) screen pixels below.
            Vector2 w = new Vector2(v.x - lastPos.x, lastPos.y - v.y);
            lastPos = v;
            w *= 600;
            screenPos += w;
            uiPos = UIMgr.Ins.CameraEffects.ScreenToWorldPoint(screenPos);
            transform.position = uiPos;
            // Forces local z to 0 so the cursor stays on the UI plane whatever depth the camera
            // conversion produced.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

        }

        public void ShowWaitHide()
        {
            Show(true);
            // Restarting both timers on each Move postpones hiding and the sample reset while
            // input keeps arriving.
            this.StopAndStartCor("WaitHide");
            this.StopAndStartCor("WaitPos");
        }

        IEnumerator WaitHide()
        {
            yield return new WaitForSeconds(2);
            Show(false);
        }

        IEnumerator WaitPos()
        {
            yield return new WaitForSeconds(0.2f);
            ResetLastPos();
        }

        void ResetLastPos()
        {
            lastPos = Vector2.zero;
        }
    }
}
