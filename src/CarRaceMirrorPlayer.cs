/*
 * Selects which car model child to show on each networked player and prepares that car's physics.
 * On the local player, Start activates the CarCtrl child named after
 * CarRaceMaster.Ins.selectedCarName, configures the Rigidbody and RCCP_CarController, and
 * registers with RCCP_SceneManager. It then calls CmdSetPlayerCar, and the server relays that as
 * RpcSetPlayerCar so other clients activate the same model on their copy. Separately,
 * OnStartLocalPlayer sends a "carName;netId" string into the server-written playerList. The synced
 * myCarName uses the same format, so its hook can find the player by netId. SetCarEngineInfo tunes
 * engine values per car name.
 */
using Mirror;
using System;
using UnityEngine;

public partial class CarRaceMirrorPlayer : NetworkBehaviour
{

    /// <summary>
    /// Holds the local player's instance; OnStartClient assigns it only when isLocalPlayer is
    /// already true at that point.
    /// </summary>
    public static   CarRaceMirrorPlayer Ins;


    /// <summary>
    /// Expected format is "carName;netId", e.g. "ViperRigged;5"; when the server changes the value,
    /// Mirror runs the hook on clients.
    /// </summary>
    [SyncVar(hook = nameof(ActivateCarForLastPlayer))]
    public string myCarName = string.Empty;

    /// <summary>
    /// List on this player object that only the server writes; OnStartLocalPlayer asks the server
    /// to add this player's own "carName;netId" entry.
    /// </summary>
    public SyncList<string> playerList = new SyncList<string>();


    /// <summary>
    /// requiresAuthority = false lets any client call this on any player object; the server's
    /// assignment then syncs myCarName and fires the hook on clients.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void ChangeCarName(string carName)
    {
        myCarName = carName;

    }
    /// <summary>
    /// Splits the value, searches active NetworkIdentity objects for the matching netId and
    /// activates each CarCtrl child whose GameObject name equals the car part. Example:
    /// "BMWRigged;7" shows the BMWRigged child under the object with netId 7. Models are only ever
    /// switched on, and parts after the second are ignored.
    /// </summary>
    public void ActivateCarForLastPlayer(string oldValue, string newValue)
    {
        Debugger.Log("SyncVar oldValue:" + oldValue + ",newValue:" + newValue);

        if (string.IsNullOrEmpty(newValue))
        {
            return;
        }

        string[] carInfo = newValue.Split(";");
        // A value without ';' leaves the scene unchanged.
        if (carInfo.Length < 2)
        {
            return;
        }

        // This local shadows the myCarName field, so from here on it means only the car part of
        // the string.
        string myCarName = carInfo[0];
        string netID = carInfo[1];


        // FindObjectsOfType skips inactive objects, and netId is compared as its decimal string.
        foreach (var item in GameObject.FindObjectsOfType<NetworkIdentity>())
        {
            if (item.netId.ToString().Equals(netID))
            {
                Debugger.Log("PlayerList_Callback execute newItem find user");

                // true includes inactive children, which is needed because the models to switch on
                // are the inactive ones.
                foreach (var playerModel in item.transform.GetComponentsInChildren<CarCtrl>(true))
                {

                    if (playerModel.gameObject.name == myCarName)
                    {
                        Debugger.Log("ProcessReadyPlayerMeUrl execute newItem set user");
                        playerModel.gameObject.SetActive(true);
                    }
                }
            }
        }

    }


    public override void OnStartServer()
    {
        base.OnStartServer();
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        if (isLocalPlayer)
        {
            Ins = this;
            Debugger.Log("Local player set Ins");
        }



    }

    /// <summary>
    /// Runs only on the owning client. The callback is attached before the command is sent, so list
    /// changes that come back from the server reach PlayerList_Callback.
    /// </summary>
    public override void OnStartLocalPlayer()
    {
        playerList.Callback += PlayerList_Callback;

        CmdAddNewPlayer(CarRaceMaster.Ins.selectedCarName + ";" + this.netId.ToString());

    }


    /// <summary>
    /// Runs on the server for the owner's call from Start and only forwards the name to every
    /// client.
    /// </summary>
    [Command]
    private void CmdSetPlayerCar(string carName)
    {
        RpcSetPlayerCar(carName);
    }

