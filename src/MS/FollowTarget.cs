/*
 * Orbits a camera around a target transform each LateUpdate. Mouse buttons or a one-finger drag
 * add to angular velocities that decay over time, while the scroll wheel or a two-finger pinch
 * move a wanted distance that the real distance eases toward. The first LateUpdate replaces the
 * angles read in Init with a fixed start pose and tweens the pitch. After that, each frame builds
 * a rotation from pitch and yaw and places the camera that far behind the target plus
 * targetOffsetPos, looking at it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MS
{
    public class FollowTarget : MonoBehaviour
    {
        public Transform target;
        public Vector3 targetOffsetPos;
        public float height = 20;
        public float distance = 20;

        public float min = 10;
        public float max = 60;

        public bool doZoom = true;
        public bool doRotate = true;
        public float zoomStep = 30;
        public float zoomSpeed = 5;

        //Y轴 x速度
        public float xSpeed = 3;

        public float ySpeed = 3;

        //衰减时间
        public float smoothTime = 2;
        float _rotationYAxis = 230.0f;
        float _rotationXAxis = -8.0f;
        private float _heightWanted;
        private float _distanceWanted;

        /// <summary>
        /// Angular velocities in degrees per frame, added to yaw and pitch each LateUpdate and then
        /// decayed toward zero, so a drag keeps turning the camera briefly after input stops.
        /// </summary>
        private float _velocityX;
        private float _velocityY;
        /// <summary>
        /// Touches from the previous frame; the pinch and the one-finger drag share _oldTouch1, and
        /// each gesture reseeds it when its touch begins.
        /// </summary>
        private Touch _oldTouch1;
        private Touch _oldTouch2;
        private float _scaleFactor;
        private Quaternion _rotationResult;
        private Vector3 _targetAdjustedPosition;

        [Range(-90, 90)]
        public float verticalMaxAngle = 80;

        [Range(-90, 90)]
        public float verticalMinAngle = -5;

        public float currAngle = 45;
        public float wantedScale = 20;
        public bool isInit = true;

        void Start()
        {
            Init();
        }

        void Init()
        {
            var vector = transform.eulerAngles;
            _rotationYAxis = vector.y;
            _rotationXAxis = vector.x;
            print("相机初始位置" + _rotationXAxis);
            _heightWanted = height;
            _distanceWanted = distance;
        }

        void LateUpdate()
        {
            // Runs once on the first LateUpdate, after Init, so this start pose wins over the
            // transform's own angles: distance heads to wantedScale, yaw is set to 0, and pitch
            // jumps to 25 then tweens to currAngle over half a second. It runs before the target
            // check, so it is used up even while target is null.
            if (isInit)
            {
                _distanceWanted = wantedScale;
                _rotationXAxis = 25;
                DOTween.To(() => _rotationXAxis,
                x => { _rotationXAxis = x; }, currAngle, 0.5f);
                _rotationYAxis = 0;
                isInit = false;
            }

            if (target == null)
                return;
            if (doZoom)
            {
                float scrollW;
                // Exactly one touch changes no zoom; that case is handled by rotation instead.
                if (Input.touchCount > 1)
                {
                    var newTouch1 = Input.GetTouch(0);
                    var newTouch2 = Input.GetTouch(1);

                    // The old touches are captured when the second finger begins and then updated
                    // every frame, so the offset is the change in spread since the previous frame.
                    if (newTouch2.phase == TouchPhase.Began)
                    {
                        _oldTouch2 = newTouch2;
                        _oldTouch1 = newTouch1;
                    }

                    var oldDistance = Vector2.Distance(_oldTouch1.position, _oldTouch2.position);
                    var newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);

                    var offset = newDistance - oldDistance;

                    _oldTouch1 = newTouch1;
                    _oldTouch2 = newTouch2;

                    // A 1000 px change in finger spread counts as one scroll unit; with zoomStep
                    // 30, a 100 px change in spread moves the wanted values by 3.
                    _scaleFactor = offset / 1000f;

                    scrollW = _scaleFactor;

                    _heightWanted = _heightWanted - zoomStep * scrollW;
                    _distanceWanted = _distanceWanted - zoomStep * scrollW;
                }

                // Scroll-wheel zoom applies only with no touches; a positive wheel value shrinks
                // the wanted distance, e.g. 0.1 with zoomStep 30 takes 3 off it.
                if (Input.touchCount <= 0)
                {
                    float scrollWheel = Input.GetAxis("Mouse ScrollWheel");
                    scrollW = scrollWheel;

                    _heightWanted = _heightWanted - zoomStep * scrollW;
                    _distanceWanted = _distanceWanted - zoomStep * scrollW;
                }

                // 限制
                _heightWanted = Mathf.Clamp(_heightWanted, min, max);
                // Only the wanted values are clamped; the lerp below then eases height and
                // distance toward them at a rate of deltaTime times zoomSpeed per frame.
                _distanceWanted = Mathf.Clamp(_distanceWanted, min, max);

                height = Mathf.Lerp(height, _heightWanted, Time.deltaTime * zoomSpeed);
                distance = Mathf.Lerp(distance, _distanceWanted, Time.deltaTime * zoomSpeed);
            }

            if (doRotate)
            {
                if (Input.touchCount == 1)
                {
                    var newTouch = Input.GetTouch(0);

                    // One-finger drag is also measured from the previous frame's touch position.
                    if (Input.touches[0].phase == TouchPhase.Began)
                    {
                        _oldTouch1 = newTouch;
                    }

                    if (Input.touches[0].phase == TouchPhase.Moved)
                    {
                        var newX = (newTouch.position.x - _oldTouch1.position.x);
                        var newY = (newTouch.position.y - _oldTouch1.position.y);
                        _oldTouch1 = newTouch;

                        // Touch deltas are in pixels and scaled by deltaTime, while the mouse axes
                        // below are not, so the two inputs do not share one sensitivity.
                        _velocityX += xSpeed * newX * 0.02f * Time.deltaTime;
                        _velocityY += ySpeed * newY * 0.02f * Time.deltaTime;
                    }
                }

                if (Input.GetMouseButton(2) || Input.GetMouseButton(0) || Input.GetMouseButton(1))
                {
                    _velocityX += xSpeed * Input.GetAxis("Mouse X") * 0.02f;
                    _velocityY += ySpeed * Input.GetAxis("Mouse Y") * 0.02f;
                }

                // Dragging right raises yaw; dragging up lowers pitch, because Y velocity is
                // subtracted.
                _rotationYAxis += _velocityX;
                _rotationXAxis -= _velocityY;

                // The lower limit is the negated verticalMinAngle, so the default of -5 keeps
                // pitch at 5 degrees or more, and 80 caps it above.
                if (_rotationXAxis >= verticalMaxAngle)
                {
                    _rotationXAxis = verticalMaxAngle;
                }
                else if (_rotationXAxis <= -verticalMinAngle)
                {
                    _rotationXAxis = -verticalMinAngle;
                }
            }

            // 以目标位置进行旋转
            var rotation = Quaternion.Euler(_rotationXAxis, _rotationYAxis, 0);

            //The pos of the camera 
            var pos = new Vector3(0, 0, -distance);
            // Rotating (0, 0, -distance) by the orbit rotation puts the camera distance units back
            // along its own view direction, so it faces target.position plus targetOffsetPos.
            var position = rotation * pos + target.position + targetOffsetPos;

            transform.rotation = rotation;
            transform.position = position;

            // Decay comes after the move: at 60 frames per second with smoothTime 2, each velocity
            // keeps about 97 percent per frame.
            _velocityX = Mathf.Lerp(_velocityX, 0, Time.deltaTime * smoothTime);
            _velocityY = Mathf.Lerp(_velocityY, 0, Time.deltaTime * smoothTime);
        }

        public float ClampAngle(float angle, float min, float max)
        {
            // Shifts the angle by whole turns until it lies within -360 to 360, and only then
            // clamps; e.g. 725 becomes 365, then 5, before Mathf.Clamp.
            while (angle < -360 || angle > 360)
            {
                if (angle < -360)
                {
                    angle += 360;
                }

                if (angle > 360)
                {
                    angle -= 360;
                }
            }

            return Mathf.Clamp(angle, min, max);
        }
    }
}
