/*
 * Static helpers and shared scene state for placing custom models on a streamed map. Circle
 * overlap tests in the xz plane decide what happens to map tiles near a model: they are hidden,
 * cut down to one matching child object, or given mesh colliders on building objects. Bounds
 * helpers turn Unity Bounds into corner lists and heights, and GetObjectBounds shrinks a model's
 * merged renderer bounds by size bands. AddSurfaceToSpace and AddGroundToSpace find a space object
 * by id under the georeference, build a four-corner footprint, attach a "CustomModleGround"
 * polygon child and return its edge lengths. AddGroundToSpace reads footprints that must already
 * be stored in CustomTileBoundsTable.
 */
using CesiumForUnity;
using Mapbox.Unity.MeshGeneration.Data;
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TriLibCore;
using UnityEngine;
using UnityEngine.UI;


public class MathCalc
{
    public static string currPlayerState;
    public static HashSet<Mapbox.Map.UnwrappedTileId> ActiveTiles;
    public static Transform MSTransform;
    public static Vector3 getWorld;
    public static Mapbox.Utils.Vector2d CenterMercator;
    public static VectorEntity persitVectorEntity;
    /// <summary>
    /// Circle around the current model. SetMapDisplay(UnityTile, Transform) reads it together with
    /// LocalGameObjName, so both must be set before that call.
    /// </summary>
    public static CircleArea LocalGOCircleArea;
    public static string LocalGameObjName;
    public static string TileName;
    public static string RadioURL;

    public static Mapbox.Utils.Vector2dBounds ViewBounds = new Mapbox.Utils.Vector2dBounds();

    public static bool IsMapFlyFinish = true;
    public static bool IsResRequestFinish = false;

    public static bool IsFlyMode = true;
    public static bool IsGameInitialized = false;

    public static bool IsWaterMode = false;
    public static bool IsDriveMode = false;
    public static bool IsModelControl = true;
    public static bool IsTileFinished = false;
    public static bool IsMapInitialized = false;
    public static float TerrainRelativeHeight = 20f;
    public static float WorldRelativeScale = 0f;
    public static float EarthRadius = 0f;
    public static bool IsLargeModel = false;
    /// <summary>
    /// Fallback material that AddSurfaceToSpace puts on a new surface whose MeshRenderer has no
    /// material.
    /// </summary>
    public static Material material;
    public static bool IsFirstLoad = true;
    public static float RemoveTilePara = 1f;

    /// <summary>
    /// Circles overlap only when the squared distance between centres is below the squared sum of
    /// radii, which avoids a square root; touching circles do not count. Example: centres 3 apart
    /// with radii 1 and 2 give 9 &lt; 9, which is false.
    /// </summary>
    public static bool Circle(CircleArea circleArea, CircleArea target)
    {
        return (circleArea.o - target.o).sqrMagnitude < (circleArea.r + target.r) * (circleArea.r + target.r);
    }

    public static void SetMapDisplay(Transform tileTrans, CircleArea curModelArea)
    {
        CircleArea tileArea;
        // The tile circle is centred on the tile's local x and z, and its radius is half of the
        // local x coordinate. For localPosition (200, 0, 50) that gives centre (200, 50) and
        // radius 100.
        tileArea.o = tileTrans.localPosition.ToVector2xz();
        tileArea.r = tileTrans.localPosition.x / 2f;

        // An overlapping tile is switched off. Any other tile keeps showing and gets mesh
        // colliders on its active building-named objects.
        if (Circle(curModelArea, tileArea))
        {
            tileTrans.gameObject.SetActive(false);
        }
        else
        {
            SetCollider(tileTrans, false);
        }
    }

