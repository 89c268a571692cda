/*
 * Marks a map object: on Start it reads the id of the enclosing ObjectCtrl, counts the tile bounds
 * ShouldExclude recorded under that id, and gives the object a MeshCollider.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 挂在地图物体下的脚本，表明哪些物块是地图物块，能有效区分用户放在场景内部的物体
/// </summary>
public class CustomMapObjects : MonoBehaviour
{
    public static CustomMapObjects instance;
    private string spaceId;
    private int removedTilesCount;

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        var spaceCtr = gameObject.GetComponentInParent<ObjectCtrl>();
        if(spaceCtr != null)
        {
            spaceId = spaceCtr.fileID;
        }
        // No ObjectCtrl, a null id or no entry for the id ends in the catch, giving a count of 0.
        try
        {
            removedTilesCount = ((List<Bounds>)MathCalc.CustomTileBoundsTable[spaceId]).Count;
        }
        catch
        {
            removedTilesCount = 0;
        }
        // The collider lets physics raycasts hit this object.
        if (this.transform.GetComponent<MeshCollider>() == null)
        {
            this.transform.GetOrAddComponent<MeshCollider>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FixedUpdate()
    {
    }
}
