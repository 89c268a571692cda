using UnityEngine;
using UnityEngine.Events;

namespace DroneController.Physics
{
    //Holds a reference to joystick driving axis
    public enum JoystickDrivingAxis { none, forward, sideward, upward, rotation }
}