    public static float GetBoundsHeight(Bounds bounds)
    {
        float maxHeight = 0;
        float currHeight = 0;
        Vector3 center = bounds.center;
        Vector3 ext = bounds.extents;

        float extx = Mathf.Abs(ext.x);
        float exty = Mathf.Abs(ext.y);
        float extz = Mathf.Abs(ext.z);

        // Indices 0 to 3 are the top face and 4 to 7 the bottom face in the same xz order, so
        // pairs i and i+4 differ only in y.
        Vector3[] allPoints = new Vector3[]
        {
            center + new Vector3(-extx, exty, -extz),
            center + new Vector3(extx, exty, -extz),
            center + new Vector3(extx, exty, extz),
            center + new Vector3(-extx, exty, extz),

            center + new Vector3(-extx, -exty, -extz),
            center + new Vector3(extx, -exty, -extz),
            center + new Vector3(extx, -exty, extz),
            center + new Vector3(-extx, -exty, extz)
        };

        // Every pair gives the same difference, twice the absolute y extent. For extents.y of 3
        // the method returns 6.
        maxHeight = allPoints[0].y - allPoints[4].y;
        currHeight = allPoints[1].y - allPoints[5].y;
        if (maxHeight < currHeight)
        {
            maxHeight = currHeight;
        }
        currHeight = allPoints[2].y - allPoints[6].y;
        if (maxHeight < currHeight)
        {
            maxHeight = currHeight;
        }
        currHeight = allPoints[3].y - allPoints[7].y;
        if (maxHeight < currHeight)
        {
            maxHeight = currHeight;
        }
        return maxHeight;
    }

    public static Vector3[] GetBoundsAllPoints1(Bounds bounds)
    {
        Vector3 center = bounds.center;
        Vector3 ext = bounds.extents;

        float extx = Mathf.Abs(ext.x);
        float exty = Mathf.Abs(ext.y);
        float extz = Mathf.Abs(ext.z);

        // All corners sit at the centre height and the four footprint corners repeat, so entries 4
        // to 7 equal 0 to 3; callers read 4 to 7. Example: centre (0,5,0) with extents (2,1,3)
        // gives (-2,5,-3), (2,5,-3), (2,5,3), (-2,5,3).
        Vector3[] allPoints = new Vector3[]
        {
            center + new Vector3(-extx, 0, -extz),
            center + new Vector3(extx, 0, -extz),
            center + new Vector3(extx, 0, extz),
            center + new Vector3(-extx, 0, extz),

            center + new Vector3(-extx, 0, -extz),
            center + new Vector3(extx, 0, -extz),
            center + new Vector3(extx, 0, extz),
            center + new Vector3(-extx, 0, extz)
        };

        return allPoints;
    }

    public static Vector3[] GetBoundsAllPoints(Bounds bounds)
    {
        Vector3 center = bounds.center;
        Vector3 ext = bounds.extents;

        float extx = Mathf.Abs(ext.x);
        float exty = Mathf.Abs(ext.y);
        float extz = Mathf.Abs(ext.z);

        // Top face first, bottom face second, with corner i directly above corner i+4.
        Vector3[] allPoints = new Vector3[]
        {
            center + new Vector3(-extx, exty, -extz),
            center + new Vector3(extx, exty, -extz),
            center + new Vector3(extx, exty, extz),
            center + new Vector3(-extx, exty, extz),

            center + new Vector3(-extx, -exty, -extz),
            center + new Vector3(extx, -exty, -extz),
            center + new Vector3(extx, -exty, extz),
            center + new Vector3(-extx, -exty, extz)
        };

        return allPoints;
    }

    public static Vector3[] GetBoundsPointsForStair(Bounds bounds)
    {
        Vector3 center = bounds.center;
        Vector3 ext = bounds.extents;

        float extx = Mathf.Abs(ext.x);
        float exty = Mathf.Abs(ext.y);
        float extz = Mathf.Abs(ext.z);

        // Five points at centre height trace the footprint as a closed loop, the last repeating
        // the first.
        Vector3[] allPoints = new Vector3[]
        {
            center + new Vector3(-extx, 0, -extz),
            center + new Vector3(extx, 0, -extz),
            center + new Vector3(extx, 0, extz),
            center + new Vector3(-extx, 0, extz),
            center + new Vector3(-extx, 0, -extz),
        };

        return allPoints;
    }

