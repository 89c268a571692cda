using Mirror;
using UnityEngine;
using System.Collections.Generic;

public partial class MirrorPlayer : NetworkBehaviour
{
    //生成飞行器
    [Command]
    void CmdCreateAirplane(string airplaneName)
    {
        //生成模型
        RpcCreateAirplane(airplaneName);
    }

    [ClientRpc]
    void RpcCreateAirplane(string airplaneName)
    {
        DriveWarjet driveWarjetScript = currentDriveWarjet.GetComponent<DriveWarjet>();
        if (driveWarjetScript.transform.Find(airplaneName) == null)
        {
            if (driveWarjetScript.bodyObj != null)
            {
                Destroy(driveWarjetScript.bodyObj);
            }
            StartCoroutine(IECreateAirplane(airplaneName));
        }
    }

    [Command]
    void CmdShowOrHideCurrSitPoint(bool isShow)
    {
        RpcShowOrHideCurrSitPoint(isShow);
    }

    [ClientRpc]
    void RpcShowOrHideCurrSitPoint(bool isShow)
    {
        if (raySitPointObj != null)
        {
            raySitPointObj.transform.localScale = Vector3.one;
        }
        if (!isLocalPlayer)
        {
            if (!isShow)
            {
                //此时人物是坐着的，所以我们要判断它坐的座位
                if (playerAnimState == "Sit")
                {
                    Vector3 imgLocalEulerAngles = playerSitPos;
                    var fromVector = new Vector3(imgLocalEulerAngles.x, 10000, imgLocalEulerAngles.z);
                    Ray ray = new Ray(fromVector, -Vector3.up);
                    RaycastHit raycastHit;

                    LayerMask layerMask = 1 << (int)LayerID.HitObject;
                    bool isHit = Physics.Raycast(ray, out raycastHit, Mathf.Infinity, layerMask);
                    if (isHit)
                    {
                        if (raycastHit.collider.tag == "Sit")
                        {
                            raySitPointObj = raycastHit.collider.gameObject;
                            raySitPointObj.transform.localScale = Vector3.zero;
                        }
                    }
                }
            }
            else
            {
                if (playerAnimState == "Stand")
                {
                    if (raySitPointObj != null)
                    {
                        raySitPointObj.transform.localScale = Vector3.one;
                    }
                }
            }
        }

        GetComponent<Collider>().enabled = isShow;
    }

    /// <summary>
    /// 隐藏做操作的物体
    /// </summary>
    [Command]
    public void CmdHideSitPointObj()
    {
        HideSitPointObj();          //主机的场景
        RpcHideSitPointObj();       //客户端的场景
    }

    /// <summary>
    /// 隐藏操作的椅子
    /// </summary>
    [ClientRpc]
    public void RpcHideSitPointObj()
    {
        HideSitPointObj();
    }

    //这是一个可以获取权限的C#方法在客户端给
    [Command]
    void CmdSetSpaceAuthority(NetworkIdentity networkIdentity, NetworkConnectionToClient networkConnectionToClient)
    {
        //只处理场景物体，并且只能把权限交给发出请求的这个客户端
        if (networkIdentity == null || networkIdentity.GetComponent<SpaceTemplate>() == null)
        {
            return;
        }
        if (networkConnectionToClient == null || networkConnectionToClient != connectionToClient)
        {
            return;
        }
        //객체 권한을 제거하고
        networkIdentity.RemoveClientAuthority();
        //들어온 사용자에게 권한을 추가한다.
        networkIdentity.AssignClientAuthority(networkConnectionToClient);
    }

#if false // RpcCreateSpaceAllObjs and CmdDownloadSpaceAllMusics are built once, in MirrorPlayer.SpaceCreationAndData.cs
    //客户端创建场景
    [ClientRpc]
    public void RpcCreateSpaceAllObjs(GameObject space, TemplateData data)
    {
        //生成场景上物体信息
        StartCoroutine(IECreateSpaceAllObjs(space, data));
    }

    //下载场景所有音乐
    [Command]
    public void CmdDownloadSpaceAllMusics()
    {
        DownloadSpaceAllMusics();
    }
#endif

    //服务端同步所有音乐剪辑
    [Command]
    public void CmdSetMusicClips()
    {
        RpcSetMusicClips();
    }

    /// <summary>
    /// 客户端同步音乐剪辑到本地
    /// </summary>
    [ClientRpc]
    public void RpcSetMusicClips()
    {
        LocalData.currSpaceMusicAudioClipsDict = dict;
    }

    [Command]
    public void CmdUpdateSpaceId(string spaceId)
    {
        NetworkspaceId = spaceId;
    }

    [Command]
    void CmdSpaceId(GameObject space, string spaceId)
    {
        NetworkspaceId = spaceId;
        Debugger.Log("CmdSetLikeAndViewsInfo====spaceId===" + spaceId);
        RpcUpdateSpaceLikesAndViewsInfo(space, spaceId);
    }

