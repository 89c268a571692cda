/*
 * Moves an object to a spawn point found by a separate probe object. SetTrigDetecPos spawns a
 * TriggerDetection prefab, taken from the AssetMgr cache or loaded asynchronously through YooAsset
 * and then cached. The probe is placed at the requested x/z at height 9000 and receives this
 * component's range limits and target names. FixedUpdate waits until the probe reports
 * isCompleteDetect, then moves this object to the probe's position plus posYOffset, runs
 * tag-specific actions in the GROUND scene, turns on physics and the sphere colliders, and
 * destroys the probe. Awake keeps the rigidbody kinematic and gravity-free until then.
 */
using System;
using UnityEngine;
using YooAsset;
namespace MS
{
    public class SetBornPos : UnityEngine.MonoBehaviour
    {

        //设置角色重生碰撞体球半径
        public float CapColliderRadius = 2;
        /// <summary>
        /// Gates the placement in FixedUpdate; it is cleared after one placement and set again by
        /// the cached branch of SetTrigDetecPos.
        /// </summary>
        public bool isStartSetPos = true;

        #region 坐标信息
        //定义限制坐标的范围
        public bool isLimitedByLocalPos = true;
        public float minPosX = -200;
        public float maxPosX = 200;
        public float minPosZ = -200;
        public float maxPosZ = 200;
        #endregion

        //设置角色y轴坐标偏移(Coder为9.92/IOS为9.97)
        public float posYOffset = 0;

        //设置角色世界坐标限制
        public bool isLimitedByWorldPos;

        //设置扫描到目标物体名称
        public string[] triggerContainNames;

        //扫描到目标的对象所挂载的脚本
        private GameObject triggerDetectionObj;
        private Rigidbody rigbody;
        private SphereCollider[] sphereColliders;
        private TriggerDetection triggerDetection;

        /// <summary>
        /// The rigidbody is frozen so the object neither falls nor gets pushed before its spawn
        /// point is known.
        /// </summary>
        private void Awake()
        {
            rigbody = GetComponent<Rigidbody>();
            if (rigbody != null)
            {
                rigbody.useGravity = false;
                rigbody.isKinematic = true;
            }

            // These sphere colliders are enabled once placement completes.
            sphereColliders = GetComponents<SphereCollider>();
        }

        //设置散乱 设置物体位置
        public void SetTrigDetecPos(Vector3 pos)
        {
            string trigDetecName = "TriggerDetection";
            if (AssetMgr.Ins.assetObjsDict.ContainsKey(trigDetecName))
            {
                triggerDetectionObj = (GameObject)UnityEngine.Object.Instantiate(AssetMgr.Ins.assetObjsDict[trigDetecName]);
                triggerDetectionObj.name = trigDetecName;
                // The probe starts high above the target x/z at y = 9000.
                triggerDetectionObj.transform.position = new Vector3(pos.x, 9000, pos.z);
                // CapColliderRadius sets the probe's capsule radius.
                triggerDetectionObj.GetComponent<CapsuleCollider>().radius = CapColliderRadius;
                triggerDetection = triggerDetectionObj.GetComponent<TriggerDetection>();

                triggerDetection.isLimitedByLocalPos = isLimitedByLocalPos;
                triggerDetection.isLimitedByWorldPos = isLimitedByWorldPos;
                triggerDetection.minPosX = minPosX;
                triggerDetection.maxPosX = maxPosX;
                triggerDetection.minPosZ = minPosZ;
                triggerDetection.maxPosZ = maxPosZ;

                triggerDetection.triggerContainNames = triggerContainNames;

                isStartSetPos = true;
            }
            else
            {
                // Asynchronous branch. Unlike the cached branch, this callback does not set
                // isStartSetPos, so placement depends on its current value, which is true by
                // default.
                YooAssets.LoadAssetAsync<GameObject>(trigDetecName).Completed += (value) =>
                {
                    // The key is checked again because another load may have cached the same asset
                    // while this one was pending.
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(trigDetecName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(trigDetecName, value.AssetObject);
                    }
                    triggerDetectionObj = value.InstantiateSync();
                    triggerDetectionObj.name = trigDetecName;

                    triggerDetectionObj.transform.position = new Vector3(pos.x, 9000, pos.z);
                    triggerDetectionObj.GetComponent<CapsuleCollider>().radius = CapColliderRadius;
                    triggerDetection = triggerDetectionObj.GetComponent<TriggerDetection>();

                    triggerDetection.isLimitedByLocalPos = isLimitedByLocalPos;
                    triggerDetection.isLimitedByWorldPos = isLimitedByWorldPos;
                    triggerDetection.minPosX = minPosX;
                    triggerDetection.maxPosX = maxPosX;
                    triggerDetection.minPosZ = minPosZ;
                    triggerDetection.maxPosZ = maxPosZ;

                    triggerDetection.triggerContainNames = triggerContainNames;
                };
            }
        }

