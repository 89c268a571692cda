// Stand-in for NWH Vehicle Physics 2's common scene parts (NWH.Common.*, not available here): only the members this
// project calls. The changer finds, each frame, the vehicle nearest to its character and whether it is in range;
// V gets the character into that vehicle (the character is hidden, the view is the vehicle's camera) and out again, beside
// it. A vehicle stands on its wheels and the character in it drives it with the keyboard (a plain model: no engine, gears
// or suspension).
using UnityEngine;

namespace NWH.Common.Vehicles
{
    public class Vehicle : MonoBehaviour
    {
        // Each physics step, while its Rigidbody is not kinematic: ground (a solid collider not its own) within its wheels'
        // reach under it stands it there (its body's colliders clear the ground by that reach), instead of letting gravity
        // pull it through. On the ground it rolls out, and with the changer's character in it W and S (the Vertical axis)
        // speed it up along its forward and, against its way, brake it (S, stopped, backs it); Space (the handbrake) stops
        // it. A and D (Horizontal) steer its front wheels, which turn it as it rolls, no faster than
        // its tyres' grip lets it (8 m/s² sideways); they hold it from sliding sideways.
        const float WheelReach = 0.4f, Acceleration = 5f, Braking = 10f, RollOut = 1f, MaxSpeed = 55f, MaxReverse = 8f, MaxSteer = 35f, WheelBase = 2.6f, Grip = 8f;

        void FixedUpdate()
        {
            var body = GetComponent<Rigidbody>();
            if (body == null || body.isKinematic) return;
            RaycastHit ground = default;
            float reach = 2f * WheelReach - Mathf.Min(0f, body.velocity.y) * Time.fixedDeltaTime;   // and this step's fall
            foreach (var hit in Physics.RaycastAll(new Ray(transform.position + Vector3.up * WheelReach, Vector3.down), reach, Physics.DefaultRaycastLayers))
                if (!hit.collider.isTrigger && !hit.collider.transform.IsChildOf(transform) && (ground.collider == null || hit.distance < ground.distance))
                    ground = hit;
            if (ground.collider == null) return;
            transform.position += Vector3.up * (ground.point.y - transform.position.y);
            if (body.velocity.y < 0f) body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z);

            var changer = NWH.Common.SceneManagement.CharacterVehicleChanger.Instance;
            bool driven = changer != null && changer.insideVehicle && changer._nearestVehicle == this;
            float throttle = driven ? Input.GetAxis("Vertical") : 0f, dt = Time.fixedDeltaTime, speed = Vector3.Dot(body.velocity, transform.forward);
            bool handbrake = driven && Input.GetKey(KeyCode.Space);
            float aim = handbrake || throttle == 0f ? 0f : throttle > 0f ? MaxSpeed : -MaxReverse;
            float rate = (handbrake || throttle * speed < 0f ? Braking : throttle == 0f ? RollOut : Acceleration) * dt;
            speed += Mathf.Clamp(aim - speed, -rate, rate);
            float turn = speed * Mathf.Tan((driven ? Input.GetAxis("Horizontal") : 0f) * MaxSteer * Mathf.Deg2Rad) / WheelBase, grip = Grip / Mathf.Abs(speed);
            body.rotation = Quaternion.AngleAxis(Mathf.Clamp(turn, -grip, grip) * Mathf.Rad2Deg * dt, Vector3.up) * body.rotation;
            body.velocity = transform.forward * speed + Vector3.up * body.velocity.y;
        }
    }
}

namespace NWH.Common.Cameras
{
    // A vehicle's cameras: its first child's camera, on while the vehicle is driven.
    public class CameraChanger : MonoBehaviour
    {
    }
}

namespace NWH.Common.SceneManagement
{
    public class CharacterVehicleChanger : MonoBehaviour
    {
        public static CharacterVehicleChanger Instance;

        // The character the game hands it; until it has one, the shown avatar the game tags "Player" (the walker).
        public GameObject characterObject;
        public float enterDistance = 3f;
        public bool nearVehicle;
        public bool insideVehicle;
        public NWH.Common.Vehicles.Vehicle _nearestVehicle;
        GameObject character;

        void Awake() { Instance = this; }

        // Each frame: the vehicle nearest to the character and whether it is within enterDistance; V gets the
        // character into it (hidden; the vehicle's camera on) and, inside, out again (shown beside the vehicle's left side).
        void Update()
        {
            if (insideVehicle)
            {
                if (Input.GetKeyDown(KeyCode.V) || _nearestVehicle == null)
                {
                    if (GetCurrCamera() is Camera camera) camera.enabled = false;
                    insideVehicle = false;
                    if (character == null) return;
                    if (_nearestVehicle != null) character.transform.position = _nearestVehicle.transform.position - _nearestVehicle.transform.right * 2f;
                    character.SetActive(true);
                }
                return;
            }
            nearVehicle = false;
            character = characterObject != null ? characterObject : GameObject.FindWithTag("Player");
            if (character == null || !character.activeInHierarchy) return;
            float nearest = float.MaxValue;
            foreach (var vehicle in FindObjectsOfType<NWH.Common.Vehicles.Vehicle>())
            {
                float distance = Vector3.Distance(character.transform.position, vehicle.transform.position);
                if (distance < nearest) (nearest, _nearestVehicle) = (distance, vehicle);
            }
            nearVehicle = nearest <= enterDistance;
            if (nearVehicle && Input.GetKeyDown(KeyCode.V))
            {
                (insideVehicle, nearVehicle) = (true, false);
                character.SetActive(false);
                if (GetCurrCamera() is Camera camera) camera.enabled = true;
            }
        }

        // While the character is inside, the view (the main camera) is the vehicle's camera: where it is, as it looks.
        void LateUpdate()
        {
            if (GetCurrCamera() is Camera camera && Camera.main != null)
                Camera.main.transform.SetPositionAndRotation(camera.transform.position, camera.transform.rotation);
        }

        // The camera of the vehicle the character is in, if any.
        public Camera GetCurrCamera()
        {
            if (!insideVehicle || _nearestVehicle == null) return null;
            var changer = _nearestVehicle.GetComponentInChildren<NWH.Common.Cameras.CameraChanger>();
            return changer != null ? changer.GetComponentInChildren<Camera>() : null;
        }
    }
}
