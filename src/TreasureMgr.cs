/*
 * Manages the treasure-hunt objects in the scene: the server treasure box, the old-man guide, the
 * key, coin pickups and celebration particles, plus the camera moves that frame them. Server
 * requests run as TreasureResourceRetriver coroutines. Their results come back either as direct
 * callbacks or through the VisitTreasureResourceEnd event, which SrvRequester1_VisitSrvResourceEnd
 * dispatches on the Information string. The box instance lives in NetData.serverTreasureBoxObj,
 * shared with other code, while circlePointsPosList is a scratch list that old-man, coin and
 * celebration placement each clear and refill. LookAtNPC_OldMan or SelectTool saves the camera
 * pose into LocalData, and CamReFollowPlayer restores it, so one of the first two must run before
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Mapbox.Utils;
using Mapbox.Unity.Utilities;
using MS;
using ThirdPersonCamera;
using UnityEngine;
using UnityEngine.Networking;
using Random = UnityEngine.Random;
public class TreasureMgr : Entity
{
    /// <summary>
    /// Lower and upper bounds, in world units, for how far the ground treasure box is placed from
    /// the player in SetTreasureModelsByTip.
    /// </summary>
    private float minDistance = 200f;
    private float maxDistance = 2000f;
    private GameObject oldManObj;
    [HideInInspector]
    public GameObject keyObj;
    public GameObject triggerDetecParObj;
    public GameObject coinsParObj;
    public GameObject effectParObj;
    private GameObject treasureBoxObj;
    /// <summary>
    /// Scratch list of ring positions, replaced wholesale by SetOldManBornPos, LoadCelebrateEffect
    /// and IECreateCoins, so its contents are only meaningful right after one of those calls.
    /// </summary>
    private List<Vector3> circlePointsPosList = new List<Vector3>();
    /// <summary>
    /// Count of coins created so far in the current IECreateCoins run; the coin just created uses
    /// the ring point at coinPosIndex - 1.
    /// </summary>
    private int coinPosIndex;

    /// <summary>
    /// Shortcut to the shared instance held by Singleton&lt;TreasureMgr&gt;, which other code uses
    /// instead of a scene reference.
    /// </summary>
    public static TreasureMgr Ins => Singleton<TreasureMgr>.Ins;

    /// <summary>
    /// Destroys every child of this manager, which includes the server box and any marker cubes
    /// parented here. Unity's Destroy is deferred to the end of the frame, so childCount stays
    /// constant during the loop and every index is still valid.
    /// </summary>
    public void DestroyAllTreasureBox()
    {
        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
    /// <summary>
    /// Turns every Collider on the server box on or off together; it does nothing when no box has
    /// been created yet.
    /// </summary>
    public void SetServerTreasTrigger(bool isActive)
    {
        if (NetData.serverTreasureBoxObj == null)
        {
            return;
        }

        Collider[] colliders = NetData.serverTreasureBoxObj.GetComponents<Collider>();
        if (colliders.Length > 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = isActive;
            }
        }
    }

    /// <summary>
    /// Loads the box prefab by name asynchronously; the placement happens in
    /// LoadTreasureCompletedCallBack.
    /// </summary>
    private void LoadTreasureBox()
    {
        string resName = "TreasureBoxItem";
        AssetMgr.Ins.LoadAsset<GameObject>(resName, LoadTreasureCompletedCallBack);
    }
    private void LoadTreasureCompletedCallBack(Object assetObj)
    {
        NetData.serverTreasureBoxObj = GameObject.Instantiate(assetObj as GameObject);
        NetData.serverTreasureBoxObj.name = assetObj.name;
        NetData.serverTreasureBoxObj.transform.parent = transform;
        // The int overload of Random.Range excludes its maximum, so x and z fall in -100..99, and
        // y is fixed at 50 before the position is handed to SetBornPos.
        Vector3 boxPos = new Vector3(Random.Range(-100,100), 50, Random.Range(-100, 100));
        var setRandomPos = NetData.serverTreasureBoxObj.GetComponent<SetBornPos>();
        setRandomPos.SetTrigDetecPos(boxPos);

    }

    private string currentSummaryId = "";
    /// <summary>
    /// Moves the effect parent to the player and spawns scene-specific particles under it; scenes
    /// other than GROUND and WATER only move the parent.
    /// </summary>
    public void LoadCelebrateEffect()
    {
        var playerObj = LocalData.currPlayer;
        effectParObj.transform.position = playerObj.transform.position;
        circlePointsPosList.Clear();
        if (LocalData.currSceneName == "GROUND" )
        {

            // Requests six points on a radius-2 ring around the effect parent, one for each
            // confetti fountain below. Indexes 0 to 5 rely on the list holding those six points.
            circlePointsPosList = ToolMgr.Ins.SetFullCirclePointsPos(effectParObj.transform, 2f, 6);
            AssetMgr.Ins.LoadParticle("ConfettiFountain1", effectParObj.transform, circlePointsPosList[0],
                Vector3.one, false, 0);
            AssetMgr.Ins.LoadParticle("ConfettiFountain2", effectParObj.transform, circlePointsPosList[1],
                                              Vector3.one, false, 0);
            AssetMgr.Ins.LoadParticle("ConfettiFountain3", effectParObj.transform, circlePointsPosList[2],
                                              Vector3.one, false, 0);
            AssetMgr.Ins.LoadParticle("ConfettiFountain4", effectParObj.transform, circlePointsPosList[3],
                                              Vector3.one, false, 0);
            AssetMgr.Ins.LoadParticle("ConfettiFountain5", effectParObj.transform, circlePointsPosList[4],
                                              Vector3.one, false, 0);
            AssetMgr.Ins.LoadParticle("ConfettiFountain6", effectParObj.transform, circlePointsPosList[5],
                                              Vector3.one, false, 0);

        }

        if (LocalData.currSceneName == "WATER")
        {
            // On water both balloon effects spawn at the parent's own position rather than on a
            // ring.
            AssetMgr.Ins.LoadParticle("BalloonLoopPoppingMix", effectParObj.transform, effectParObj.transform.position,
                                              Vector3.one, false, 0);
            AssetMgr.Ins.LoadParticle("BalloonLoopShrinkOutMix", effectParObj.transform, effectParObj.transform.position,
                                              Vector3.one, false, 0);
        }

    }

    /// <summary>
    /// Clears the spawned particles. As in DestroyAllTreasureBox, deferred Destroy keeps childCount
    /// fixed while the loop runs.
    /// </summary>
    public void DestroyCelebrateEffect()
    {
        if (effectParObj.transform.childCount > 0)
        {
            for (int i = 0; i < effectParObj.transform.childCount; i++)
            {
                Destroy(effectParObj.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Saves the camera's local pose so CamReFollowPlayer can restore it, then disables both camera
    /// controllers so they cannot fight the tweens. Requires oldManObj to have been created by
    /// LoadOldMan's callback.
    /// </summary>
    public void LookAtNPC_OldMan()
    {
        LocalData.camMainLastEuler = Camera.main.transform.localEulerAngles;
        LocalData.camMainLastPos = Camera.main.transform.localPosition;
        Camera.main.GetComponent<CameraController>().enabled = false;
        Camera.main.GetComponent<FreeForm>().enabled = false;

        // Over one second the camera moves to just beside, above and in front of the old man.
        // Example: an old man at (10, 0, 20) sends the camera to (9.95, 0.8, 19.4), looking at
        // (10, 0.55, 20).
        Camera.main.transform.DOMove(new Vector3(oldManObj.transform.position.x - 0.05f,
            +oldManObj.transform.position.y + 0.8f, oldManObj.transform.position.z - 0.6f), 1f);
        Camera.main.transform.DODynamicLookAt(oldManObj.transform.position + Vector3.up * 0.55f, 1f);
    }

    /// <summary>
    /// Only acts when a visible key exists. The key flies to chest height of the player while
    /// shrinking to zero over one second.
    /// </summary>
    public void KeyMoveToPlayer()
    {
        if (keyObj != null && keyObj.activeSelf)
        {
            // Unparenting from the camera stops the key following camera motion, so the DOMove
            // target stays fixed in world space.
            keyObj.transform.parent = null;
            keyObj.transform.DOMove(LocalData.currPlayer.transform.position + Vector3.up * 0.7f, 1f);
            keyObj.transform.DOScale(Vector3.zero, 1f).OnComplete(() =>
            {
                // Clearing keyObj after destruction lets LoadKey, which returns early while keyObj
                // is set, load a new key later.
                Destroy(keyObj);
                keyObj = null;
            });
        }
    }

    /// <summary>
    /// Tweens the camera back to the local pose saved earlier. Once the rotation tween ends,
    /// control returns to the player.
    /// </summary>
    public void CamReFollowPlayer()
    {
        Camera.main.transform.DOLocalMove(LocalData.camMainLastPos, 1f);
        Camera.main.transform.DOLocalRotate(LocalData.camMainLastEuler, 1f).OnComplete(() =>
        {
            PlayerRolesMaster.Ins.WhetherCanCtrlPlayer(true);
            // When the ground treasure hunt has already started, no guide tip is shown.
            if (LocalData.isStartGroundTreasHunt==true)
            {
                return;
            }
            // Opens the direction tip only when it does not exist yet or is hidden, so an already
            // visible tip is not reopened.
            if (SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>() == null)
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIDirectTip, "A wise man (NPC) is around this area.  Find the wise man, you'll be 1 step away from the treasure.");
            }
            else
            {
                if(SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>().gameObject.activeSelf==false)
                {
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIDirectTip, "A wise man (NPC) is around this area.  Find the wise man, you'll be 1 step away from the treasure.");

                }
            }

        });

    }

    /// <summary>
    /// Destroys the key without clearing the field. Unity's overloaded null check reports a
    /// destroyed object as null after the frame ends, which is what LoadKey tests.
    /// </summary>
    public void DestroyKey()
    {
        if (keyObj != null)
        {
            Destroy(keyObj);
        }
    }


    /// <summary>
    /// Resets the quest flags and removes any previous old man before loading a new one, so at most
    /// one instance is kept in oldManObj.
    /// </summary>
    public void LoadOldMan()
    {
        LocalData.isStartAnswerQuest = false;
        LocalData.isCompleteAnswerQuest = false;
        if (oldManObj!=null)
        {
            Destroy(oldManObj);
        }
        string resName = "OldMan";

        AssetMgr.Ins.LoadAsset<GameObject>(resName, LoadOldManCompletedCallBack);
    }

    private void LoadOldManCompletedCallBack(Object assetObj)
    {

        oldManObj = GameObject.Instantiate(assetObj as GameObject);
        oldManObj.name = assetObj.name;
        // The position comes from a random point on a 100-unit ring around the player. The same
        // vector is written to the transform and passed to SetBornPos.
        var bornPos = SetOldManBornPos(100f);
        oldManObj.transform.position = bornPos;
        oldManObj.GetComponent<SetBornPos>().SetTrigDetecPos(bornPos);
    }

    /// <summary>
    /// Builds a ring of 72 points around the current player at the given radius and picks one at
    /// random. The int Random.Range keeps the index within 0..Count-1.
    /// </summary>
    private Vector3 SetOldManBornPos(float radius)
    {
        int pointNum = 72;
        Vector3 bornPos = Vector3.zero;
        var currPlayer = PlayerRolesMaster.Ins.GetCurrPlayer();
        circlePointsPosList.Clear();

        circlePointsPosList = ToolMgr.Ins.SetFullCirclePointsPos(currPlayer, radius, pointNum);
        int randomIndex = Random.Range(0, circlePointsPosList.Count);
        // Only x and z of the ring point are kept; y is set to -1000 before the caller hands the
        // position to SetBornPos.
        bornPos = new Vector3(circlePointsPosList[randomIndex].x, -1000f, circlePointsPosList[randomIndex].z);

        return bornPos;
    }


    /// <summary>
    /// Starts the box-opening sequence, and only if a server box exists. The camera pose is saved
    /// for CamReFollowPlayer, and the controllers are disabled so the tweens have sole control.
    /// </summary>
    public void SelectTool(string toolName)
    {
        if (NetData.serverTreasureBoxObj != null)
        {
            LocalData.isOpenTreasure = true;

            Camera.main.GetComponent<CameraController>().enabled = false;
            Camera.main.GetComponent<FreeForm>().enabled = false;
            LocalData.camMainLastEuler = Camera.main.transform.localEulerAngles;
            LocalData.camMainLastPos = Camera.main.transform.localPosition;
            var treasureObj = NetData.serverTreasureBoxObj;
            // The camera target is offset from the box's local position. Example: a box at local
            // (10, 0, 5) sends the camera to (9, 1, 6).
            Vector3 vec3 = new Vector3(treasureObj.transform.localPosition.x - 1f, treasureObj.transform.localPosition.y + 1f, treasureObj.transform.localPosition.z + 1f);
            Camera.main.transform.DOMove(vec3, 1f);
            Vector3 targetPos = treasureObj.transform.position;
            Camera.main.transform.DODynamicLookAt(targetPos, 1f).OnComplete(() =>
            {
                
                // The tool prefab named by toolName is loaded only after the look-at tween
                // completes, so the tool appears once the camera faces the box.
                AssetMgr.Ins.LoadAsset<GameObject>(toolName, LoadToolCompletedCallBack);
            });


        }
    }



    public void LoadUnderWaterTreasureBox()
    {
    }


    /// <summary>
    /// Spawns the tool, starts its opening animation, parents it to the server box and places it at
    /// the camera's position. NetData.serverTreasureBoxObj must still exist when this runs.
    /// </summary>
    private void LoadToolCompletedCallBack(Object assetObj)
    {
        GameObject obj = GameObject.Instantiate(assetObj as GameObject);
        obj.name = assetObj.name;
        var treaTool = obj.GetComponent<TreasureTool>();
        treaTool.PlayOpenTreasureAnim();
        obj.transform.parent = NetData.serverTreasureBoxObj.transform;
        obj.transform.position = Camera.main.transform.position;
    }

    /// <summary>
    /// Enables or disables the old man's SphereCollider to match the flag; does nothing when no old
    /// man is loaded.
    /// </summary>
    public void SetNPC_OldManTrigger(bool isActiveTrigger)
    {
        if (oldManObj != null)
        {

            if (isActiveTrigger == true)
            {
                oldManObj.GetComponent<SphereCollider>().enabled = true;

            }
            else
            {
                oldManObj.GetComponent<SphereCollider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Runs each frame on the GROUND scene only, and only while the treasure hunt has not started.
    /// It drives or closes the direction tip depending on whether the current target is the old
    /// man.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (LocalData.currSceneName == "GROUND")
        {
            if (LocalData.isStartGroundTreasHunt == true)
            {
                return;
            }
            if (LocalData.currTargetObj != null && LocalData.currTargetObj== oldManObj)
            {
                if (LocalData.isStartAnswerQuest==false)
                {
                    float currDis = Vector3.Distance(LocalData.currPlayer.position, oldManObj.gameObject.transform.position);
                    // Counts up as the player nears the guide: 50 at distance 0, 0 at 50, and
                    // negative beyond that.
                    float currDistance = 50f - currDis;


                    if (SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>() != null)
                    {
                        SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>().UpdateTipDengAnim(currDistance);

                    }

                }
                else
                {
                    // Once the quest has started, the tip is closed on every frame while the old
                    // man is still the target.
                    SingletonMono<UIMgr>.Ins.Close(UIType.UIDirectTip);
                }

            }
            else
            {
                // When the target is anything other than the old man, a visible tip is closed.
                if (SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>() != null)
                {
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIDirectTip>().gameObject.activeSelf)
                    {
                        SingletonMono<UIMgr>.Ins.Close(UIType.UIDirectTip);
                    }


                }

            }

        }

    }


    /// <summary>
    /// Loads a key only when none is held; the early return prevents duplicate keys while one is on
    /// screen or still loading.
    /// </summary>
    public void LoadKey()
    {
        if (keyObj != null)
        {
            return;
        }
        string resName = "Key";

        AssetMgr.Ins.LoadAsset<GameObject>(resName, LoadKeyCompletedCallBack);
    }

    private void LoadKeyCompletedCallBack(Object assetObj)
    {

        keyObj = GameObject.Instantiate(assetObj as GameObject);
        keyObj.name = assetObj.name;
        // Parenting to the main camera keeps the key at a fixed spot in view. The local offset and
        // rotation set that spot and the key's orientation.
        keyObj.transform.parent = Camera.main.transform;
        keyObj.transform.localPosition = new Vector3(-0.378f, 0.002f, 0.508f);
        keyObj.transform.localEulerAngles = new Vector3(0, -90, 90);
        // Marks the key's TreasureTool to rotate on its own while held in view.
        keyObj.GetComponent<TreasureTool>().isAutoRotate = true;

    }



    public void DestroyOldMan()
    {
        if (oldManObj!=null)
        {
            Destroy(oldManObj);
        }
    }
    


    /// <summary>
    /// Starts the tip request for the current scene. The optional callback is passed through to
    /// TipTreasureBox.
    /// </summary>
    public void GetTreasureInfo(System.Action TipTreasureCallBack = null)
    {
        StartCoroutine(IELoadResources(TipTreasureCallBack));
    }

    IEnumerator IELoadResources(System.Action TipTreasureCallBack)
    {
        TreasureResourceRetriver srvRequester = new TreasureResourceRetriver();
        // Results from this requester are routed through the shared event handler, which picks its
        // branch by Information.
        srvRequester.VisitTreasureResourceEnd += SrvRequester1_VisitSrvResourceEnd;


        yield return StartCoroutine(srvRequester.TipTreasureBox(LocalData.currSceneName, TipTreasureCallBack));
    }

    /// <summary>
    /// Opens one listed box by its summaryId with no callback, so any result reaches only the event
    /// handler. SetTreasureModels starts this for each box it places.
    /// </summary>
    IEnumerator IEOpenTreasureBox(TreasureBox cm)
    {

       
        TreasureResourceRetriver srvRequester = new TreasureResourceRetriver();
        srvRequester.VisitTreasureResourceEnd += SrvRequester1_VisitSrvResourceEnd;


        yield return StartCoroutine(srvRequester.OpenTreasureBox(cm.summaryId, null));
    }


    /// <summary>
    /// Fetches the player's key count from the server and broadcasts it through
    /// UpdatePlayerKeysNumber.
    /// </summary>
    public void GetPlayerKeysData()
    {
        StartCoroutine(IEGetPlayerKeysData());
    }

    public IEnumerator IEGetPlayerKeysData()
    {
        TreasureResourceRetriver srvVisitor = new TreasureResourceRetriver();
        yield return StartCoroutine(srvVisitor.QueryKeysFromServer(UpdatePlayerKeysData));
    }
    private void UpdatePlayerKeysData(KeysData keyData)
    {

        EventMgr.Ins.ExecuteEvent(EventTypes.UpdatePlayerKeysNumber, keyData.keysNumber);
    }

    /// <summary>
    /// Adds a key on the server. A successful add triggers a fresh key query, so listeners get the
    /// server's count rather than a local increment.
    /// </summary>
    public void AddPlayerKeysNumber()
    {
        StartCoroutine(IEAddPlayerKeysNumber());
    }

    public IEnumerator IEAddPlayerKeysNumber()
    {
        TreasureResourceRetriver srvVisitor = new TreasureResourceRetriver();
        yield return StartCoroutine(srvVisitor.AddKeysToServer(AddPlayerKeyNumberCallBack));
    }

    private void AddPlayerKeyNumberCallBack(bool isAdd)
    {
        if (isAdd)
        {
            GetPlayerKeysData();
        }
    }
    /// <summary>
    /// Fetches the coin count and broadcasts it through UpdatePlayerCoinsNumber.
    /// </summary>
    public void GetPlayerCoinsData()
    {
        StartCoroutine(IEGetPlayerCoinsData());
    }

    public IEnumerator IEGetPlayerCoinsData()
    {
        TreasureResourceRetriver srvVisitor = new TreasureResourceRetriver();
        yield return StartCoroutine(srvVisitor.QueryCoinsFromServer(UpdatePlayerCoinsData));
    }

    private void UpdatePlayerCoinsData(int  coinsNumber)
    {
        Debugger.Log("UpdateCoinsNumber=" + coinsNumber);
        EventMgr.Ins.ExecuteEvent(EventTypes.UpdatePlayerCoinsNumber, coinsNumber);
    }

    /// <summary>
    /// Adds a coin on the server and re-queries the total only when the server reports success.
    /// </summary>
    public void AddPlayerCoinsNumber()
    {
        StartCoroutine(IEAddPlayerCoinsNumber());
    }

    public IEnumerator IEAddPlayerCoinsNumber()
    {
        TreasureResourceRetriver srvVisitor = new TreasureResourceRetriver();
        yield return StartCoroutine(srvVisitor.AddCoinsToServer(AddPlayerCoinsNumberCallBack));
    }

    private void AddPlayerCoinsNumberCallBack(bool isAdd)
    {
        if (isAdd)
        {
            Debugger.Log("AddOneCoin");
            GetPlayerCoinsData();
        }
    }

    /// <summary>
    /// Opens the tipped box by its summaryId. SetTreasureDataCallBack receives the resulting
    /// Treasure, and the event handler also sees the result.
    /// </summary>
    public void OpenTreasureBoxByTip(TipTreasureBox cm)
    {
        StartCoroutine(IEOpenTreasureBoxByTip(cm));
    }

    IEnumerator IEOpenTreasureBoxByTip(TipTreasureBox cm)
    {

        TreasureResourceRetriver srvRequester = new TreasureResourceRetriver();
        srvRequester.VisitTreasureResourceEnd += SrvRequester1_VisitSrvResourceEnd;


        yield return StartCoroutine(srvRequester.OpenTreasureBox(cm.summaryId, SetTreasureDataCallBack));
    }


    /// <summary>
    /// Applies the treasure type to the box's TreasureBoxItem and refreshes the key count. It does
    /// nothing if the box has been destroyed in the meantime.
    /// </summary>
    private void SetTreasureDataCallBack(Treasure treasure)
    {

        if (NetData.serverTreasureBoxObj != null)
        {
           
            NetData.serverTreasureBoxObj.GetComponent<TreasureBoxItem>().SetTreasureType(treasure.type);
            Ins.GetPlayerKeysData();
        }


    }



    /// <summary>
    /// Shared handler for every TreasureResourceRetriver created here. It resets
    /// MathCalc.IsResRequestFinish and then acts on the Information string.
    /// </summary>
    private void SrvRequester1_VisitSrvResourceEnd(object sender, InformationEventArgs e)
    {
        Debugger.Log("start to load TreaureModels");
        MathCalc.IsResRequestFinish = false;
        if (e.Information == "GetTreasureBoxes")
        {
            // A box list result is cast to TreasureBoxData; SetTreasureModels places the boxes
            // after its own delay.
            List<TreasureBox> treasureBoxes = (e.VisitResult as TreasureBoxData).data;
            StartCoroutine(SetTreasureModels(treasureBoxes));

        }

        if (e.Information == "OpenTreasureBox")
        {

            OpenTreasureBoxData result = (e.VisitResult as OpenTreasureBoxData);
            Debugger.Log("<color=green>opt--------------------------" + result + "</color>");
            // Status 6004 is only logged; no other action is taken here.
            if (result.status == 6004)
            {

                Debugger.Log("没有购买地块的用户，已经捡了一个宝箱了，那么就不让捡宝箱了，返回的结果中 status：6004");

            }
        }


        if (e.Information == "PickTreasureBox")
        {

            Debugger.Log(e.VisitResult);
        }

        if (e.Information == "QueryKeysFromServer")
        {
            KeysData keysData = (e.VisitResult as PlayerKeysData).data;
            Debugger.Log("number=" + keysData.keysNumber);
        }

    }

    /// <summary>
    /// Starts the pick request. The summary id and treasure type sent come from
    /// NetData.tipTreasureBoxData and NetData.treasure.
    /// </summary>
    public void PickTreasure(Treasure treasure)
    {
        StartCoroutine(IEPickTreasure(treasure));

    }

    IEnumerator IEPickTreasure(Treasure treasure)
    {

        TreasureResourceRetriver srvRequester = new TreasureResourceRetriver();
        srvRequester.VisitTreasureResourceEnd += SrvRequester1_VisitSrvResourceEnd;

        yield return StartCoroutine(srvRequester.PickTreasureBox(NetData.tipTreasureBoxData.data.summaryId, NetData.treasure.type));

    }






    //...............................................GroundMode
    public void SetTreasureModelsByTip(TipTreasureBox tipTreasureBox)
    {
        // Creates and places the server box for the tipped treasure. The ground path uses the
        // tip's player position, and the water path uses scene coordinates. Each path instantiates
        // from the AssetMgr cache when it holds the prefab, else loads it through YooAsset and
        // caches it.
        MathCalc.IsResRequestFinish = false;

        if (LocalData.currSceneName == "GROUND")
        {
            if (tipTreasureBox.point != null)
            {
                string treasureName = "TreasureBoxItem";
                if (AssetMgr.Ins.assetObjsDict.ContainsKey(treasureName))
                {
                    NetData.serverTreasureBoxObj = GameObject.Instantiate(AssetMgr.Ins.assetObjsDict[treasureName] as GameObject);
                    NetData.serverTreasureBoxObj.name = treasureName;
                    NetData.serverTreasureBoxObj.transform.parent = transform;
                    // The box is parked at y -1000 until its real position is computed below.
                    NetData.serverTreasureBoxObj.transform.position = new Vector3(0f,-1000f,0f);
                    SingletonMono<UIMgr>.Ins.Close(UIType.UIStaticTip2D);
                    if (!string.IsNullOrEmpty(tipTreasureBox.point.lng.ToString()) && !string.IsNullOrEmpty(tipTreasureBox.point.lat.ToString()))
                    {
                        Debugger.Log("objlng=" + tipTreasureBox.point.lng);
                        Debugger.Log("objlat=" + tipTreasureBox.point.lat);
                        Debugger.Log("objFlylng=" + tipTreasureBox.flyPoint.lng);
                        Debugger.Log("objFlylat=" + tipTreasureBox.flyPoint.lat);

                        #region 设置宝箱位置
                        Vector3 circleOrbitPos = Vector3.zero;
                        Vector3 currPlayerPos = PlayerRolesMaster.Ins.GetPlayerCurrPos();
                        Vector3 targetPos = new Vector3(tipTreasureBox.PlayerPosition.x, currPlayerPos.y, tipTreasureBox.PlayerPosition.z);

                        // Places the box in the player's horizontal plane. For "New York America"
                        // the distance is forced to exactly minDistance along the player-to-target
                        // direction. Elsewhere it is clamped to [minDistance, maxDistance]: a
                        // target 3000 away moves to 2000, and one 120 away moves to 200. A target
                        // at the player's own position has a zero direction, so it stays on the
                        // player.
                        if ( LocalData.currLocationAddress== "New York America")
                        {
                            //如果是美国纽约的话，那么就直接设置最小偏移距离
                            Vector3 dirV3 = (targetPos - currPlayerPos).normalized;
                            dirV3 *= minDistance;
                            targetPos = currPlayerPos + dirV3;

                        }
                        else
                        {
                            if (Vector3.Distance( targetPos,currPlayerPos)>= maxDistance)
                            {
                                targetPos = (targetPos - currPlayerPos).normalized * maxDistance + currPlayerPos;
                            }
                            if (Vector3.Distance(targetPos, currPlayerPos) <= minDistance)
                            {
                                Vector3 dirV3 = (targetPos - currPlayerPos).normalized;
                                dirV3 *= minDistance;
                                targetPos = currPlayerPos + dirV3;
                            }
                        }
                        NetData.serverTreasureBoxObj.transform.position = targetPos;
                        var setOldManBornPos = NetData.serverTreasureBoxObj.GetComponent<SetBornPos>();

                        // Both SetBornPos limits are turned off for the ground box, so the
                        // computed target position is passed through unbounded.
                        setOldManBornPos.isLimitedByLocalPos = false;
                        setOldManBornPos.isLimitedByWorldPos = false;
                        setOldManBornPos.SetTrigDetecPos(targetPos);

                        #endregion

                        // Signals that coin creation may begin; IECreateCoins clears this flag
                        // once it has used every ring point.
                        NetData.isStartCreateCoins = true;
                   
                     
                    }
                }
                else
                {

                    // Async fallback when the prefab is not cached. The cache check is repeated
                    // inside the callback because another load may have added the key meanwhile.
                    YooAsset.YooAssets.LoadAssetAsync<GameObject>(treasureName).Completed += (value) =>
                    {
                        if (AssetMgr.Ins.assetObjsDict.ContainsKey(treasureName) == false)
                        {
                            AssetMgr.Ins.assetObjsDict.Add(treasureName, value.AssetObject);
                        }

                        NetData.serverTreasureBoxObj = value.InstantiateSync();
                        NetData.serverTreasureBoxObj.name = treasureName;
                        NetData.serverTreasureBoxObj.transform.parent = transform;
                        Vector3 circleOrbitPos = Vector3.zero;
                        if (!string.IsNullOrEmpty(tipTreasureBox.point.lng.ToString()) && !string.IsNullOrEmpty(tipTreasureBox.point.lat.ToString()))
                        {
                            // Formats lat and lng with the invariant culture so the decimal
                            // separator is always a dot and cannot collide with the comma between
                            // them. The Mapbox helpers then convert the pair to a Unity position
                            // using the shared map centre and scale.
                            Vector2d latLng = (tipTreasureBox.point.lat.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + tipTreasureBox.point.lng.ToString(System.Globalization.CultureInfo.InvariantCulture)).StringToLatLon();
                            circleOrbitPos = new Vector2((float)latLng.x, (float)latLng.y).AsUnityPosition(MathCalc.CenterMercator, MathCalc.WorldRelativeScale);

                        }


                        Vector3 boxPos = new Vector3(circleOrbitPos.x, -100, circleOrbitPos.z);
                        NetData.serverTreasureBoxObj.GetComponent<SetBornPos>().SetTrigDetecPos(boxPos);
                    };
                  
                }

            }

        }

        //....................................UnderWater
        if (LocalData.currSceneName == "WATER")
        {

            // Water placement runs only when the tip carries a scene. Its box position is built
            // from the tip's scene coordinates rather than map coordinates.
            if (tipTreasureBox.scenePoint.scene != null)
            {
                string treasureName = "TreasureBoxItem";
                if (AssetMgr.Ins.assetObjsDict.ContainsKey(treasureName))
                {
                    NetData.serverTreasureBoxObj = GameObject.Instantiate(AssetMgr.Ins.assetObjsDict[treasureName] as GameObject);
                    NetData.serverTreasureBoxObj.name = treasureName;
                    NetData.serverTreasureBoxObj.transform.parent = transform;

                    Vector3 circleOrbitPos = new Vector3(
                        float.Parse(tipTreasureBox.scenePoint.x.ToString()),
                        float.Parse(tipTreasureBox.scenePoint.y.ToString()),
                        float.Parse(tipTreasureBox.scenePoint.x.ToString()));
                    Vector3 boxPos = new Vector3(circleOrbitPos.x, -1000, circleOrbitPos.y);
                    var setUnderWaterBornPos = NetData.serverTreasureBoxObj.GetComponent<SetBornPos>();

                    setUnderWaterBornPos.isLimitedByLocalPos = false;
                    // World-position limiting is enabled with x and z bounded to -100..100 for the
                    // box placed from the cache. The async branch below does not set these bounds.
                    setUnderWaterBornPos.isLimitedByWorldPos = true;
                    //限制主角活动范围
                    setUnderWaterBornPos.minPosX = -100f;
                    // Together these four fields bound the world position on a 200 by 200 square
                    // centred on the origin.
                    setUnderWaterBornPos.maxPosX = 100f;
                    setUnderWaterBornPos.minPosZ = -100f;
                    setUnderWaterBornPos.maxPosZ = 100f;

                    setUnderWaterBornPos.SetTrigDetecPos(boxPos);
                  

                }
                else
                {
                    // Same cache-then-load pattern as the ground branch; the box is placed with y
                    // -100 once the asset arrives.
                    YooAsset.YooAssets.LoadAssetAsync<GameObject>(treasureName).Completed += (value) =>
                    {
                        if (AssetMgr.Ins.assetObjsDict.ContainsKey(treasureName) == false)
                        {

                            AssetMgr.Ins.assetObjsDict.Add(treasureName, value.AssetObject);
                        }

                        NetData.serverTreasureBoxObj = value.InstantiateSync();
                        NetData.serverTreasureBoxObj.name = treasureName;
                        NetData.serverTreasureBoxObj.transform.parent = transform;
                        Vector3 circleOrbitPos = new Vector3(
                            float.Parse(tipTreasureBox.scenePoint.x.ToString()),
                            float.Parse(tipTreasureBox.scenePoint.y.ToString()),
                            float.Parse(tipTreasureBox.scenePoint.x.ToString()));
                        Vector3 boxPos = new Vector3(circleOrbitPos.x, -100, circleOrbitPos.y);
                        NetData.serverTreasureBoxObj.GetComponent<SetBornPos>().SetTrigDetecPos(boxPos);

                    };
                  
                }
            }
        }
    }

    /// <summary>
    /// Clears existing coins and restarts coin creation. The string forms of StopCoroutine and
    /// StartCoroutine are paired so an earlier run started by name is stopped first.
    /// </summary>
    public void LoadCoins()
    {
        if (coinsParObj.transform.childCount > 0)
        {
            for (int i = 0; i < coinsParObj.transform.childCount; i++)
            {
                Destroy(coinsParObj.transform.GetChild(i).gameObject);
            }
        }
        StopCoroutine("IECreateCoins");
        StartCoroutine("IECreateCoins");
    }

    /// <summary>
    /// Spreads the allowed number of coins on a half ring of radius 20 around the server box, or
    /// around the coin parent when no box exists.
    /// </summary>
    IEnumerator IECreateCoins()
    {
        Transform centerPos = null;
        if (NetData.serverTreasureBoxObj)
        {
            centerPos = NetData.serverTreasureBoxObj.transform;
        }
        else
        {
            centerPos = coinsParObj.transform;
        }
        int maxCoinsNum = NetData.GetCurrTimesMaxCoinsNum();
        coinPosIndex = 0;
        circlePointsPosList.Clear();
        circlePointsPosList = ToolMgr.Ins.SetHalfCirclePointsPos(centerPos,20f,maxCoinsNum);
        string coinName = "CoinItem";
        // With zero allowed coins nothing is spawned and NetData.isStartCreateCoins is left as it
        // was.
        if (maxCoinsNum > 0)
        {            
            var currAssetObjsDict = AssetMgr.Ins.assetObjsDict;
            GameObject newObtainCoinObj = null;
            Vector3 bornPos = Vector3.zero;
            for (int i = 0; i < maxCoinsNum; i++)
            {
                if (currAssetObjsDict.ContainsKey(coinName))
                {
                    newObtainCoinObj = GameObject.Instantiate(currAssetObjsDict[coinName] as GameObject);
                    newObtainCoinObj.name = currAssetObjsDict[coinName].name;
                    coinPosIndex++;
                }
                else
                {
                    // Only the first coin can wait here: after the load the prefab is cached, so
                    // later iterations instantiate synchronously.
                    var cmpt = YooAsset.YooAssets.LoadAssetAsync<GameObject>(coinName);
                    yield return cmpt;

                    if (AssetMgr.Ins.assetObjsDict.ContainsKey(coinName) == false)
                    {
                        AssetMgr.Ins.assetObjsDict.Add(coinName, cmpt.AssetObject);
                    }

                    newObtainCoinObj = GameObject.Instantiate(cmpt.AssetObject as GameObject);
                    newObtainCoinObj.name = cmpt.AssetObject.name;
                    coinPosIndex++;
                }

                
                // coinPosIndex is incremented before this read, so subtracting one gives the point
                // for the coin just created; the first coin uses index 0.
                Vector3 circlePos = circlePointsPosList[coinPosIndex - 1];
                bornPos = new Vector3(circlePos.x, -1000, circlePos.z);

                newObtainCoinObj.transform.parent = coinsParObj.transform;
                newObtainCoinObj.transform.localScale = Vector3.one;
                newObtainCoinObj.transform.position = bornPos;
                newObtainCoinObj.GetComponent<SetBornPos>().SetTrigDetecPos(bornPos);
                // Once every ring point has a coin, the creation flag set by
                // SetTreasureModelsByTip is cleared.
                if (coinPosIndex >= circlePointsPosList.Count)
                {
                    NetData.isStartCreateCoins = false;
                }
            }
        }

    }

    /// <summary>
    /// Removes all coins. Deferred Destroy keeps childCount constant while the loop runs.
    /// </summary>
    public void DestroyCoins()
    {
        if (coinsParObj.transform.childCount > 0)
        {
            for (int i = 0; i < coinsParObj.transform.childCount; i++)
            {
                Destroy(coinsParObj.transform.GetChild(i).gameObject);
            }
        }
    }


    /// <summary>
    /// After a fixed three-second wait, each box with a location gets an open request and a cube
    /// marker. The marker is parented here at the box's Mapbox-converted position and given a
    /// unique GUID-based name.
    /// </summary>
    private IEnumerator SetTreasureModels(List<TreasureBox> modles)
    {
        yield return new WaitForSeconds(3);
        MathCalc.IsResRequestFinish = false;
        ServerResRequester srvRequester = new ServerResRequester();
        foreach (var item in modles)
        {
            if (!string.IsNullOrEmpty(item.lng.ToString()) && !string.IsNullOrEmpty(item.lat.ToString()))
            {
                StartCoroutine(IEOpenTreasureBox(item));
                GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
                Vector3 objectPosition2 = new Vector2((float)item.LatLng.x, (float)item.LatLng.y).AsUnityPosition(MathCalc.CenterMercator, MathCalc.WorldRelativeScale);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = objectPosition2;
                obj.name = "treasure" + System.Guid.NewGuid().ToString();
            }

        }


    }

}//end
