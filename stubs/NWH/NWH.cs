// Stand-in for NWH Vehicle Physics 2's common scene parts (NWH.Common.*, not available here): only the members this
// project calls. The changer finds, each frame, the vehicle nearest to its character and whether it is in range;
// V gets the character into that vehicle (the character is hidden) and out again. Vehicles keep no physics.
using UnityEngine;

namespace NWH.Common.Vehicles
{
    public class Vehicle : MonoBehaviour
    {
    }
}

namespace NWH.Common.Cameras
{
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
        // character into it (hidden) and, inside, out again (shown where it got in).
        void Update()
        {
            if (insideVehicle)
            {
                if (Input.GetKeyDown(KeyCode.V) || _nearestVehicle == null)
                {
                    insideVehicle = false;
                    if (character != null) character.SetActive(true);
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
            }
        }

        // The camera of the vehicle the character is at, if any.
        public Camera GetCurrCamera()
        {
            if (_nearestVehicle == null) return null;
            var changer = _nearestVehicle.GetComponentInChildren<NWH.Common.Cameras.CameraChanger>();
            return changer != null ? changer.GetComponentInChildren<Camera>() : null;
        }
    }
}
