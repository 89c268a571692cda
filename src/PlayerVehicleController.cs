/*
 * Networked Mirror component that switches a vehicle between wheeled driving and hovering. It does
 * this by reconfiguring the Rigidbody, the capsule collider, the RCCP car controller and the hover
 * thrusters. Run state and the chosen car and airplane names are SyncVars, written on the server
 * through Command methods. CmdSwitchToRunState and CmdSwitchToHoverState carry no Mirror
 * attribute, so they call the Rpc-named methods directly on the calling instance. Those methods
 * then report the new state with CmdSetRunStateBool.
 */
using UnityEngine;
using Mirror;
using UnityEngine.UI;

public class PlayerVehicleController : NetworkBehaviour
{
    /// <summary>
    /// True means wheeled driving, false means hovering; only the server writes it, and clients
    /// receive the synced value.
    /// </summary>
    [SyncVar] public bool isRunState = true;
    [SyncVar] public string currCarName = "VisionAVTR";
    [SyncVar] public string currAirplaneName = "J31";

    #region Components
     public HoverThrusters hoverThrusters;
     public RCCP_CarController rCCP_CarController;
     public Rigidbody rigbody;
     public CapsuleCollider capsuleCollider;
     public Transform carOrientTf;
     public DriveCar driveCar;
     public DriveWarjet driveWarjet;
    #endregion

    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();

        // The local player asks the server to store "J31", the same as the default.
        CmdSetAirplaneName("J31");
    }


    private void Update()
    {
        if (isLocalPlayer)
        {
        }

    }

    /// <summary>
    /// Runs on the server; assigning the SyncVar pushes the value to clients.
    /// </summary>
    [Command]
    public void CmdSetRunStateBool(bool isRunState)
    {
        this.isRunState = isRunState;
    }

    public void CmdSwitchToRunState()
    {
        RpcSwitchToRunState();

    }
    public void RpcSwitchToRunState()
    {
        // Returns when neither car control nor thrusters are active, so neither mode is applied.
        if (rCCP_CarController.canControl == false && hoverThrusters.enabled == false)
            return;

        // Acts only when currently hovering.
        if (!isRunState)
        {
            carOrientTf.localEulerAngles = Vector3.zero;

            rCCP_CarController.canControl = true;
            hoverThrusters.enabled = false;
            capsuleCollider.enabled = false;
            rigbody.useGravity = true;
            rigbody.mass = 1600;
            rigbody.drag = 0.0025f;
            rigbody.angularDrag = 0.35f;
            rigbody.automaticCenterOfMass = true;
            rigbody.automaticInertiaTensor = true;
            rigbody.interpolation = RigidbodyInterpolation.Interpolate;
            rigbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
            // Complementing FreezeAll clears every constraint bit, freeing all position and
            // rotation axes.
            rigbody.constraints = ~RigidbodyConstraints.FreezeAll;
            rCCP_CarController.AeroDynamics.enabled = true;


            RCCP_WheelCollider[] wheelColliders = rCCP_CarController.AllWheelColliders;

            if (wheelColliders.Length > 0)
            {
                for (int i = 0; i < wheelColliders.Length; i++)
                {
                    wheelColliders[i].alignWheels = true;
                }
            }

            driveCar.carCtrl.flameThrowerRootObj.SetActive(false);
            // The local isRunState flips only once the server's SyncVar update arrives.
            CmdSetRunStateBool(true);
        }
    }

    public void CmdSwitchToHoverState()
    {
        RpcSwitchToHoverState();

    }

    public void RpcSwitchToHoverState()
    {
        if (rCCP_CarController.canControl == false && hoverThrusters.enabled == false)
            return;

        if (isRunState)
        {
            // Hover uses mass 100, drag 2, no gravity and continuous collision, with thrusters
            // taking over from the car controller.
            rCCP_CarController.canControl = false;
            hoverThrusters.enabled = true;
            rigbody.angularDrag = 2;
            rigbody.mass = 100;
            rigbody.drag = 2;
            rigbody.automaticCenterOfMass = false;
            rigbody.automaticInertiaTensor = false;
            rigbody.interpolation = RigidbodyInterpolation.None;
            capsuleCollider.enabled = true;
            rigbody.useGravity = false;
            rigbody.interpolation = RigidbodyInterpolation.None;
            rigbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
            rCCP_CarController.AeroDynamics.enabled = false;

            RCCP_WheelCollider[] wheelColliders = rCCP_CarController.AllWheelColliders;

            if (wheelColliders.Length > 0)
            {
                for (int i = 0; i < wheelColliders.Length; i++)
                {
                    wheelColliders[i].alignWheels = false;
                }
            }

            // The flame thrower root is shown only while hovering.
            driveCar.carCtrl.flameThrowerRootObj.SetActive(true);
            CmdSetRunStateBool(false);

        }
    }

    #region Command

    /// <summary>
    /// Runs on the server; the SyncVar carries the name to clients.
    /// </summary>
    [Command]
    public void CmdSetAirplaneName(string airplaneName)
    {
        this.currAirplaneName = airplaneName;
    }


    [Command]
    public void CmdSetCarName(string carName)
    {
        this.currCarName = carName;
    }
    #endregion

}
