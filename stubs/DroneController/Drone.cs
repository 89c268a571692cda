// Stand-in for the Drone Controller kit's scripts (DroneMovement, DroneCamera, DronePropelers; global namespace;
// not available here, src/DroneController holds one of its files): only the members this project uses. Settings
// and inputs are kept and read back; the drone is not flown, the camera not moved, the propellers not spun.
using System.Collections.Generic;
using UnityEngine;

public class DroneMovement : MonoBehaviour
{
    public float wantedYRotation;
    public float currentYRotation;
    public float tiltAmountForward;
    public float tiltVelocityForward;
    public float tiltAmountSideways;
    public float tiltVelocitySideways;

    readonly HashSet<DroneInputType> pressed = new HashSet<DroneInputType>();

    // On-screen buttons press and release the drone's inputs.
    public void DroneBtnInput(DroneInputType inputType, bool isDown)
    {
        if (isDown) pressed.Add(inputType); else pressed.Remove(inputType);
    }
}

public class DroneCamera : MonoBehaviour
{
    public GameObject ourDrone;
    public bool pickedMyDrone;
    public Vector3 positionBehindDrone = new Vector3(0, 2, -4);
    public float currDroneCamRotateX;
    public float minDroneCamRotateX = -10f;
    public float maxDroneCamRotateX = 70f;
    public float zScrollValue;
    public float yScrollValue;
    public float zScrollAmountSensitivityTemp;
    public float yScrollAmountSensitivityTemp;
}

public class DronePropelers : MonoBehaviour
{
}
