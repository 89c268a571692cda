/*
 * Decides which Cesium tiles to exclude, and lets the user hide building meshes by double
 * right-clicking in destroy mode. ShouldExclude excludes a tile when its bounds intersect one of
 * the boxes in MathCalc.customTileBounds, and records that tile's bounds under the box's key in
 * MathCalc.CustomTileBoundsTable, which F12 dumps to the log. DestroyBuilding hides the clicked
 * mesh and adds its normalized tile name to MathCalc.RemovedTiles. When the tileset later creates
 * a tile GameObject with that name, SetCustomTileSet hides its renderers and consumes the entry. A
 * zero-size box, set on enable, turns the box test off until CustomBounds is assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CesiumForUnity;
using Mapbox.Unity.Map;
using System;

public class CesiumBoxExcluder : CesiumTileExcluder
{
    private float uptoTime = 3f;//更新频率是3秒以上，才可以再次更新

    /// <summary>
    /// Double-click window in seconds: two right clicks less than 0.2 s apart in real time trigger
    /// DestroyBuilding.
    /// </summary>
    private float Scale = 0.2f;

    public Material material;

    public GameObject stairPrefab;

    Vector3 groundPoint = Vector3.zero;

    private Bounds _bounds;

    RaycastHit hitinfo;

    #region Singleton
    public static CesiumBoxExcluder Instance { get; set; }
    #endregion

    protected void Awake()
    {
        Instance = this;
        Debugger.Log("CesiumBoxExcluder Awake.");
        // Tile hiding only works when a Cesium3DTileset sits on the same GameObject; otherwise no
        // handler is attached.
        Cesium3DTileset tileSet =  this.gameObject.GetComponent<Cesium3DTileset>();
        if(tileSet != null)
        {
            tileSet.OnTileGameObjectCreated += SetCustomTileSet;
        }
    }
    private void SetCustomTileSet(GameObject go)
    {
        if (go != null)
        {
            var tileName = go.name;
            // The name is normalized by dropping the fixed dataset URL prefix and everything from
            // the session query on, so the key matches the one DestroyBuilding stores.
            tileName = tileName.Replace("https://tile.googleapis.com/v1/3dtiles/datasets/", "");
            tileName = tileName.Split("?session=")[0];
            if (MathCalc.RemovedTiles.Contains(tileName))
            {
                Debugger.Log("88888888888888888 get gameobject");
                foreach (var me in go.GetComponentsInChildren<MeshRenderer>())
                {
                    me.enabled = false;
                }
                // Removing the name means each recorded click hides a tile once; a later
                // GameObject with the same name is not hidden by this handler.
                MathCalc.RemovedTiles.Remove(tileName);
            }

        }
    }

    double lastKickTime;
    protected override void OnEnable()
    {
        Instance = this;
        // Zero size makes ShouldExclude return false for every tile in normal mode until
        // CustomBounds sets a real box; lastBounds starts equal to it.
        _bounds = new Bounds(Vector3.zero, Vector3.zero);
        lastBounds = _bounds;
        Debugger.Log(_bounds);
        base.OnEnable();
    }

    public bool invert;

    /// <summary>
    /// The bounds to exclude.
    /// </summary>
    /// <value>The bounds to exclude.</value>
    public Bounds CustomBounds
    {
        get
        {
            return _bounds;
        }
        set
        {
            _bounds = value;
        }
    }

    float passedTime;
    int _positionCount;
    private Bounds lastBounds;

    protected void Update()
    {
        if (ConstDef.IsDestroyMode)
        {
            passedTime = passedTime + Time.deltaTime;
            if (passedTime >= uptoTime)
            {
                passedTime = passedTime - uptoTime;
            }



            if (Input.GetMouseButtonDown(1))
            {
                // Example: clicks at 10.00 s and 10.15 s differ by 0.15 < 0.2, so the second one
                // destroys. lastKickTime is updated on every click, so a third click at 10.40 s
                // (0.25 s later) does not.
                if (Time.realtimeSinceStartup - lastKickTime < Scale)
                {
                    DestroyBuilding();
                }
                lastKickTime = Time.realtimeSinceStartup;
            }
        }

        if (Input.GetKeyDown(KeyCode.F12))
        {
            Debugger.Log("Exclude customTileBounds start----------------------------");
            // Debug dump: each custom box key with its box, then every tile bounds that
            // ShouldExclude recorded against it.
            foreach (DictionaryEntry item in MathCalc.customTileBounds)
            {
                Debugger.Log(item.Key.ToString() + ":" + MathCalc.customTileBounds[item.Key]);

                if (MathCalc.CustomTileBoundsTable.ContainsKey(item.Key))
                {
                    foreach (var l in (List<Bounds>)MathCalc.CustomTileBoundsTable[item.Key])
                    {
                        Debugger.Log(item.Key.ToString() + " inteact tile:" + l.ToString());
                    }
                }
            }
            Debugger.Log("Exclude customTileBounds end----------------------------");
        }

    }

    private IEnumerator CheckGround()
    {
        RaycastHit hit;
        Physics.Raycast(Camera.main.transform.localPosition,Vector3.down,out hit);
        if(hit.collider != null)
        {
            groundPoint = hit.collider.transform.localPosition;
        }
        yield return null;
    }


    private IEnumerator HideMapTiles()
    {
        yield return null;
    }


    private IEnumerator RestoreMapTiles()
    {
        yield return null;
    }


    void DestroyBuilding()
    {
        Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitinfo);
        if (hitinfo.transform != null)
        {
            Debugger.Log(hitinfo.transform.parent.name);
            var obj = hitinfo.transform.gameObject;

            if (obj != null)
            {
                var mer = obj.GetComponent<MeshRenderer>();
                if(mer != null)
                {
                    mer.enabled = false;
                    // The mesh's parent carries the tile name, which is normalized exactly as in
                    // SetCustomTileSet so the two lookups agree.
                    var tileName = obj.transform.parent.name;
                    tileName = tileName.Replace("https://tile.googleapis.com/v1/3dtiles/datasets/", "");
                    tileName = tileName.Split("?session=")[0];
                    MathCalc.RemovedTiles.Add(tileName);
                    Debugger.Log("Remove temp:" + tileName);
                    // TempRemovedTiles keeps the name with the player's current coordinates as
                    // strings, x as lng and y as lat.
                    var tileEntity = new TileObjectEntity() { tileName = tileName, lng = PlayerCoordinates.Ins.CurrentCoordinates.x.ToString(), lat = PlayerCoordinates.Ins.CurrentCoordinates.y.ToString() };
                    MathCalc.TempRemovedTiles.Add(tileEntity);
                }
            }
        }
    }

    public Terrain CreateTerrain()
    {
        // 513 is 512 + 1, the 2^n + 1 size Unity heightmaps use; the terrain spans 50 units on
        // each axis.
        TerrainData td = new TerrainData
        {
            heightmapResolution = 513,
            baseMapResolution = 513,
            size = new Vector3(50, 50, 50),
            alphamapResolution = 512
        };
        td.SetDetailResolution(32, 8);
        return Terrain.CreateTerrainGameObject(td).GetComponent<Terrain>();
    }

    /// <summary>
    /// Clamping the tile's max down to ours and its min up to ours leaves them unchanged only when
    /// the tile lies fully inside. With ours (0,0,0)-(10,10,10) and a tile (2,2,2)-(5,5,5), both
    /// tests hold; a tile max of (12,5,5) clamps to (10,5,5) and fails.
    /// </summary>
    public bool CompletelyContains(Bounds bounds)
    {

        // these represent the dimension the only contains occurs in, assuming no rotation
        Vector3 testMin = Vector3.Min(_bounds.max, bounds.max);
        Vector3 testMax = Vector3.Max(_bounds.min, bounds.min);
        return (testMin == bounds.max && testMax == bounds.min);
    }

    /// <summary>
    /// Determines whether this tile should be excluded.
    /// </summary>
    /// <param name="tile">The tile.</param>
    /// <returns></returns>
    public override bool ShouldExclude(Cesium3DTile tile)
    {
        // A disabled component excludes nothing.
        if (!enabled)
            return false;

        // Inverted mode skips every other check and excludes only tiles wholly inside the box.
        if (invert)
            return CompletelyContains(tile.bounds);

        if (tile.bounds.center.magnitude > 3000) //传入的平面中心位置过远
        {
            return false;
        }

        // Nothing is excluded while the box has zero size, or when the tile's x or z extent lies
        // outside -150..150.
        if (_bounds.size.Equals(Vector3.zero) || tile.bounds.extents.z > 150 || tile.bounds.extents.x > 150 || tile.bounds.extents.z < -150 || tile.bounds.extents.x < -150)
        {
            return false;
        }

        //判断重叠Bound
        bool contains = false;
        var newBounds = new Bounds();
        // Only the first intersecting custom box counts: the loop breaks after it whether or not
        // the tile was new, and the tile is recorded under that key at most once.
        foreach (DictionaryEntry item in MathCalc.customTileBounds)
        {
            newBounds = (Bounds)item.Value;
            if(newBounds.Intersects(tile.bounds))
            {
                contains = true;
                if (!MathCalc.CustomTileBoundsTable.ContainsKey(item.Key))
                {
                    Debugger.Log(((Bounds)item.Value).ToString() + " intersect true " + item.Key.ToString());
                    MathCalc.CustomTileBoundsTable.Add(item.Key, new List<Bounds>());
                }

                if (((List<Bounds>)MathCalc.CustomTileBoundsTable[item.Key]).Contains(tile.bounds))
                {
                    break;
                }
                else
                {
                    ((List<Bounds>)MathCalc.CustomTileBoundsTable[item.Key]).Add(tile.bounds);
                }

                break;
            }
        }

        return contains;
    }

    /// <summary>
    /// Waits three real-time seconds, unaffected by Time.timeScale, before adding ground to the
    /// space.
    /// </summary>
    private IEnumerator AddSpaceGround(string spaceId, GameObject space)
    {
        yield return new WaitForSecondsRealtime(3);

        Debugger.Log("CesiumBoxExcluder AddSpaceGround");
        MathCalc.AddGroundToSpace(spaceId, space);
    }
}
