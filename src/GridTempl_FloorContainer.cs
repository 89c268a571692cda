/*
 * Keeps a square field of 5-unit grid template objects matched to a side length.
 * SetRow_ColumnLength sets both dimensions, and StartUpdateGridTemplates restarts a coroutine that
 * rebuilds the field. The coroutine destroys templates whose cell reaches past the edge and keeps
 * the rest. It then creates each missing cell from PutFloorOnGridMgr's prefab, one every 0.02 s,
 * keyed by its centre coordinates. At the end it hides gridTemplContainer, so SetGridContainer
 * must be called before an update runs.
 */
using System.Collections;
using System.Collections.Generic;
using MS;
using UnityEngine;
using Debug = Debugger;
//网格模板+网格地板容器
public class GridTempl_FloorContainer : MonoBehaviour
{
    public Transform gridTemplContainer;
    public Transform gridFloorContainer;
    /// <summary>
    /// Side of one square cell, in local units.
    /// </summary>
    private float gridLength = 5f;
    public float rowLength = 0f;
    public float columnLength = 0f;
    public Dictionary<string, GameObject> gridTemplatesDict = new Dictionary<string, GameObject>();
    public List<GameObject> gridTemplist = new List<GameObject>();
    public List<GameObject> floorModelsList = new List<GameObject>();

    public void SetGridContainer(Transform gridTemplate, Transform gridFloor)
    {
        gridTemplContainer = gridTemplate;
        gridFloorContainer = gridFloor;
    }

    public void SetRow_ColumnLength(float distance)
    {
        rowLength = distance;
        columnLength = distance;
    }

    /// <summary>
    /// 开始更新网格模板
    /// </summary>
    public void StartUpdateGridTemplates()
    {
        // Stopping by name before starting keeps a single update coroutine running. Both calls
        // must use the same string form.
        StopCoroutine("IEUpdateGridTemplates");
        StartCoroutine("IEUpdateGridTemplates");
    }

    /// <summary>
    /// 停止更新网格模板
    /// </summary>
    public void StopUpdateGridTemplates()
    {
        StopCoroutine("IEUpdateGridTemplates");
    }

    private IEnumerator IEUpdateGridTemplates()
    {
        yield return new WaitForSeconds(0f);
        // Truncating division: a length of 12 gives 2 cells covering 10 units, and the remaining 2
        // stay uncovered.
        int rowGridCount = (int)(rowLength / gridLength); //总层数
        int columnGridCount = (int)(columnLength / gridLength); //总列数

        //清理掉超出地板边缘的网格,并重找重建新字典和网格列表
        Dictionary<string, GameObject> tempDict = new Dictionary<string, GameObject>();
        gridTemplist.Clear();
        if (gridTemplatesDict.Count > 0)
        {
            foreach (KeyValuePair<string, GameObject> item in gridTemplatesDict)
            {
                string itemKey = item.Key;
                GameObject item_gridTemplatesGo = item.Value;
                // Entries whose object was already destroyed are dropped from the rebuilt
                // dictionary and list.
                if (item_gridTemplatesGo != null)
                {
                    float localPosX = item_gridTemplatesGo.transform.localPosition.x;
                    float localPosZ = item_gridTemplatesGo.transform.localPosition.z;
                    // A cell reaches from its centre out by 2.5. With a length of 10, the cell at
                    // 7.5 ends at 10 and is kept. After a shrink to 7 it is destroyed.
                    if (localPosX + gridLength / 2 > rowLength || localPosZ + gridLength / 2 > columnLength)
                    {
                        Destroy(item_gridTemplatesGo);
                    }
                    else
                    {
                        tempDict.Add(itemKey, item_gridTemplatesGo);
                        gridTemplist.Add(item_gridTemplatesGo);
                    }
                }
            }
        }

        gridTemplatesDict.Clear();
        gridTemplatesDict = tempDict;

        //创建新的网格
        for (int i = 0; i < rowGridCount; i++) //行
        {
            for (int j = 0; j < columnGridCount; j++) //列
            {
                float rowGridCenter = i * gridLength + gridLength / 2;
                float columnGridCenter = j * gridLength + gridLength / 2;
                // The key is the two centres joined by "×", for example "2.5×7.5". It also becomes
                // the object's name, and lookups depend on the same float-to-string formatting.
                string tempKey = rowGridCenter + "×" + columnGridCenter;
                if (!gridTemplatesDict.ContainsKey(tempKey))
                {
                    Vector3 localGridPos = new Vector3(rowGridCenter, 0, columnGridCenter);
                    GameObject tempGridGo = Instantiate(PutFloorOnGridMgr.Ins.gridTemplatePrefab);
                    Transform templatesContainerGo = null;
                    // New cells go under the manager's current template container if one is set,
                    // and under this transform otherwise.
                    if (PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer != null)
                    {
                        templatesContainerGo = PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer.gridTemplContainer;
                        tempGridGo.transform.parent = templatesContainerGo.transform;
                    }
                    else
                    {
                        tempGridGo.transform.parent = transform;
                    }

                    tempGridGo.transform.localPosition = localGridPos;
                    tempGridGo.transform.localEulerAngles = Vector3.zero;
                    tempGridGo.transform.localScale = Vector3.one;
                    tempGridGo.name = tempKey;
                    tempGridGo.tag = "GridTemplate";

                    gridTemplatesDict.Add(tempKey, tempGridGo);
                    gridTemplist.Add(tempGridGo);

                    // Because the loop yields here, StopUpdateGridTemplates can end it midway,
                    // leaving a partial grid and an active container.
                    yield return new WaitForSeconds(0.02f); //隔一段生成,避免内存峰值
                }
            }
        }

        // Reached only when the loop runs to completion.
        gridTemplContainer.gameObject.SetActive(false);
    }
}
