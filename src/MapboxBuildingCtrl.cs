/*
 * Decides whether a spawned building stays visible by raycasting against ground and water. One
 * second after each enable, a coroutine makes any MeshCollider convex and turns on detection.
 * Update then casts one ray down to find the ground and one ray up to collect building bottom
 * points. It hides the object if it stands on water or its bottom floats above the ground.
 * OnDisable clears the cached state so the check runs again on the next enable.
 */
using Mapbox.Unity.Map;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapboxBuildingCtrl : MonoBehaviour
{
    private bool isStartRayDetect = false;
    /// <summary>
    /// Vector3.zero means no ground has been found yet, so a ground hit exactly at the origin
    /// counts as missing.
    /// </summary>
    Vector3 groundPointPos = Vector3.zero;
    Dictionary<GameObject,Vector3> buildingsBottomPointPosDict = new Dictionary<GameObject, Vector3>();
    void OnEnable()
    {
        //开始检测
        StopCoroutine("IERayDetectHeight");
        StartCoroutine("IERayDetectHeight");
    }
    
    void OnDisable()
    {
        groundPointPos = Vector3.zero;
        buildingsBottomPointPosDict.Clear();
        isStartRayDetect = false;
    }
    IEnumerator IERayDetectHeight()
    {
        yield return new WaitForSeconds(1f);
        isStartRayDetect = true;
        MeshCollider meshCollider = GetComponent<MeshCollider>();
        if(meshCollider != null)
        {
            meshCollider.convex = true;
        }
        
    }
    void Update()
    {
        if(isStartRayDetect)
        {
            Ray ray = new Ray(transform.position + Vector3.up * 10000, -Vector3.up);
            Debug.DrawRay(ray.origin, -Vector3.up * 10000, Color.red); // 绘制射线，便于调试
            RaycastHit hit;
            // The downward ray only sees layers 0 and 4; a hit whose tag contains neither "Water"
            // nor "Groud" leaves the ground point unchanged but still runs the bottom check.
            LayerMask layerMask = (1 << 0) | (1 << 4);
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity,layerMask))
            {
                if(hit.collider.tag.Contains("Water"))
                {
                    gameObject.SetActive(false);
                    isStartRayDetect = false;
                    return;
                }
                else if(hit.collider.tag.Contains("Groud"))
                {
                    groundPointPos = hit.point;
                }

                // Starts 1000 units below and points up through layer 10, storing the first
                // recorded hit point for each building collider; later hits on a building already
                // stored are ignored.
                Ray ray2 = new Ray(transform.position - Vector3.up * 1000, Vector3.up);
                Debug.DrawRay(ray2.origin, Vector3.up * 10000, Color.red); // 绘制射线，便于调试
                LayerMask layerMask2 = 1 << 10;
                RaycastHit[] hitAll = Physics.RaycastAll(ray2, float.PositiveInfinity,layerMask2);
                
                if(hitAll.Length > 0)
                {
                    for (int i = 0; i < hitAll.Length; i++)
                    {
                        if(!buildingsBottomPointPosDict.ContainsKey(hitAll[i].collider.gameObject))
                        {
                            buildingsBottomPointPosDict.Add(hitAll[i].collider.gameObject, hitAll[i].point);
                        }
                    }
                }

                if(groundPointPos != Vector3.zero && buildingsBottomPointPosDict.Count > 0)
                {
                    foreach (KeyValuePair<GameObject, Vector3> item in buildingsBottomPointPosDict)
                    {
                        GameObject obj = item.Key;
                        Vector3 bottomPoint = item.Value;
                        if(gameObject == obj)
                        {
                            float currDistance = Mathf.Abs(bottomPoint.y - groundPointPos.y);
                            // Example: a bottom at y 3.2 over ground at 2.5 differs by 0.7, above
                            // the 0.5 margin, so the building hides; a bottom at 2.8 (gap 0.3)
                            // keeps it and stops detection.
                            if(bottomPoint.y > groundPointPos.y && currDistance > 0.5f)
                            {
                                //建筑底部高度大于地面高度，说明是藏在地里面的，则隐藏
                                gameObject.SetActive(false);
                                return;
                            }
                            else
                            {
                                isStartRayDetect = false;
                            }
                        }
                        else
                        {
                                // An entry for any other building also ends detection after this
                                // frame; the loop keeps going, so this object's own entry can
                                // still hide it.
                                isStartRayDetect = false;
                        }
                    }
                }
                
            }
        }
    }
}