    public static bool IsHorizontalBounds(Bounds bounds)
    {
        bool isHorizontal = false;
        Vector3 center = bounds.center;
        Vector3 ext = bounds.extents;

        float extx = Mathf.Abs(ext.x);
        float exty = Mathf.Abs(ext.y);
        float extz = Mathf.Abs(ext.z);

        Vector3[] allPoints = new Vector3[]
        {
            center + new Vector3(-extx, exty, -extz),
            center + new Vector3(extx, exty, -extz),
            center + new Vector3(extx, exty, extz),
            center + new Vector3(-extx, exty, extz),

            center + new Vector3(-extx, -exty, -extz),
            center + new Vector3(extx, -exty, -extz),
            center + new Vector3(extx, -exty, extz),
            center + new Vector3(-extx, -exty, extz)
        };

        // The top-to-bottom difference is the box height, so any box less than 5 units tall counts
        // as horizontal.
        if (allPoints[0].y - allPoints[4].y < 5)
        {
            isHorizontal = true;
        }

        return isHorizontal;
    }

    public static Vector3 GetBoundsPoint(Bounds bounds)
    {
        Vector3 center = bounds.center;
        Vector3 ext = bounds.extents;

        float extx = Mathf.Abs(ext.x);
        float exty = Mathf.Abs(ext.y);
        float extz = Mathf.Abs(ext.z);

        // With absolute extents this is the corner with the lowest x, y and z, the same point as
        // bounds.min.
        Vector3 pos = center + new Vector3(-extx, -exty, -extz);

        return pos;
    }

    /// <summary>
    /// Merges the bounds of active renderers. If a "calrinia_plane_mesh" renderer is found, its
    /// bounds replace everything merged so far and the scan stops. The result is then shrunk
    /// according to size, scaled by calcPara.
    /// </summary>
    public static Bounds GetObjectBounds(Transform target, float calcPara)
    {
        // Starting from a zero-size box at the target's pivot keeps the pivot inside the merged
        // result unless a plane mesh replaces it.
        Bounds bounds = new Bounds(target.position, Vector3.zero);
        // 获取此物体下所有挂载了Render组件的子物体
        foreach (Renderer render in target.GetComponentsInChildren<Renderer>())
        {
            if (render.gameObject.activeSelf)
            {
                if (render.gameObject.name.Equals("calrinia_plane_mesh"))
                {
                    bounds = render.bounds;
                    Debugger.Log("GetObjectBounds:" + render.gameObject.name + ",size:" + bounds.size);
                    break;
                }
                bounds.Encapsulate(render.bounds); // 合并边界
            }
        }

        // Boxes under 50 on x or z collapse to zero size. Bounds.Expand with a negative vector
        // shrinks every axis, y included, so with calcPara 1 the three bands keep 20, 30 or 60
        // percent of the size. Example: 80 by 120 keeps 0.2, giving 16 by 24; 300 by 300 keeps
        // 0.3, giving 90 by 90; 500 by 500 keeps 0.6, giving 300 by 300.
        if (bounds.size.x < 50 || bounds.size.z < 50)
        {
            bounds.size = Vector3.zero;
        }
        else
        {
            if(bounds.size.x < 100 || bounds.size.z < 100)
            {
                bounds.Expand(-bounds.size * 0.8f * calcPara);
            }
            else if((bounds.size.x > 99 && bounds.size.x < 401) || (bounds.size.z > 99 && bounds.size.z < 401))
            {
                bounds.Expand(-bounds.size * 0.7f * calcPara);
            }
            else
            {
                bounds.Expand(-bounds.size * 0.4f * calcPara);
            }
            // A calcPara above 1 can shrink the box past zero: 0.8 times 1.5 removes 120 percent.
            // Such negative sizes are reset to zero.
            if (bounds.size.x < 0 || bounds.size.z < 0)
            {
                bounds.size = Vector3.zero;
            }
        }

        Debugger.Log("Calc bounds:" + bounds.size);

        return bounds;
    }

    /// <summary>
    /// 获取此物体下所有挂载了Render组件的子物体的包围盒
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public static Bounds GetObjectBoundsForStair(Transform target)
    {
        // Unlike GetObjectBounds, this skips the two names below, which must match including their
        // trailing spaces, and applies no size bands or shrinking.
        Bounds bounds = new Bounds(target.position, Vector3.zero);
        foreach (Renderer render in target.GetComponentsInChildren<Renderer>())
        {
            if(!render.gameObject.name.Equals("TranspOcclus ") && !render.gameObject.name.Equals("TerrainToMesh "))
            {
                // The first renderer with this name wins outright: its bounds are returned at once
                // and everything merged before it is dropped.
                if (render.gameObject.name.Equals("EXPORT_GOOGLE_SAT_WM"))
                {
                    bounds = render.bounds;
                    return bounds;
                }
                bounds.Encapsulate(render.bounds);
            }
        }
        return bounds;
    }