    [ClientRpc]
    public void RpcUpdateSpaceLikesAndViewsInfo(GameObject space, string spaceId)
    {
        if (space != null)
        {
            space.GetComponent<SpaceTemplate>().spaceId = spaceId;
            SpaceLikesAndViews l = space.GetComponent<SpaceTemplate>().spaceLikesAndViews;
            l.spaceId = spaceId;
            l.selfSpaceObj = space;
            l.playerObj = PlayerRolesMaster.Ins.localPlayer.gameObject;
            l.UpdateSpaceLikeOrNoLike(spaceId);
        }
    }

    //火焰攻击
    [Command]
    public void FireballAttack(Vector3 hitInfoPoint)
    {
        StartCoroutine(ClientFireballAttack(0.45f, hitInfoPoint));
    }

    //切换玩家模式
    [Command]
    public void SwitchPlayerState(string playerStateName)
    {
        Debugger.Log("SwitchPlayerState:" + playerStateName);
        SendPlayerStateToClient(playerStateName);
    }

    [ClientRpc]
    public void SendPlayerStateToClient(string gameObjectName)
    {
        List<GameObject> obj = new List<GameObject>();
        foreach (Transform trans in transform.GetComponent<Transform>())
        {
            if (trans.gameObject.name.Equals(gameObjectName))
            {
                trans.gameObject.SetActive(true);
                playerNameTf.transform.parent = trans;
                playerNameTf.transform.localScale = Vector3.one;
                camPlayerFront.transform.parent = trans;
                camPlayerFront.gameObject.SetActive(true);
                camPlayerFront.transform.localScale = Vector3.one;
                if (gameObjectName.Contains("Fly"))
                {
                    trans.transform.localPosition = Vector3.up * 0.7f;
                    capsuleCollider.direction = 1;      //Y轴方向
                    capsuleCollider.radius = 0.8f;
                    capsuleCollider.height = 2;
                    capsuleCollider.center = new Vector3(0, 1, 0);
                    capsuleCollider.isTrigger = false;
                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    GetComponent<Animator>().runtimeAnimatorController = flyPlayerAnimatorCtrl;
                    playerNameTf.transform.localPosition = Vector3.up * 0.9f;
                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "Fly";
                        CmdSetCurrPlayerState("Fly");
                    }

                    //摄像机的位置
                    camPlayerFront.transform.localEulerAngles = new Vector3(11, 180, 0);
                    camPlayerFront.transform.localPosition = new Vector3(0, 0.55f, 2.12f);
                }

                if (gameObjectName.Contains("Run"))
                {
                    trans.transform.localPosition = Vector3.zero;
                    capsuleCollider.direction = 1;      //Y轴方向
                    capsuleCollider.radius = 0.5f;
                    capsuleCollider.height = 2;
                    capsuleCollider.center = new Vector3(0, 1, 0);
                    capsuleCollider.isTrigger = false;
                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "Run";
                        CmdSetCurrPlayerState("Run");
                    }
                    obj.Add(trans.gameObject);

                    //摄像机的位置
                    camPlayerFront.transform.localEulerAngles = new Vector3(10, 180, 0);
                    camPlayerFront.transform.localPosition = new Vector3(0, 1.8f, 1.1f);

                    if (!isSuperheroFlyMode)
                    {
                        currentRunPlayer.GetComponent<Animator>().runtimeAnimatorController = runPlayerAnimatorCtrl;
                        GetComponent<Animator>().runtimeAnimatorController = runPlayerAnimatorCtrl;
                        currentRunPlayer.GetComponent<Animator>().applyRootMotion = false;
                        playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                        playerNameTf.transform.localPosition = Vector3.up * 2.05f;
                        currentRunPlayer.transform.localPosition = Vector3.zero;
                        currentRunPlayer.transform.localEulerAngles = Vector3.zero;
                        currentRunPlayer.transform.localScale = Vector3.one * 0.8f;
                    }
                    else
                    {
                        currentRunPlayer.GetComponent<Animator>().runtimeAnimatorController = superheroFlyAnimatorCtrl;
                        GetComponent<Animator>().runtimeAnimatorController = superheroFlyAnimatorCtrl;
                        currentRunPlayer.GetComponent<Animator>().applyRootMotion = true;
                        playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                        playerNameTf.transform.localPosition = Vector3.up * 2.23f;
                        currentRunPlayer.transform.localPosition = Vector3.zero;
                        currentRunPlayer.transform.localEulerAngles = Vector3.zero;
                        currentRunPlayer.transform.localScale = Vector3.one * 0.8f;
                    }
                }

                //判断是否是驾驶DragonFly
                if (gameObjectName.Contains("Dragon"))
                {
                    trans.transform.localPosition = Vector3.zero;
                    capsuleCollider.direction = 1;       //Y轴方向
                    capsuleCollider.radius = 10;
                    capsuleCollider.height = 2;
                    capsuleCollider.center = new Vector3(0, 1, 0);
                    capsuleCollider.isTrigger = false;
                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    GetComponent<Animator>().runtimeAnimatorController = driveDragonAnimatorCtrl;
                    playerNameTf.transform.localPosition = Vector3.up * 4;
                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "Dragon";
                        CmdSetCurrPlayerState("Dragon");
                    }
                }

