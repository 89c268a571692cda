/*
 * Keeps the local player's camera and control in step with whether the player is on foot, in a
 * vehicle or flying. Update waits until PlayerRolesMaster yields a local player, caches its
 * MirrorPlayer and reads isLoading, isOtherInterac, isCanCtrlUser and rCCP_CarController. From
 * these it disables or restores the third-person camera and user control, copies the vehicle
 * camera's pose, or clears the drone camera while loading. On foot, F and G change mode.
 * RpcOpenFlyMode and RpcOpenRunMode swap the active object, camera script, network transform
 * target, "Player" tag, CharacterVehicleChanger character and LocalData.currPlayer between
 * transPerson and transDrone.
 */
using UnityEngine;
using NWH.Common.SceneManagement;
using Mirror;
using MS;
using Mapbox.Unity.Map;
using ThirdPersonCamera;
using UnityEngine.UI;

public class SwitchPlayer : MonoBehaviour
{
    public static SwitchPlayer Ins => Singleton<SwitchPlayer>.Ins;

    public Transform transPerson;
    public Transform transDrone;

    public AbstractMap _map;

    BestHttpController networking;

    private Transform player;
    private MirrorPlayer mirrorPlayer;

    private void Awake()
    {
        networking = GameStart.getNetworkingController();
    }

    void Start()
    {
        // A -10 degree X rotation starts the view tilted upward.
        Camera.main.transform.rotation = Quaternion.Euler(-10, 0, 0);
    }

    void Update()
    {
        // The player is looked up until it exists and then kept; mirrorPlayer is set at the same
        // moment, so code below never runs without it.
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            if (player == null)
            {
                return;
            }
            mirrorPlayer = player.GetComponent<MirrorPlayer>();
        }
        if (transPerson != null && transPerson.gameObject.activeSelf)
        {
            if (!mirrorPlayer.isLoading)
            {
                // Having a car controller means the player is in a vehicle.
                if (mirrorPlayer.rCCP_CarController != null)
                {
                    // isCanCtrlUser is set false here, so this block runs once on entering the
                    // vehicle and not on every frame.
                    if (!mirrorPlayer.isOtherInterac && mirrorPlayer.isCanCtrlUser)
                    {
                        mirrorPlayer.NetworkisCanCtrlUser = false;

                        Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;                        
                        Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;

                        UIMgr.Ins.Close(UIType.UIAnswerQuestion);
                        // Close the selection tool if a vehicle exists
                        UIMgr.Ins.Close(UIType.UISelectTool);


                    }

                    // The main camera copies the vehicle camera's pose every frame while driving.
                    Camera cam = CharacterVehicleChanger.Instance.GetCurrCamera();
                    if (cam != null)
                    {
                        Debugger.Log("cam=" + cam.name);

                        Camera.main.transform.position = cam.transform.position;

                        Camera.main.transform.rotation = cam.transform.rotation;
                    }
                }
                else if (!mirrorPlayer.isOtherInterac && !mirrorPlayer.isCanCtrlUser)
                {
                    mirrorPlayer.NetworkisCanCtrlUser = true;

                    transPerson.GetComponent<LocalPlayerControl>().Reset();
                    Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                    Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
                }

                
            }
            else
            {
                // While loading, both camera scripts stay off and the drone camera is detached.
                Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
                Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;

                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                Camera.main.GetComponent<DroneCamera>().ourDrone = null;

            }
        }

