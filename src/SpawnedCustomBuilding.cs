/*
 * Plain record pairing a circle area with object and tile names.
 */
using Mapbox.Unity.Location;

using UnityEngine;
using Mirror;
public class SpawnedCustomBuilding
{
    public CircleArea LocalGOCircleArea;
    public string LocalGameObjName;
    public string TileName;

}