                //判断是否是驾驶Car
                if (gameObjectName.Contains("Car"))
                {
                    trans.transform.localPosition = Vector3.zero;
                    capsuleCollider.direction = 2;      //Z轴方向
                    capsuleCollider.radius = 0.35f;
                    capsuleCollider.height = 3.9f;
                    capsuleCollider.center = new Vector3(0, 0.7f, 0);
                    capsuleCollider.isTrigger = false;
                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    GetComponent<Animator>().runtimeAnimatorController = null;
                    playerNameTf.transform.localPosition = Vector3.up * 1.7f;
                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "Car";
                        CmdSetCurrPlayerState("Car");
                    }

                    //摄像机的位置
                    camPlayerFront.transform.localEulerAngles = new Vector3(16, 180, 0);
                    camPlayerFront.transform.localPosition = new Vector3(0, 2.4f, 6.14f);
                }

                //判断是否是驾驶Warjet
                if (gameObjectName.Contains("Warjet"))
                {
                    trans.transform.localPosition = Vector3.zero;
                    capsuleCollider.direction = 2;      //Z轴方向
                    capsuleCollider.radius = 5;
                    capsuleCollider.height = 13f;
                    capsuleCollider.center = new Vector3(0, -2, -0.5f);
                    capsuleCollider.isTrigger = true;
                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    GetComponent<Animator>().runtimeAnimatorController = null;
                    playerNameTf.transform.localPosition = Vector3.up * 2.5f;
                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "Warjet";
                        CmdSetCurrPlayerState("Warjet");
                    }

                    //摄像机的位置
                    camPlayerFront.transform.localEulerAngles = new Vector3(17, 180, 0);
                    camPlayerFront.transform.localPosition = new Vector3(0, 5.17f, 15.83f);
                }

                //判断是否是驾驶Helicopter
                if (gameObjectName.Contains("Helicopter"))
                {
                    trans.transform.localPosition = Vector3.zero;
                    capsuleCollider.direction = 2;      //Z轴方向
                    capsuleCollider.radius = 9;
                    capsuleCollider.height = 15f;
                    capsuleCollider.center = new Vector3(0, -4, 1.3f);
                    capsuleCollider.isTrigger = true;
                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    GetComponent<Animator>().runtimeAnimatorController = null;
                    playerNameTf.transform.localPosition = Vector3.up * 1.5f;
                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "Helicopter";
                        CmdSetCurrPlayerState("Helicopter");
                    }

                    //摄像机的位置
                    camPlayerFront.transform.localEulerAngles = new Vector3(18, 180, 0);
                    camPlayerFront.transform.localPosition = new Vector3(0, 1.45f, 12.5f);
                }

                //判断是否是ClonePlayer
                if (gameObjectName.Contains("Clone"))
                {
                    trans.transform.localPosition = Vector3.zero;
                    capsuleCollider.direction = 1;      //Y轴方向
                    capsuleCollider.radius = 0.5f;
                    capsuleCollider.height = 2;
                    capsuleCollider.center = new Vector3(0, 1, 0);
                    capsuleCollider.isTrigger = false;
                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;
                    GetComponent<Animator>().runtimeAnimatorController = clonePlayerAnimatorCtrl;
                    playerNameTf.transform.localPosition = Vector3.up * 2.05f;
                    if (isLocalPlayer)
                    {
                        MathCalc.currPlayerState = "ClonePlayer";
                        CmdSetCurrPlayerState("ClonePlayer");
                    }
                    obj.Add(trans.gameObject);

                    //摄像机的位置
                    camPlayerFront.transform.localEulerAngles = new Vector3(10, 180, 0);
                    camPlayerFront.transform.localPosition = new Vector3(0, 1.8f, 1.1f);
                }

                GetComponent<NetworkAnimator>().animator = trans.GetComponentInChildren<Animator>();
            }
            else
            {
                trans.gameObject.SetActive(false);
            }
        }

        if (obj.Count >= 2)
        {
            for (int i = 0; i < obj.Count; i++)
            {
                if (i != 0)
                {
                    obj[i].SetActive(false);
                }
            }
        }

        obj.Clear();
    }

    //设置玩家状态码
    [Command]
    public void CmdSetPlayerState(string playerState)
    {
        NetworkplayerAnimState = playerState;
    }

    //设置玩家坐的位置
    [Command]
    public void CmdSetPlayerSitPos(Vector3 sitPos)
    {
        NetworkplayerSitPos = sitPos;
    }
}
