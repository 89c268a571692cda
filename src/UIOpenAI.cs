/*
 * The chat panel view. It holds the labels and input field that SendWebRequest reads, wires the
 * Close, Clear and Send buttons, and locks or unlocks player control as the dialog is shown or
 * hidden. ShowPanel sets OpenAIStatic.isTaking and takes control from the player. HidePanel
 * reverses that, stops any playing audio and sets the AI player's animator flag. On enable, the
 * chat is cleared if the player is now in a different space than last time.
 */
using MS;
using NAudio.Wave;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIOpenAI : UIBase
{
    public Text speaking;
    public Text answer;
    public Text notice;

    public InputField inputContent;

    public GameObject panel;
    public GameObject player;


    public Button btnClose;
    public Button btnClear;
    public Button btnSend;

    //The page's related methods
    private MSChatGPT mSChatGPT;


    /// <summary>
    /// The space id seen at the last enable. It is empty until the first enable inside a space, so
    /// the first visit never clears the chat.
    /// </summary>
    public string lastSpaceId;

   
    protected override void OnEnable()
    {
        base.OnEnable();

        if (LocalData.currEnterSpaceObj != null)
        {
            // Needs a SpaceTemplate on the entered space object. The chat is cleared only when an
            // earlier id exists and differs, for example "A" before and "B" now; staying in the
            // same space keeps the conversation.
            string currSpaceId = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>().spaceId;

            //Mixed pen memory does not refresh
            if (!string.IsNullOrEmpty(lastSpaceId) && !lastSpaceId.Equals(currSpaceId))
            {
                //Delete the content of the last space dialog box
                ClearChatContent();

            }

            //Record the space scene
            lastSpaceId = currSpaceId;
        }
        else
        {
            Debugger.Log("LocalData.currEnterSpaceObj is null.");
        }

    }

    public void ClearChatContent()
    {
        // Resets only these labels; the history list in SendWebRequest is not changed here.
        speaking.text = "You: ";
        answer.text = "";
        notice.text = "You can hold down the microphone and talk to me.";
    }


    protected override void Awake()
    {
        base.Awake();

        // Send goes to MSChatGPT on the same object, which must exist, or a click throws.
        mSChatGPT = GetComponent<MSChatGPT>();

        #region listen
        //Close the page
        btnClose.onClick.AddListener(() =>
        {

            AudioMgr.Ins.PlayClickAudio(AudioName.Close.ToString());

            Close();

        });

        //clear the content of the dialog
        btnClear.onClick.AddListener(() =>
        {

            AudioMgr.Ins.PlayClickAudio(AudioName.Click.ToString());

            ClearChatContent();

        });

        //Send message
        btnSend.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio(AudioName.Click.ToString());

            mSChatGPT.ClickButtonSendMessage();

        });
        #endregion
    }

    /// <summary>
    /// These empty overrides do not call base, so the UIBase Update and Start logic does not run
    /// for this panel.
    /// </summary>
    protected override void Update()
    {
    }

    protected override void Start()
    {
    }

    /// <summary>
    /// Unlike OnDisable, this path also sends the unlock through MirrorPlayer, and it clears
    /// isTaking so the interact key can open the panel again.
    /// </summary>
    public void HidePanel()
    {
        panel.SetActive(false);

        #region    Turn off the solution of clicking and controlling users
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



        OpenAIStatic.isTaking = false;

        //Hole the user's speak content display boxes
        if (LocalData.currApproachAiPlayerObj != null)
        {
            LocalData.currApproachAiPlayerObj.GetComponentInChildren<Animator>().SetBool("flag", true);
        }


        // Any reply still being spoken stops when the panel hides. OpenAIStatic.audioSource is
        // read without a null check, so it must be assigned.
        if (OpenAIStatic.audioSource.isPlaying)
        {
            OpenAIStatic.audioSource.Stop();
        }


    }

    /// <summary>
    /// isTaking is set before the panel shows, so PlayerInteraction's key handler will not open it
    /// a second time.
    /// </summary>
    public void ShowPanel()
    {
        OpenAIStatic.isTaking = true;

        panel.SetActive(true);

        #region    Click's solution to clicking and controlling users
        LocalData.isOtherInterac = true;
        LocalData.isCanCtrlUser = false;

        Transform localPlayerTransform = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayerTransform != null)
        {
            if (localPlayerTransform.GetComponent<MirrorPlayer>() != null)
            {
                MirrorPlayer mirrorPlayer = localPlayerTransform.GetComponent<MirrorPlayer>();
                mirrorPlayer.CmdSetOtherInteracBool(true);
                mirrorPlayer.CmdSetCanCtrlUserBool(false);
            }
        }
        #endregion
    }

    /// <summary>
    /// Only the local flags are reset on disable; the MirrorPlayer commands are sent by HidePanel.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        #region Unlock click and ctrl user
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;

        #endregion
    }



}