    /// <summary>
    /// Walks the hierarchy depth first, giving every descendant a BoxCollider and keeping it only
    /// when its size magnitude is at least the largest kept so far. The running largest carries
    /// across siblings and subtrees and is returned. Example: starting from zero, a child of
    /// magnitude 5 is kept, its own child of 3 is destroyed, and a later sibling of 4 is destroyed
    /// too.
    /// </summary>
    public static Vector3 SetBoxCollider1(Transform transform, Vector3 previousColliderVector)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);

            BoxCollider _bc = child.GetComponent<BoxCollider>();

            if (_bc == null)
            {
                _bc = child.gameObject.AddComponent<BoxCollider>();
            }

            if (previousColliderVector.magnitude <= _bc.size.magnitude)
            {
                previousColliderVector = _bc.size;
            }
            else
            {
                // Object.Destroy takes effect at the end of the frame, so the component still
                // exists while the walk continues.
                UnityEngine.Object.Destroy(_bc);
            }
            previousColliderVector = SetBoxCollider1(child, previousColliderVector);
        }
        return previousColliderVector;
    }

    //初始化绘制视图[建筑物]
    public static void SetMapDisplay(UnityTile tile, Transform transform)
    {
        CircleArea tileArea;
        tileArea.o = tile.gameObject.transform.position.ToVector2xz();
        // The radius is the tile's scaled width plus height, divided by 16: a 100 by 100 tile at
        // scale 1 gives 200 / 16 = 12.5. The centre is the tile's world xz position.
        tileArea.r = (float)(tile.Rect.Size.x * tile.TileScale + tile.Rect.Size.y * tile.TileScale) / 16f;

        if (Circle(LocalGOCircleArea, tileArea))
        {
            Debugger.Log("相交tile name：" + tile.name);
            Debugger.Log("相交：" + LocalGameObjName);
            Debugger.Log("相交tile半径：" + tileArea.r);
            Debugger.Log("相交tile原点：" + tileArea.o);
            Debugger.Log("相交自定义图形半径：" + LocalGOCircleArea.r);
            Debugger.Log("相交自定义图形原点：" + LocalGOCircleArea.o);
            GameObject childGO = null;
            // The search includes inactive children and takes the first name containing
            // LocalGameObjName. If nothing matches, childGO stays null and the call below is skipped.
            foreach (var item in tile.transform.GetComponentsInChildren<Transform>(true))
            {
                if (item.gameObject.name.Contains(LocalGameObjName))
                {
                    Debugger.Log(item.gameObject.name);
                    childGO = item.gameObject;
                    if (!childGO.activeSelf)
                    {
                        childGO.SetActive(true);
                    }
                    break;
                }
            }
            if (childGO != null)
            {
                // Starting from the match's parent, RecursiveObjs hides every sibling along the
                // path up to the tile, leaving only the matched branch visible.
                RecursiveObjs(childGO.transform.parent, tile.transform, childGO.transform);
            }
        }
        else
        {
            // Tiles that do not overlap keep all children and get mesh colliders on their
            // building-named objects.
            SetCollider(tile.transform, false);
        }
    }

    public static void SetGameObjectDisplay(UnityTile tile, Transform transform, bool isDisplay)
    {
        GameObject childGO = null;
        // The search includes inactive objects and the tile itself. If the transform is not found
        // nothing changes, and persitVectorEntity must be set beforehand because the match is
        // stored on it.
        foreach (var item in tile.transform.GetComponentsInChildren<Transform>(true))
        {
            if (item.gameObject.transform == transform)
            {
                childGO = item.gameObject;
                childGO.SetActive(isDisplay);
                persitVectorEntity.GameObject = childGO;
                break;
            }
        }
    }

    /// <summary>
    /// Hides every child of parentTransform except targetTransform, then climbs one level using
    /// both transforms' parents until the children belong to rootTransform. Trace for tile R,
    /// parent P and target T: the call on P hides T's siblings, then the call on R hides P's
    /// siblings and stops because their parent is R. The climb runs inside the loop, once per child
    /// whose parent is not rootTransform.
    /// </summary>
    private static void RecursiveObjs(Transform parentTransform, Transform rootTransform, Transform targetTransform)
    {
        for (int i = 0; i < parentTransform.childCount; i++)
        {
            Transform ts = parentTransform.GetChild(i);
            if (ts != targetTransform)
            {
                ts.gameObject.SetActive(false);
            }
            if (ts.parent != rootTransform)
            {
                RecursiveObjs(parentTransform.parent, rootTransform, targetTransform.parent);
            }
        }
    }

    private bool FindIsParent(Transform rootTransform, Transform targetTransform)
    {
        // Walks up the parent chain and returns true at the first ancestor equal to rootTransform.
        if (targetTransform.parent == rootTransform)
        {
            return true;
        }
        return FindIsParent(rootTransform, targetTransform.parent);
    }

    public static void SetCollider(Transform transform, bool isCustomBuilding)
    {
        // Passing false returns only active objects, starting with transform itself. With
        // isCustomBuilding, every one of them gets a MeshCollider if it lacks one; otherwise only
        // objects whose name contains "building" in any letter case do.
        var childrenTransform = transform.GetComponentsInChildren<Transform>(false);
        foreach (var item in childrenTransform)
        {
            if (isCustomBuilding)
            {
                if (item.GetComponent<MeshCollider>() == null)
                {
                    item.gameObject.AddComponent<MeshCollider>();
                }
            }
            else
            {
                if (item.name.ToLower().Contains("building"))
                {
                    if (item.GetComponent<MeshCollider>() == null)
                    {
                        item.gameObject.AddComponent<MeshCollider>();
                    }
                }
            }
        }
    }

    public static float[] AddSurfaceToSpace(string spaceId, GameObject space, bool isEdit, string mrid)
    {
        bool isObjectCtrlSpace = false;

        // With no object passed in, the id is matched first against SpaceTemplate.spaceId and then
        // against ObjectCtrl.fileID among the georeference's children, and the first match wins.
        // Only an ObjectCtrl match later adds stairs.
        if (space == null)
        {
            //历史元模型
            var modelCtrlArray = PlayerCoordinates.Ins.georeference.transform.GetComponentsInChildren<SpaceTemplate>();
            if (modelCtrlArray != null && modelCtrlArray.Length > 0)
            {
                foreach (var item in modelCtrlArray)
                {
                    if (item.spaceId == spaceId)
                    {
                        space = item.gameObject;
                        break;
                    }
                }
            }

            //元基模型
            if (space == null)
            {
                var objCtrlArray = PlayerCoordinates.Ins.georeference.transform.GetComponentsInChildren<ObjectCtrl>();
                if (objCtrlArray != null && objCtrlArray.Length > 0)
                {
                    foreach (var item in objCtrlArray)
                    {
                        if (item.fileID == spaceId)
                        {
                            space = item.gameObject;
                            isObjectCtrlSpace = true;
                            break;
                        }
                    }
                }
            }
        }

        // A space that already carries CustomMapObjects is left alone unless isEdit is set, and a
        // null space returns null.
        if (space != null && (space.GetComponent<CustomMapObjects>() == null || isEdit))
        {
            Vector3 objPosition = Vector3.zero;
            Bounds bounds = new Bounds(space.transform.position, Vector3.zero);

            // 获取此物体下所有挂载了Render组件的子物体
            foreach (Renderer render in space.transform.GetComponentsInChildren<Renderer>())
            {
                if (render.gameObject.activeSelf)
                {
                    // Same merge rule as GetObjectBounds, but the plane's local position is also
                    // kept; without a plane, objPosition stays zero.
                    if (render.gameObject.name.Equals("calrinia_plane_mesh"))
                    {
                        bounds = render.bounds;
                        objPosition = render.gameObject.transform.localPosition;
                        Debugger.Log("GetObjectBounds:" + render.gameObject.name + ",size:" + bounds.size);
                        break;
                    }
                    bounds.Encapsulate(render.bounds); // 合并边界
                }
            }

            // The merged box is moved to objPosition.y and flattened to its four footprint
            // corners, of which entries 4 to 7 feed the polygon.
            var vectors = GetBoundsAllPoints1(new Bounds(new Vector3(bounds.center.x, objPosition.y, bounds.center.z), bounds.size));
            GameObject surface = new GameObject("CustomModleGround");
            surface.transform.parent = space.transform;
            surface.transform.localPosition = new Vector3(
                surface.transform.localPosition.x,
                objPosition.y,
                surface.transform.localPosition.z);
            surface.AddComponent<CesiumGlobeAnchor>();
            var polyDrawer = surface.AddComponent<PolygonDrawer>();
            polyDrawer.vertices = new Vector3[] { vectors[4], vectors[5], vectors[6], vectors[7] };
            // Edit mode draws with the shared excluder material; otherwise the material is loaded
            // by mrid.
            if (isEdit)
            {
                polyDrawer.Draw(CesiumBoxExcluder.Instance.material);
            }
            else
            {
                polyDrawer.LoadMatrail(mrid);
            }

            surface.AddComponent<CustomMapObjects>();
            surface.layer = 3;

            if (isObjectCtrlSpace)
            {
                StairCreater.AddBottomStairs(space.transform, CesiumBoxExcluder.Instance.stairPrefab);
            }

            // The four edge lengths run around the footprint, so entries 0 and 2 are the x width
            // and entries 1 and 3 the z depth. A 10 by 6 footprint returns {10, 6, 10, 6}.
            float[] boxHeight = new float[] { Vector3.Distance(vectors[4], vectors[5]), Vector3.Distance(vectors[5], vectors[6]),
                Vector3.Distance(vectors[6], vectors[7]),Vector3.Distance(vectors[7], vectors[4]) };

            // The surface must have a MeshRenderer by this point. When its material is null, the
            // static material is used.
            if(surface.GetComponent<MeshRenderer>().material == null)
            {
                surface.GetComponent<MeshRenderer>().material = material;
            }
            return boxHeight;
        }
        return null;
    }


    public static float[] AddGroundToSpace(string spaceId, GameObject space, bool isEdit = false)
    {
        // Hashtable returns null for a missing key, so ids without stored footprints return null
        // before any search.
        if (CustomTileBoundsTable[spaceId] == null)
        {
            return null;
        }

        bool isObjectCtrlSpace = false;

        if (space == null)
        {
            //历史元模型
            var modelCtrlArray = PlayerCoordinates.Ins.georeference.transform.GetComponentsInChildren<SpaceTemplate>();
            if (modelCtrlArray != null && modelCtrlArray.Length > 0)
            {
                foreach (var item in modelCtrlArray)
                {
                    if (item.spaceId == spaceId)
                    {
                        space = item.gameObject;
                        break;
                    }
                }
            }

            //元基模型
            if (space == null)
            {
                var objCtrlArray = PlayerCoordinates.Ins.georeference.transform.GetComponentsInChildren<ObjectCtrl>();
                if (objCtrlArray != null && objCtrlArray.Length > 0)
                {
                    foreach (var item in objCtrlArray)
                    {
                        if (item.fileID == spaceId)
                        {
                            space = item.gameObject;
                            isObjectCtrlSpace = true;
                            break;
                        }
                    }
                }
            }
        }

        // Besides the CustomMapObjects check, spaces whose name without "(Clone)" appears in
        // GameStart.GroundModelNames get no ground.
        if (space != null && (space.GetComponent<CustomMapObjects>() == null || isEdit) &&
            !GameStart.GroundModelNames.Contains(space.name.Replace("(Clone)", "")))
        {
            Bounds boundsDefault = new Bounds(new Vector3(0, 1000, 0), Vector3.zero);
            Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
            Vector3 objPosition = Vector3.zero;

            // Each stored value must be a List<Bounds>. The first box seeds bounds and
            // objPosition, every box is merged into bounds, and objPosition follows the box with
            // the lowest centre. Example: boxes of size 2 at (0,5,0) and (4,1,0) merge to centre
            // (2,3,0) with size (6,6,2), and objPosition ends as (4,1,0).
            List<Bounds> boundsList = (List<Bounds>)CustomTileBoundsTable[spaceId];
            foreach (var item in boundsList)
            {
                // Seeding happens while the merged centre is still exactly zero, which holds for
                // the first box.
                if (bounds.center == Vector3.zero)
                {
                    bounds = item;
                    objPosition = item.center;
                    boundsDefault = item;
                }

                if (boundsDefault.center.y > item.center.y && boundsDefault.extents.y > item.extents.y)
                {
                    boundsDefault = item;
                }

                bounds.Encapsulate(item);

                if (item.center.y < objPosition.y)
                {
                    objPosition = item.center;
                }
            }

            Debugger.Log("bounds1:" + bounds);
            Debugger.Log("topCenter:" + objPosition);
            // Only the vertical centre changes: the merged footprint is moved to the space's world
            // height and keeps its size.
            bounds = new Bounds(new Vector3(bounds.center.x, space.transform.position.y, bounds.center.z), bounds.size);
            var vectors = GetBoundsAllPoints1(bounds);
            GameObject surface = new GameObject("CustomModleGround");
            surface.transform.parent = space.transform;
            // The surface is lowered 0.2 from the local position it took when parented.
            surface.transform.localPosition = new Vector3(
                surface.transform.localPosition.x,
                surface.transform.localPosition.y - 0.2f,
                surface.transform.localPosition.z);
            surface.AddComponent<CesiumGlobeAnchor>();
            var polyDrawer = surface.AddComponent<PolygonDrawer>();
            polyDrawer.vertices = new Vector3[] { vectors[4], vectors[5], vectors[6], vectors[7] };
            // Unlike AddSurfaceToSpace, this always uses the shared excluder material, whatever
            // isEdit is.
            polyDrawer.Draw(CesiumBoxExcluder.Instance.material);
            surface.AddComponent<CustomMapObjects>();
            surface.layer = 3;

            if (isObjectCtrlSpace)
            {
                StairCreater.AddBottomStairs(space.transform, CesiumBoxExcluder.Instance.stairPrefab);
            }

            // Edge lengths come in the same order as in AddSurfaceToSpace.
            return new float[] { Vector3.Distance(vectors[4], vectors[5]), Vector3.Distance(vectors[5], vectors[6]),
                Vector3.Distance(vectors[6], vectors[7]),Vector3.Distance(vectors[7], vectors[4]) };
        }
        return null;
    }

    public static float CalcECFDistanceBetweenTwoObjects(Transform obj1, Transform obj2)
    {
        float distance = 0;
        var globeAnchor1 = obj1.GetComponent<CesiumGlobeAnchor>();
        var globeAnchor2 = obj2.GetComponent<CesiumGlobeAnchor>();
        // Returns 0 when either object lacks a CesiumGlobeAnchor, the same value as for two
        // coincident anchors. Otherwise it returns the straight-line distance between their
        // Earth-centred, Earth-fixed positions converted to float.
        if (globeAnchor1 != null && globeAnchor2 != null)
        {
            distance = Vector3.Distance(new Vector3((float)globeAnchor1.positionGlobeFixed.x, (float)globeAnchor1.positionGlobeFixed.y, (float)globeAnchor1.positionGlobeFixed.z),
                    new Vector3((float)globeAnchor2.positionGlobeFixed.x, (float)globeAnchor2.positionGlobeFixed.y, (float)globeAnchor2.positionGlobeFixed.z));

        }
        return distance;
    }

    public static Hashtable customTileBounds = new Hashtable();
    /// <summary>
    /// AddGroundToSpace looks entries up by space id and casts each value to List&lt;Bounds&gt;.
    /// </summary>
    public static Hashtable CustomTileBoundsTable = new Hashtable();
    public static List<string> RemovedTiles = new List<string>();
    public static List<SpawnedCustomBuilding> spawnedCustomBuildings = new List<SpawnedCustomBuilding>();
    public static Dictionary<string, string> SpawnedPrefab = new Dictionary<string, string>();

    public static List<TileObjectEntity> TempRemovedTiles = new List<TileObjectEntity>();
}
