using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Mirror;
using MS;

using Debug = Debugger;

public class SendChatMessage : NetworkBehaviour
{
    public static SendChatMessage Ins;
    public static string localPlayerNameAndSkinCode;







    private int maxMessageCount = 99;
    //本地玩家
    private Transform player;
    //聊天内容
    private string content;
    private string skinCode;

    //图标消息记数
    private int MessageCount;
    private void Awake()
    {
        Ins = this;
    }

    public override void OnStartServer()
    {

    }

    public override void OnStartClient()
    {
        if (UIMgr.Ins.GetUI<UIChat>() != null)
        {
            UIMgr.Ins.GetUI<UIChat>().chatHistory.text = "";
        }
    }


    [Command(requiresAuthority = false)]
    private void CmdSend(string nameAndSkinCode, string message)
    {
        if (!string.IsNullOrWhiteSpace(message))
        {
            RpcReceive(nameAndSkinCode, message.Trim());
        }
    }

    private void Update()
    {
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
        }
    }

    [ClientRpc]
    public void RpcReceive(string playerNameAndSkinCode, string message)
    {
        string[] nameAndSkinCode = (playerNameAndSkinCode ?? string.Empty).Split('_');
        string[] localName = (localPlayerNameAndSkinCode ?? string.Empty).Split('_');
        this.skinCode = nameAndSkinCode.Length > 1 ? string.Join("_", nameAndSkinCode, 1, nameAndSkinCode.Length - 2) : string.Empty;

        string displayName = EscapeRichText(nameAndSkinCode[0]);
        string prefix = nameAndSkinCode[0] == localName[0] ?
                 $"<color=cyan>{displayName}:</color> " :
                 $"<color=blue>{displayName}:</color> ";
        AppendMessage(prefix + EscapeRichText(message));
    }

    private static string EscapeRichText(string text)
    {
        return string.IsNullOrEmpty(text) ? string.Empty : text.Replace("<", "<\u200B");
    }

    void AppendMessage(string message)
    {
        StartCoroutine(AppendAndScroll(message));
    }

    IEnumerator AppendAndScroll(string message)
    {
        if (UIMgr.Ins.GetUI<UIChat>() != null)
        {
            UIMgr.Ins.GetUI<UIChat>().chatHistory.text += message + "\n";
            content = message;
            string objName = "ChatMessageItem";

            AssetMgr.Ins.LoadAsset<GameObject>(objName, LoadChatMessageItemCompleteCallBack);

            yield return null;
            yield return null;

            UIMgr.Ins.GetUI<UIChat>().scrollbar.value = 0;

            if (UIMgr.Ins.GetUI<UIChat>().isOpenChatWin)
            {
                if (UIMgr.Ins.GetUI<UIMain>().imgMessageReminder.gameObject.activeSelf == false)
                {
                    MessageCount = 0;
                }

                UIMgr.Ins.GetUI<UIMain>().imgMessageReminder.gameObject.SetActive(true);
                MessageCount++;
                if (MessageCount >= maxMessageCount)
                {
                    UIMgr.Ins.GetUI<UIMain>().imgMessageReminder.GetComponentInChildren<Text>().text = maxMessageCount.ToString() + "+";
                }
                else
                {
                    UIMgr.Ins.GetUI<UIMain>().imgMessageReminder.GetComponentInChildren<Text>().text = MessageCount.ToString();
                }
            }

        }

    }

    void LoadChatMessageItemCompleteCallBack(UnityEngine.Object assetObj)
    {
        GameObject cameraObj = GameObject.Instantiate(assetObj as GameObject);

        cameraObj.name = assetObj.name;
        InputField inputField = UIMgr.Ins.GetUI<UIChat>().chatMessage;

        Debug.Log("LoadChatMessageItemCompleteCallBack   skinCode==============" + skinCode);

        cameraObj.GetComponent<ChatMessageItem>().SetTxtMessageInfo(content, skinCode);
        cameraObj.transform.SetParent(UIMgr.Ins.GetUI<UIChat>().container, false);
        cameraObj.transform.localPosition = Vector3.up * 10000;

        cameraObj.transform.localScale = Vector3.one;
        content = "";
    }

    public void ExitButtonOnClick()
    {
        NetworkManager.singleton.StopHost();
    }


    public void OnEndEdit(string input)
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetButtonDown("Submit"))
        {
            SendMessage();
        }
    }

    public void SendMessage()
    {
        if (player == null)
        {
            return;
        }
        if (player.GetComponent<MirrorPlayer>() == null)
        {
            return;
        }
        string nameAndSkinCode = player.GetComponent<MirrorPlayer>().playerNameAndSkinCode;

        if (UIMgr.Ins.GetUI<UIChat>() == null)
        {
            return;
        }

        InputField inputField = UIMgr.Ins.GetUI<UIChat>().chatMessage;
        if (!string.IsNullOrWhiteSpace(inputField.text))
        {

            Debug.Log("inputField.text=====" + inputField.text);
            CmdSend(nameAndSkinCode, inputField.text.Trim());
            inputField.text = string.Empty;
            inputField.ActivateInputField();


        }
    }
}