        void FixedUpdate()
        {
            // triggerDetection stays null until a probe exists, including while the asynchronous
            // load is pending.
            if (isStartSetPos && triggerDetection != null && triggerDetection.isCompleteDetect)
            {
                Vector3 currTriggerDetecPos = triggerDetectionObj.transform.position;
                // For example, a probe resting at y = 3.5 with posYOffset 0.4 puts this object at
                // y = 3.9.
                transform.position = new Vector3(currTriggerDetecPos.x, currTriggerDetecPos.y + posYOffset, currTriggerDetecPos.z);

                //激活选择确认车按钮
                EventMgr.Ins.ExecuteEvent(EventTypes.ActiveSelectCarConfirmBtn, true);

                // The UI and tag-specific steps run only when LocalData.currSceneName is "GROUND".
                if (LocalData.currSceneName == "GROUND")
                {
                    SingletonMono<UIMgr>.Ins.Close(UIType.UIStaticTip2D);

                    if (tag == "NPC")
                    {
                        LocalData.currTargetObj = gameObject;
                        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIDirectTip, "A wise man (NPC) is around this area.  Find the wise man, you'll be 1 step away from the treasure.");
                    }
                    if (tag == "Treasure" && NetData.isStartCreateCoins)
                    {
                        Debugger.Log("createCoins");
                        TreasureMgr.Ins.LoadCoins();
                    }
                    if (tag == "DemonstraHall")
                    {
                        // For a DemonstraHall the local player switches to walking, and the
                        // current player is set one unit above this object.
                        MathCalc.IsFlyMode = false;
                        PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().SwitchToWalkMode(); //地面动物设置为走 
                        LocalData.currPlayer.transform.position = transform.position + Vector3.up; //设置是实体角色落在demostra hall旁边
                    }
                }

                // NPCs stay kinematic without gravity, while every other tag gets gravity and full
                // physics.
                if (rigbody != null)
                {
                    if (tag == "NPC")
                    {
                        rigbody.useGravity = false;
                        rigbody.isKinematic = true; //npc贴地，禁止被建筑物体挤动
                    }
                    else
                    {
                        rigbody.useGravity = true;
                        rigbody.isKinematic = false;
                    }
                }

                if (sphereColliders.Length != 0)
                {
                    for (int i = 0; i < sphereColliders.Length; i++)
                    {
                        sphereColliders[i].enabled = true;
                    }
                }

                // The probe is destroyed and the flag cleared, so each SetTrigDetecPos call leads
                // to one placement.
                Destroy(triggerDetectionObj);
                isStartSetPos = false;
            }
        }
        #region 获取包围盒底部8个顶点坐标
        /*
        方法作用：获得包围盒底部四个角点及四条边中点的世界坐标。
        */
        private Vector3[] GetBoxColliderBottomVertexPositions(BoxCollider boxcollider)
        {
            // Indices 0–3 are the bottom corners in local order (+x,+z), (−x,+z), (−x,−z),
            // (+x,−z), converted to world space. Indices 4–7 are the midpoints of edges 0–1, 1–2,
            // 2–3 and 3–0. For example, center zero and size (2,2,2) give a local corner 0 of
            // (1,−1,1).
            Vector3[] vertices = new Vector3[8];
            vertices[0] = boxcollider.transform.TransformPoint(boxcollider.center + new Vector3(boxcollider.size.x, -boxcollider.size.y, boxcollider.size.z) * 0.5f);
            vertices[1] = boxcollider.transform.TransformPoint(boxcollider.center + new Vector3(-boxcollider.size.x, -boxcollider.size.y, boxcollider.size.z) * 0.5f);
            vertices[2] = boxcollider.transform.TransformPoint(boxcollider.center + new Vector3(-boxcollider.size.x, -boxcollider.size.y, -boxcollider.size.z) * 0.5f);
            vertices[3] = boxcollider.transform.TransformPoint(boxcollider.center + new Vector3(boxcollider.size.x, -boxcollider.size.y, -boxcollider.size.z) * 0.5f);
            //----------------------------------------------------------------------------------------
            vertices[4] = (vertices[0] + vertices[1]) / 2;
            vertices[5] = (vertices[1] + vertices[2]) / 2;
            vertices[6] = (vertices[2] + vertices[3]) / 2;
            vertices[7] = (vertices[3] + vertices[0]) / 2;
            return vertices;
        }
        #endregion 获取包围盒底部8个顶点坐标

        #region 获取坐标圆周等分点
        private Transform[] GetCoordinatesCircularBisectionPoints(Vector3 targetPos)
        {
            int sing = 24; //份数
            Transform[] circularPoss = new Transform[sing];
            // The constant converts degrees to radians; round(360/24) = 15°, so consecutive points
            // are about 0.2618 rad apart.
            double angle = 0.0174532925199433 * Math.Round(360.0 / sing);
            double x_0 = targetPos.x;
            double y_0 = targetPos.y;
            double z_0 = targetPos.z;
            int R = 2;
            for (int i = 0; i < sing; i++)
            {
                // Sine drives x and cosine drives z, so i = 0 lies at (x, z + 2) and i = 6 (90°)
                // at (x + 2, z), on a circle of radius 2 at the target's height.
                double x_1 = x_0 + R * Math.Sin(angle * i);
                double z_1 = z_0 + R * Math.Cos(angle * i);
                Vector3 pos = new Vector3((float)x_1, (float)y_0, (float)z_1);
                // Each point is a 0.1-scale cube parented to the probe, so triggerDetectionObj
                // must already exist.
                GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
                go.transform.parent = triggerDetectionObj.transform;
                go.transform.localScale = Vector3.one * 0.1f;
                go.transform.position = pos;
                circularPoss[i] = go.transform;
            }
            return circularPoss;
        }
        #endregion 获取坐标圆周等分点
    }
}
