/*
 * Tracks a floor's name, the name of its applied material and its grid name, and puts the given
 * material on childObj's MeshRenderer. A null material leaves everything unchanged, gridName
 * included; floorName is taken from the GameObject in Start.
 */
using UnityEngine;
using Newtonsoft.Json;

public class FloorCtrl : MonoBehaviour
{

    public GameObject childObj;

    [System.NonSerialized]
    public string floorName;

    [System.NonSerialized]
    public string mapsName;

    [System.NonSerialized]
    public string gridName;

    
    void Start()
    {
        floorName = gameObject.name;
    }

    public void SetFloorMaps(Material material, string gridName)
    {
        if (material == null)
        {
            return;
        }

        mapsName = material.name;

        childObj.GetComponent<MeshRenderer>().material = material;

        this.gridName = gridName;

    }
}
