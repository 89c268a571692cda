/*
 * Dialog for naming an AI agent. Confirm requires a non-empty name, writes the name and
 * description into the referenced ObjectCtrl's describe field, gives the player back control and
 * closes. Cancel only closes. On every disable, the local flags and the MirrorPlayer commands
 * clear the other-interaction state and return control to the player. Either button sets
 * isFinished to true.
 */
using MS;
using TriLibCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIAIAgentInput : UIBase
{
    public InputField inputAIAgentName;
    public InputField inputAIAgentDesc;
    public Button btnConfirm;
    public Button btnCancel;

    public bool isFinished;
    /// <summary>
    /// May be null; confirming then stores nothing and just closes.
    /// </summary>
    public ObjectCtrl objectCtrlAIAgent;//The object referenced by this UI


    protected override void OnEnable()
    {
        // After the base call, only the name field is cleared; the description keeps its previous
        // text.
        base.OnEnable();


        //Clear text
        inputAIAgentName.text = "";
    }

    protected override void OnDisable()
    {
        base.OnDisable();


        #region    Unlock click and ctrl user
        // The local flags are reset first. The MirrorPlayer commands then send the same state
        // through the player object, and are skipped when there is no local player or it has no
        // MirrorPlayer.
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;

        Transform localPlayerTransform = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayerTransform != null)
        {
            if (localPlayerTransform.GetComponent<MirrorPlayer>() != null)
            {
                MirrorPlayer mirrorPlayer = localPlayerTransform.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(false);
                mirrorPlayer.CmdSetCanCtrlUserBool(true);

             
            }
        }
     
        #endregion
    }

    protected override void Awake()
    {
        base.Awake();

        #region listen 
        btnConfirm.onClick.AddListener(() =>
        {

            AudioMgr.Ins.PlayClickAudio(AudioName.Click.ToString());

            //Check the user name is empty or not
            if (string.IsNullOrEmpty(inputAIAgentName.text))
            {
                // An empty name shows a tip and returns, leaving the dialog open and isFinished
                // unchanged.
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "The AI agent name you entered is empty, please re-enter it.");

                return;
            }

            //Submit content
            if (objectCtrlAIAgent != null)
            {
                // For example, name "Helper" and description "a guide" give "Helper.Your
                // indroduction is a guide"; an empty description leaves the sentence ending in "is
                // ".
                objectCtrlAIAgent.describe = inputAIAgentName.text + ".Your indroduction is " + inputAIAgentDesc.text;

                Debugger.Log("AIAgent.describe:" + objectCtrlAIAgent.describe);
            }

            #region    Unlock click and ctrl user
            LocalData.isOtherInterac = false;
            LocalData.isCanCtrlUser = true;

            Transform localPlayerTransform = PlayerRolesMaster.Ins.localPlayer;
            if (localPlayerTransform != null)
            {
                if (localPlayerTransform.GetComponent<MirrorPlayer>() != null)
                {
                    MirrorPlayer mirrorPlayer = localPlayerTransform.GetComponent<MirrorPlayer>();
                    mirrorPlayer.CmdSetOtherInteracBool(false);
                    mirrorPlayer.CmdSetCanCtrlUserBool(true);
                }
            }

            #endregion

            isFinished = true;

            //Use status
            Close();

        });

        btnCancel.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio(AudioName.Close.ToString());

            isFinished = true;

            //Turn off
            Close();

        });
        #endregion
    }

    // When the confirm button is clicked, the user's input text is saved
    public void ConfirmUserName()
    {
        // Logs and closes without storing the name or setting isFinished.
        Debugger.Log(inputAIAgentName.text);

        Close();
    }

    // When the cancel button is clicked, close the input box
    public void CancelUserNameInput()
    {
        // Destroys the dialog object itself, unlike the buttons, which go through Close.
        gameObject.SetActive(false); // Close input box
        Destroy(gameObject);
    }
}
