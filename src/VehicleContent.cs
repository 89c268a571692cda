/*
 * Holds the vehicle type that this object's content belongs to.
 */
using UnityEngine;

public class VehicleContent : MonoBehaviour
{
    public VehicleType vehicleType;
}
