/*
 * Lets the user paint floor tiles onto a grid laid over the selected space and erase them again.
 * FixedUpdate keeps one GridTempl_FloorContainer per spaceId, created on first use. It shows only
 * the current space's grid, keeps that grid aligned with the space's gridFloorRoot and restarts
 * the grid rebuild once the adjacent-corner distance has differed from the last applied value for
 * 0.5 s of accumulated ticks. Update raycasts from the mouse each frame, highlights the hovered
 * GridTemplate, and tints and moves the floor preview held in LocalData.currSelecFloorTemplObj. It
 * creates floors while the left button is held and, on right click, deletes a floor or drops the
 * preview. Both passes share currGridTempl_FloorContainer and the global selection in LocalData.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// @Function:      放置地板管理器
/// </summary>
namespace MS
{
    public class PutFloorOnGridMgr : Entity
    {
        //地板网格模板预设
        public GameObject gridTemplatePrefab;

        //网格模板更新当前时间
        private float maxUpdateTime = 0.5f;
        /// <summary>
        /// Time accumulated while the corner distance differs from the last applied one; it is
        /// reset to 0 after each rebuild, on a container switch and when nothing is selected.
        /// </summary>
        private float currUpdateTime = 0;
        //当前射线击中的临近角相距的最大距离
        private float currAdjacCornerDist = 0;
        //上一次射线击中的临近角相距的最大距离
        private float lastAdjacCornerDist = 0;

        //当前选择的场景模板
        private SpaceTemplate currSpaceTemplate = null;
        //当前射线击中的网格对象
        private GameObject currRaycastHitGridObj;
        //上一次射线击中的网格对象
        private GameObject lastRaycastHitGridObj = null;

        //当前场景地板与基底地板容器
        public GridTempl_FloorContainer currGridTempl_FloorContainer = null;
        //上一次当前场景地板与基底地板容器
        public GridTempl_FloorContainer lastGridTempl_FloorContainer = null;

        //场景地板&基底地板容器字典
        public Dictionary<string, GridTempl_FloorContainer> spaceFloorContainerDict = new Dictionary<string, GridTempl_FloorContainer>();

        //射线击中的网格集合
        private List<GridTemplate> raycastHitGridsList = new List<GridTemplate>();
        /// <summary>
        /// Resolved through Singleton, which finds an instance already placed in the scene and
        /// never creates one, so this is null if none exists.
        /// </summary>
        public static PutFloorOnGridMgr Ins
        {
            get { return Singleton<PutFloorOnGridMgr>.Ins; }
        }

        protected override void Update()
        {
            base.Update();

            // With no floor template held, the hovered grid's selector is hidden first; the
            // raycast below shows it again only if that grid already carries a floor.
            if (LocalData.currSelecFloorTemplObj == null && currRaycastHitGridObj != null)
            {
                currRaycastHitGridObj.GetComponent<GridTemplate>().ShowOrHideSelectorSquare(false);
            }

            #region 射线击中地板模板
            Ray ray_mouse = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
            // Inverting the OR of the four bits makes the ray test every layer except 8, 17, 18
            // and 24.
            LayerMask layerMask_Gridtemplate = ~((1 << 8) | (1 << 17) | (1 << 18) | (1 << 24));
            if (Physics.Raycast(ray_mouse, out RaycastHit hitMouse, Mathf.Infinity, layerMask_Gridtemplate))
            {
                // If the nearest collider hit is not a grid, the else branch treats the frame as
                // "off grid": the preview turns red and all collected selectors are hidden.
                if (hitMouse.collider.tag == "GridTemplate")
                {
                    GridTemplate gridTempl = hitMouse.collider.GetComponent<GridTemplate>();

                    if (LocalData.currSelecFloorTemplObj != null)
                    {
                        GameObject floorObj = LocalData.currSelecFloorTemplObj.GetComponent<FloorCtrl>().childObj;
                        // Over a grid the preview is tinted light blue at alpha 150/255 (about
                        // 0.59); off a grid it gets red at the same alpha.
                        Color floorColor = new Color(196f / 255f, 230f / 255f, 1f, 150f / 255f);
                        floorObj.GetComponent<MeshRenderer>().material.SetColor("_Color", floorColor);

                        gridTempl.ShowOrHideSelectorSquare(true);
                    }
                    else
                    {
                        if (gridTempl.floorModelObj != null)
                        {
                            gridTempl.ShowOrHideSelectorSquare(true);
                        }
                    }

                    // Each grid hovered since the last mouse release is gathered once in
                    // raycastHitGridsList, so its selector and createIndex can be reset later.
                    currRaycastHitGridObj = hitMouse.collider.gameObject;

                    if (!raycastHitGridsList.Contains(gridTempl))
                    {
                        raycastHitGridsList.Add(gridTempl);
                    }
                }
                else
                {
                    if (LocalData.currSelecFloorTemplObj != null)
                    {
                        GameObject floorObj = LocalData.currSelecFloorTemplObj.GetComponent<FloorCtrl>().childObj;
                        Color floorColor = new Color(Color.red.r, Color.red.g, Color.red.b, 150f / 255f);
                        floorObj.GetComponent<MeshRenderer>().material.SetColor("_Color", floorColor);

                    }

                    if (currRaycastHitGridObj != null)
                    {
                        currRaycastHitGridObj = null;
                    }

                    if (raycastHitGridsList.Count > 0)
                    {
                        for (int i = 0; i < raycastHitGridsList.Count; i++)
                        {
                            // Null check because a collected grid may have been destroyed since it
                            // was hovered.
                            if (raycastHitGridsList[i] != null)
                            {
                                raycastHitGridsList[i].ShowOrHideSelectorSquare(false);
                            }
                        }
                    }

                }

                if (LocalData.currSelecFloorTemplObj != null)
                {
                    if (LocalData.currSelectedObj == null)
                    {
                        LocalData.currSelecFloorTemplObj.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        // The preview scale is the inverse of the selected object's x scale; for
                        // example, a space scaled 2 gives a preview scale of 0.5.
                        LocalData.currSelecFloorTemplObj.transform.localScale = Vector3.one * (1 / LocalData.currSelectedObj.transform.localScale.x);
                    }
                    // The preview floats 0.2 units above the hit point.
                    LocalData.currSelecFloorTemplObj.transform.position = hitMouse.point + Vector3.up * 0.2f;
                }
            }
            else
            {
                if (currRaycastHitGridObj != null)
                {
                    currRaycastHitGridObj = null;
                }

                if (raycastHitGridsList.Count > 0)
                {
                    for (int i = 0; i < raycastHitGridsList.Count; i++)
                    {
                        if (raycastHitGridsList[i] != null)
                        {
                            raycastHitGridsList[i].ShowOrHideSelectorSquare(false);
                        }
                    }
                }

                if (LocalData.currSelecFloorTemplObj != null)
                {
                    // When the ray hits nothing, the preview is hidden by scaling it to zero
                    // rather than by deactivating it, so it reappears on the next hit.
                    LocalData.currSelecFloorTemplObj.transform.localScale = Vector3.zero;
                }
            }
            #endregion

            lastRaycastHitGridObj = currRaycastHitGridObj;

            #region 点击创建地板&移除相应地板
            // GetMouseButton stays true every frame while the button is held, so
            // CreateFloorMatAndModel(Press) runs repeatedly on whichever grid is hovered;
            // createIndex is reset on release below.
            if (Input.GetMouseButton(0))//左键点击创建地板
            {
                if (lastRaycastHitGridObj != null && lastRaycastHitGridObj != currRaycastHitGridObj)
                {
                    lastRaycastHitGridObj.GetComponent<GridTemplate>().createIndex = 0;
                }

                if (currRaycastHitGridObj != null)
                {
                    currRaycastHitGridObj.GetComponent<GridTemplate>().CreateFloorMatAndModel(CreateFloorModelType.Press);
                }
            }

            // A right click first cancels a held preview, destroying it and unticking the active
            // UI toggle; only when no preview is held does it delete the hovered grid's floor.
            if (Input.GetMouseButtonDown(1))//右键点击移除相应地板
            {
                if (LocalData.currSelecFloorTemplObj != null)
                {
                    UnityEngine.Object.Destroy(LocalData.currSelecFloorTemplObj);
                    LocalData.currSelecFloorTemplObj = null;

                    if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>() != null)
                    {
                        if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().setGridFloor.currAvtiveToggle != null)
                        {
                            SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().setGridFloor.currAvtiveToggle.isOn = false;
                            SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>().setGridFloor.currAvtiveToggle = null;
                        }
                    }
                }
                else
                {
                    if (currRaycastHitGridObj != null)
                    {
                        GridTemplate currGridTempl = currRaycastHitGridObj.GetComponent<GridTemplate>();
                        if (currGridTempl.floorModelObj == null)
                        {
                            // Returning here ends this Update call, so the button-release block
                            // below does not run in this frame.
                            return;
                        }

                        GameObject floorObj = currGridTempl.floorModelObj;
                        if (currGridTempl_FloorContainer != null)
                        {
                            // The floor is taken out of the current container's list before it is
                            // destroyed, so the list does not keep a destroyed object.
                            if (currGridTempl_FloorContainer.floorModelsList.Contains(floorObj))
                            {
                                currGridTempl_FloorContainer.floorModelsList.Remove(floorObj);
                            }
                        }

                        UnityEngine.Object.Destroy(floorObj);
                        currGridTempl.floorModelObj = null;
                    }
                }
            }

            // Releasing either button resets createIndex on every collected grid and clears the
            // list, so the next press starts from index 0.
            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))//左键&右键松开
            {
                if (raycastHitGridsList.Count > 0)
                {
                    for (int i = 0; i < raycastHitGridsList.Count; i++)
                    {
                        raycastHitGridsList[i].createIndex = 0;
                    }
                }

                raycastHitGridsList.Clear();
            }
            #endregion
        }

        /// <summary>
        /// Each physics tick works out which space's grid container is active and keeps it
        /// positioned, shown and rebuilt as needed.
        /// </summary>
        protected override void FixedUpdate()
        {
            base.FixedUpdate();

            // With nothing selected, all timing resets, the current grid is stopped and hidden,
            // and both current and last containers are forgotten.
            if (LocalData.currSelectedObj == null)
            {
                currSpaceTemplate = null;

                currUpdateTime = 0;
                currAdjacCornerDist = 0;
                lastAdjacCornerDist = 0;

                if (currGridTempl_FloorContainer != null)
                {
                    GameObject gridTemplatContainer = currGridTempl_FloorContainer.gridTemplContainer.gameObject;

                    if (gridTemplatContainer.activeSelf)
                    {
                        currGridTempl_FloorContainer.StopUpdateGridTemplates();

                        gridTemplatContainer.gameObject.SetActive(false);
                    }
                }
                currGridTempl_FloorContainer = null;
                lastGridTempl_FloorContainer = null;

                return;
            }

            // A selection that is not a Space only clears currSpaceTemplate; containers keep their
            // current visibility.
            if (LocalData.currSelectedObj.tag != "Space")
            {
                currSpaceTemplate = null;
                return;
            }


            currSpaceTemplate = LocalData.currSelectedObj.GetComponent<SpaceTemplate>();

            // A space without a gridFloorRoot has no grid to show, so the previously active
            // container is hidden.
            if (currSpaceTemplate.gridFloorRoot == null)
            {
                if (lastGridTempl_FloorContainer != null)
                {
                    GameObject currGridTemplateContainer = lastGridTempl_FloorContainer.gridTemplContainer.gameObject;

                    if (currGridTemplateContainer.activeSelf)
                    {
                        currGridTempl_FloorContainer.StopUpdateGridTemplates();

                        currGridTemplateContainer.gameObject.SetActive(false);
                    }
                }

                currSpaceTemplate = null;
                return;
            }

            var currGridFloorRoot = currSpaceTemplate.gridFloorRoot;

            // The container follows the root even when the UI checks below return early, so it
            // stays aligned while the panel is closed.
            if (currGridTempl_FloorContainer != null)
            {
                currGridTempl_FloorContainer.transform.position = currGridFloorRoot.transform.position;
                currGridTempl_FloorContainer.transform.eulerAngles = currGridFloorRoot.transform.eulerAngles;
            }

            if (SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>() == null)
            {
                return;
            }

            UISetSpaceGoData ui_SetSpaceGODataPanel = SingletonMono<UIMgr>.Ins.GetUI<UISetSpaceGoData>();
            // The grid is only driven while the UISetSpaceGoData panel is open, its floor section
            // is active and the grid-floor toggle is on; turning the toggle off hides the current
            // grid.
            if (ui_SetSpaceGODataPanel.spaceGoData.setFloorObj.activeSelf == false)
            {
                return;
            }

            if (ui_SetSpaceGODataPanel.spaceGoData.toggleSetGridFloor.isOn == false)
            {
                if(currGridTempl_FloorContainer != null)
                {
                    currGridTempl_FloorContainer.gridTemplContainer.gameObject.SetActive(false);
                }
                return;
            }

            #region 生成管理容器
            string spaceId = currSpaceTemplate.spaceId;

            // The first time a spaceId is seen, a GameObject named after it is created under this
            // manager. It has two children, GridTemplateContainer and GridFloorContainer, which
            // are handed to the new container through SetGridContainer.
            if (spaceFloorContainerDict.ContainsKey(spaceId) == false)
            {
                GameObject spaceFC = new GameObject(spaceId);
                spaceFC.transform.parent = transform;
                spaceFC.transform.localScale = Vector3.one;

                GridTempl_FloorContainer gt_fc = spaceFC.AddComponent<GridTempl_FloorContainer>();

                GameObject gridTemplPool = new GameObject("GridTemplateContainer");
                gridTemplPool.transform.parent = spaceFC.transform;
                gridTemplPool.transform.position = Vector3.zero;
                gridTemplPool.transform.localEulerAngles = Vector3.zero;
                gridTemplPool.transform.localScale = Vector3.one;

                GameObject floorPool = new GameObject("GridFloorContainer");
                floorPool.transform.parent = spaceFC.transform;
                floorPool.transform.position = Vector3.zero;
                floorPool.transform.localEulerAngles = Vector3.zero;
                floorPool.transform.localScale = Vector3.one;

                gt_fc.SetGridContainer(gridTemplPool.transform, floorPool.transform);

                spaceFloorContainerDict.Add(spaceId, gt_fc);
            }
            #endregion

            #region 对字典关于场景ID之外的容器进行处理
            // Any other space's grid that is still active is stopped and hidden, and timing
            // restarts so the new space waits the full delay.
            foreach (KeyValuePair<string, GridTempl_FloorContainer> item in spaceFloorContainerDict)
            {
                string key = item.Key;
                GridTempl_FloorContainer gtFc = item.Value;
                if (!key.Equals(spaceId))
                {
                    if (gtFc.gridTemplContainer.gameObject.activeSelf)
                    {
                        gtFc.StopUpdateGridTemplates();

                        currUpdateTime = 0;
                        currAdjacCornerDist = 0;
                        lastAdjacCornerDist = 0;

                        gtFc.gridTemplContainer.gameObject.SetActive(false);
                    }
                }
            }
            #endregion

            currGridTempl_FloorContainer = spaceFloorContainerDict[spaceId];

            // Switching spaces between ticks stops the previous container's rebuild and restarts
            // timing.
            if (lastGridTempl_FloorContainer != null && lastGridTempl_FloorContainer != currGridTempl_FloorContainer)
            {
                lastGridTempl_FloorContainer.StopUpdateGridTemplates();

                currUpdateTime = 0;
                currAdjacCornerDist = 0;
                lastAdjacCornerDist = 0;
            }

            GameObject currGridTemplateContainer2 = currGridTempl_FloorContainer.gridTemplContainer.gameObject;

            if (currGridTemplateContainer2.activeSelf == false)
            {
                currGridTemplateContainer2.gameObject.SetActive(true);
            }

            currGridTempl_FloorContainer.transform.position = currGridFloorRoot.transform.position;
            currGridTempl_FloorContainer.transform.eulerAngles = currGridFloorRoot.transform.eulerAngles;

            // A corner distance of 10, for example, becomes 10.01; it is passed to
            // SetRow_ColumnLength on every tick, and only the rebuild below is delayed.
            currAdjacCornerDist = currGridFloorRoot.GetAdjacCornerDistance() + 0.01f;
            currGridTempl_FloorContainer.SetRow_ColumnLength(currAdjacCornerDist);

            // The rebuild is debounced. The timer grows only while the distance differs from the
            // last applied value. With a 0.02 s fixed step it fires after 25 such ticks, and
            // during continuous resizing it keeps firing about every 0.5 s. Because
            // lastAdjacCornerDist starts at 0, a newly shown grid is also rebuilt after the first
            // 0.5 s.
            if (lastAdjacCornerDist != currAdjacCornerDist)
            {
                currUpdateTime += Time.deltaTime;

                if (currUpdateTime >= maxUpdateTime)
                {
                    //开启协同计算rowPoints和columnPoints
                    currGridTempl_FloorContainer.StartUpdateGridTemplates();

                    lastAdjacCornerDist = currAdjacCornerDist;

                    currUpdateTime = 0;

                    Debugger.Log("currAdjacCornerDist====="+ currAdjacCornerDist);
                    Debugger.Log("currGridTempl_FloorContainer name====="+ currGridTempl_FloorContainer.name);
                }
            }

            // Remembered so that the next tick can detect a change of space.
            lastGridTempl_FloorContainer = currGridTempl_FloorContainer;
        }
    }
}
