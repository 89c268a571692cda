// Stand-in for NWH Vehicle Physics 2's common scene parts (NWH.Common.*, not available here): only the members this
// project calls. The changer keeps its character and nearest vehicle; nothing detects vehicles nearby, so
// nearVehicle stays false until set.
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

        public GameObject characterObject;
        public bool nearVehicle;
        public NWH.Common.Vehicles.Vehicle _nearestVehicle;

        void Awake() { Instance = this; }

        // The camera of the vehicle the character is at, if any.
        public Camera GetCurrCamera()
        {
            if (_nearestVehicle == null) return null;
            var changer = _nearestVehicle.GetComponentInChildren<NWH.Common.Cameras.CameraChanger>();
            return changer != null ? changer.GetComponentInChildren<Camera>() : null;
        }
    }
}