    /// <summary>
    /// Needs authority, so only the owner can add an entry; each call appends, so a repeated call
    /// gives a duplicate entry.
    /// </summary>
    [Command]
    public void CmdAddNewPlayer(string carName)
    {
        playerList.Add(carName);

        Debugger.Log("playerList.Count=========" + playerList.Count);

    }


    /// <summary>
    /// Runs on every client for this object. The owner is skipped because its Start already set up
    /// the car; other clients show the matching model and apply the same Rigidbody setup as Start,
    /// and also enable AeroDynamics.
    /// </summary>
    [ClientRpc]
    private void RpcSetPlayerCar(string carName)
    {




        if (!isLocalPlayer)
        {

            Debugger.Log("RpcSetPlayerCar");
            foreach (var playerModel in this.transform.GetComponentsInChildren<CarCtrl>(true))
            {

                // The activeSelf test makes a repeated RPC for a model that is already shown do
                // nothing, so the physics setup is not applied twice.
                if (playerModel.gameObject.name == carName && !playerModel.gameObject.activeSelf)
                {
                    playerModel.gameObject.SetActive(true);

                    RCCP_CarController carController = transform.GetComponent<RCCP_CarController>();



                    carController.canControl = true;
                    Rigidbody rb = transform.GetComponent<Rigidbody>();
                    CapsuleCollider capsuleCollider = transform.GetComponent<CapsuleCollider>();
                    carController.canControl = true;
                    capsuleCollider.enabled = false;
                    rb.useGravity = true;
                    rb.mass = 1600f;
                    rb.drag = 0.0025f;
                    rb.angularDrag = .35f;
                    rb.automaticCenterOfMass = true;
                    rb.automaticInertiaTensor = true;
                    rb.interpolation = RigidbodyInterpolation.Interpolate;
                    rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
                    // ~FreezeAll clears every position and rotation freeze flag, leaving the body
                    // free on all six axes.
                    rb.constraints = ~RigidbodyConstraints.FreezeAll;
                    carController.AeroDynamics.enabled = true;
                    RCCP_WheelCollider[] wheelColliders = carController.AllWheelColliders;
                    if (wheelColliders.Length > 0)
                    {
                        for (int i = 0; i < wheelColliders.Length; i++)
                        {
                            wheelColliders[i].alignWheels = true;
                        }

                    }
                }
            }
        }



    }


    private void Awake()
    {

    }

    /// <summary>
    /// Depends on isLocalPlayer. Only the owner activates its chosen model, sets up physics,
    /// registers the controller and then tells the server which car to show elsewhere.
    /// </summary>
    private void Start()
    {

        RCCP_CarController carController = transform.GetComponent<RCCP_CarController>();

        if (isLocalPlayer)
        {
            Debugger.Log("RCCP_CarController.Ins.isLocalPlayer = true");

            foreach (var playerModel in this.transform.GetComponentsInChildren<CarCtrl>(true))
            {

                // The match is by exact GameObject name; if no child matches, no model is shown
                // but the physics setup still runs.
                if (playerModel.gameObject.name == CarRaceMaster.Ins.selectedCarName)
                {
                    playerModel.gameObject.SetActive(true);
                }

            }



            carController.canControl = true;
            Rigidbody rb = transform.GetComponent<Rigidbody>();
            CapsuleCollider capsuleCollider = transform.GetComponent<CapsuleCollider>();
            carController.canControl = true;
            capsuleCollider.enabled = false;
            rb.useGravity = true;
            rb.mass = 1600f;
            rb.drag = 0.0025f;
            rb.angularDrag = .35f;
            rb.automaticCenterOfMass = true;
            rb.automaticInertiaTensor = true;
            rb.interpolation = RigidbodyInterpolation.Interpolate;
            rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
            rb.constraints = ~RigidbodyConstraints.FreezeAll;
            RCCP_WheelCollider[] wheelColliders = carController.AllWheelColliders;
            if (wheelColliders.Length > 0)
            {
                for (int i = 0; i < wheelColliders.Length; i++)
                {
                    wheelColliders[i].alignWheels = true;
                }

            }


            RCCP_SceneManager.Ins.RegisterPlayer(carController);



            // Sent last, once the local car is fully set up.
            CmdSetPlayerCar(CarRaceMaster.Ins.selectedCarName);



        }
        else
        {

            Debugger.Log("RCCP_CarController.Ins.isLocalPlayer = false");
        }





    }

