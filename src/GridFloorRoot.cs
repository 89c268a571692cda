/*
 * Holds a floor plane's corner transforms and returns the world distance between the first two,
 * which must both exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridFloorRoot : MonoBehaviour
{
    public List<Transform> PlaneCornersList = new List<Transform>();

    public float GetAdjacCornerDistance()
    {
        return Vector3.Distance(PlaneCornersList[0].position, PlaneCornersList[1].position);
    }
}