        // Mode keys are read only on foot, not loading, not in another interaction and with
        // control allowed.
        if(mirrorPlayer.rCCP_CarController == null && !mirrorPlayer.isLoading && !mirrorPlayer.isOtherInterac && mirrorPlayer.isCanCtrlUser)
        {
            ChangePlayerMode();
        }
    }

    void ChangePlayerMode()
    {
        if (Input.GetKeyDown(KeyCode.F) )
        {
            if(LocalData.isAllowUseFlyMode)
            {
                // Only sets the networked state and the fly flag; no further switch is made here.
                if (transDrone != null && mirrorPlayer.currPlayerState != "Fly")            // 启动Fly
                {
                    MathCalc.IsFlyMode = true;
                    mirrorPlayer.NetworkcurrPlayerState = "Fly";
                }
            }
            else
            {
                // Shown when fly mode is not allowed for this round.
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Flying is not allowed in this round because you chose not to fly.");
            }
            
            
        }
        // G works only when the state is "Fly" and a person object exists.
        if (Input.GetKeyDown(KeyCode.G) && transPerson != null && mirrorPlayer.currPlayerState == "Fly")      // 启动Walk
        {
            CmdSwitchToRun();

            MathCalc.IsFlyMode = false;
        }
    }

    public void CmdSwitchToFly()
    {
        // Calls RpcOpenFlyMode directly on this instance.
        RpcOpenFlyMode();
    }

    public void RpcOpenFlyMode()
    {
        // 1. 退出所有当前操作UI界面
        UIMgr.Ins.Close(UIType.UIAnswerQuestion); //回答界面
        UIMgr.Ins.Close(UIType.UIEnterWaterArea); //进入水域UI
        UIMgr.Ins.Close(UIType.UISelectTool); //选择工具
        // transPerson is used below without a check, so it must be assigned whenever transDrone
        // is.
        if (transDrone != null)
        {
            if (!MathCalc.IsModelControl)
            {
                MathCalc.IsModelControl = true;
            }
            // 2. 将Fly变为启用状态
            transDrone.gameObject.SetActive(true);
            // The drone appears 10 units above the person before the camera is pointed at it.
            transDrone.position = new Vector3(transPerson.position.x, transPerson.position.y + 10, transPerson.position.z);
            //4. 3d相机看向Fly上
            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
            Camera.main.GetComponent<DroneCamera>().ourDrone = transDrone.gameObject;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
            // 5. 让角色控制绑定为Fly
            GetComponent<NetworkTransformReliable>().target = transDrone;
            // 6. 标签变为Player                
            transDrone.gameObject.tag = "Player";
            // 7. Person Rigbody变为非物理状态
            transPerson.GetComponent<Rigidbody>().isKinematic = true;
            // 8. 让Person变为禁用状态
            transPerson.gameObject.SetActive(false);
            // The person is made kinematic before it is disabled, and loses the "Player" tag,
            // which moves to the drone.
            transPerson.gameObject.tag = "Untagged";

            CharacterVehicleChanger changer = CharacterVehicleChanger.Instance;
            // Clearing the character tells CharacterVehicleChanger that no walking character is
            // active.
            changer.characterObject = null;


            LocalData.currPlayer = transDrone;
        }
    }

    public void CmdSwitchToRun()
    {
        // Calls RpcOpenRunMode directly on this instance.
        RpcOpenRunMode();
    }

    public void RpcOpenRunMode()
    {
        // transDrone is used below without a check, so it must be assigned too.
        if (transPerson != null)
        {
            if (!MathCalc.IsModelControl)
            {
                MathCalc.IsModelControl = true;
            }
            // 2. 让角色控制绑定为Person
            transDrone.gameObject.tag = "Untagged";
            // The person is placed at the drone's current position, height included, before it is
            // enabled.
            transPerson.position = transDrone.position;
            // 3. 让Person变为启用状态
            transPerson.gameObject.SetActive(true);
            // 4. Person Rigbody变为物理状态
            transPerson.GetComponent<Rigidbody>().isKinematic = false;

            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<DroneCamera>().ourDrone = null;

            // 5. 3d相机看向Person
            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;

            // Network sync moves back to the person before the drone is disabled.
            GetComponent<NetworkTransformReliable>().target = transPerson;
            // 6. 让Fly变为禁用状态
            transDrone.gameObject.SetActive(false);
            // 7. 标签变为Player
            transPerson.gameObject.tag = "Player";


            CharacterVehicleChanger changer = CharacterVehicleChanger.Instance;
            // The person is handed back as the character CharacterVehicleChanger switches from.
            changer.characterObject = transPerson.gameObject;


            LocalData.currPlayer = transPerson;
        }
    }

    /// <summary>
    /// 和网络玩家开始切换指令
    /// </summary>
    void SendSwitchPlayerMsg(string mode)
    {
        // With the socket closed, nothing is sent and no error is raised.
        if (networking.IsSocketOpened)
        {
            // Serialized as JSON holding the switch command, the current user id and the mode
            // string.
            string msg = JsonUtility.ToJson(new CommandMessage()
            {
                cmd = PlayerCMD.SwitchPlayerMode,
                id = GameStart.CurrentUserId,
                val = mode
            });

            networking.SendMsg(msg);

            Debugger.Log(msg);

        }
    }
}