    private void Update()
    {


    }

    /// <summary>
    /// Sets engine tuning for six known car names; any other name, including an empty one, leaves
    /// the engine unchanged. Each case writes the same nine fields, and all share acceleration 0.75
    /// and deceleration 0.35.
    /// </summary>
    public void SetCarEngineInfo(string carName, RCCP_CarController rCCP_CarController)
    {
        switch (carName)
        {
            case "NissanBlueR":
                rCCP_CarController.Engine.minEngineRPM = 750;
                rCCP_CarController.Engine.maxEngineRPM = 6800;
                rCCP_CarController.Engine.maxTorqueAtRPM = 5800f;
                rCCP_CarController.Engine.turboCharged = true;
                rCCP_CarController.Engine.maxTurboChargePsi = 12;
                rCCP_CarController.Engine.turboChargerCoEfficient = 3f;
                rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
                rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
                rCCP_CarController.Engine.maximumTorqueAsNM = 632;
                break;

            case "LamboYRigged":
                rCCP_CarController.Engine.minEngineRPM = 750;
                rCCP_CarController.Engine.maxEngineRPM = 7100;
                rCCP_CarController.Engine.maxTorqueAtRPM = 5900f;
                // Cars without a turbo also get zero boost pressure and a zero coefficient, so
                // values from an earlier turbo setup do not remain.
                rCCP_CarController.Engine.turboCharged = false;
                rCCP_CarController.Engine.maxTurboChargePsi = 0;
                rCCP_CarController.Engine.turboChargerCoEfficient = 0f;
                rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
                rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
                rCCP_CarController.Engine.maximumTorqueAsNM = 580;
                break;

            case "TeslaRedR":
                rCCP_CarController.Engine.minEngineRPM = 750;
                rCCP_CarController.Engine.maxEngineRPM = 13000;
                rCCP_CarController.Engine.maxTorqueAtRPM = 10000f;
                rCCP_CarController.Engine.turboCharged = false;
                rCCP_CarController.Engine.maxTurboChargePsi = 0;
                rCCP_CarController.Engine.turboChargerCoEfficient = 0f;
                rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
                rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
                rCCP_CarController.Engine.maximumTorqueAsNM = 1666.67f;

                break;

            case "ViperRigged":
                rCCP_CarController.Engine.minEngineRPM = 750;
                rCCP_CarController.Engine.maxEngineRPM = 6200;
                rCCP_CarController.Engine.maxTorqueAtRPM = 5000f;
                rCCP_CarController.Engine.turboCharged = false;
                rCCP_CarController.Engine.maxTurboChargePsi = 0;
                rCCP_CarController.Engine.turboChargerCoEfficient = 0f;
                rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
                rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
                rCCP_CarController.Engine.maximumTorqueAsNM = 814;
                break;

            case "VisionAVTR":
                rCCP_CarController.Engine.minEngineRPM = 750;
                rCCP_CarController.Engine.maxEngineRPM = 18000;
                rCCP_CarController.Engine.maxTorqueAtRPM = 15000f;
                rCCP_CarController.Engine.turboCharged = false;
                rCCP_CarController.Engine.maxTurboChargePsi = 0;
                rCCP_CarController.Engine.turboChargerCoEfficient = 0f;
                rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
                rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
                rCCP_CarController.Engine.maximumTorqueAsNM = 477;
                break;

            case "BMWRigged":
                rCCP_CarController.Engine.minEngineRPM = 750;
                rCCP_CarController.Engine.maxEngineRPM = 6250;
                rCCP_CarController.Engine.maxTorqueAtRPM = 5500f;
                rCCP_CarController.Engine.turboCharged = true;
                rCCP_CarController.Engine.maxTurboChargePsi = 12;
                rCCP_CarController.Engine.turboChargerCoEfficient = 3f;
                rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
                rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
                rCCP_CarController.Engine.maximumTorqueAsNM = 600;
                break;



            default:
                break;
        }

    }

}
