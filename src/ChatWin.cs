/*
 * Chat panel over Mirror: local text is sent as a command, the server attaches the sender's name
 * and broadcasts the line, and every client escapes it and appends it to the history. The server
 * keeps connNames, a static map from connection to display name, which gets an entry on a
 * connection's first message and is cleared when the server starts. The send button and an Enter
 * key at end of edit both go through SendMessage. Received lines are red when the name equals
 * localPlayerName and blue otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Mirror;
using Debug = Debugger;

public class ChatWin : NetworkBehaviour
{
    [SerializeField] Text chatHistory = null;
    [SerializeField] Scrollbar scrollbar = null;
    [SerializeField] InputField chatMessage = null;
    [SerializeField] Button sendButton = null;
    internal static string localPlayerName;
    internal static readonly Dictionary<NetworkConnectionToClient, string> connNames = new Dictionary<NetworkConnectionToClient, string>();
    void Awake()
    {
        chatMessage.onEndEdit.AddListener(OnEndEdit);
        sendButton.onClick.AddListener(() => SendMessage());

    }

    public override void OnStartServer()
    {
        connNames.Clear();
    }

    public override void OnStartClient()
    {
        chatHistory.text = "";
    }


    [Command(requiresAuthority = false)]
    private void CmdSend(string message, NetworkConnectionToClient sender = null)
    {
        Debug.Log("CmdSend=====" + message);

        if (!connNames.ContainsKey(sender))
        {
            // The name is the text before the first underscore in the connection's authentication
            // data, so "pilot_7" gives "pilot".
            connNames.Add(sender, ((string)sender.authenticationData).Split('_')[0]);
            Debug.Log("connNamesCunt=====" + connNames.Count);
        }

        if (!string.IsNullOrWhiteSpace(message))
        {
            RpcReceive(connNames[sender], message.Trim());
            Debug.Log("message=====" + message);
        }
    }

    [ClientRpc]
    void RpcReceive(string playerName, string message)
    {
        Debug.Log("message=====" + message);
        Debug.Log("playerName=====" + playerName);
        Debug.Log("localPlayerName=====" + localPlayerName);

        string displayName = EscapeRichText(playerName);
        string prefix = playerName == localPlayerName ?
            $"<color=red>{displayName}:</color> " :
            $"<color=blue>{displayName}:</color> ";

        AppendMessage(prefix + EscapeRichText(message));
    }

    private static string EscapeRichText(string text)
    {
        // A zero-width space after each '<' stops player text from forming rich-text tags such as
        // colour changes, and the text still looks the same.
        return string.IsNullOrEmpty(text) ? string.Empty : text.Replace("<", "<\u200B");
    }

    void AppendMessage(string message)
    {
        StartCoroutine(AppendAndScroll(message));
    }

    IEnumerator AppendAndScroll(string message)
    {
        chatHistory.text += message + "\n";

        // Waiting two frames lets the Text and its layout grow to fit the new line before the
        // scrollbar is set, so the position applies to the new height.
        yield return null;
        yield return null;

        scrollbar.value = 0;
    }

    public void ExitButtonOnClick()
    {
        NetworkManager.singleton.StopHost();
    }

    public void ToggleButton(string input)
    {
        sendButton.interactable = !string.IsNullOrWhiteSpace(input);
    }

    public void OnEndEdit(string input)
    {

        // onEndEdit also fires when the field loses focus, so only an end of edit caused by Enter
        // or Submit sends the message.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetButtonDown("Submit"))
        {
            SendMessage();

        }
    }

    public void SendMessage()
    {
        if (!string.IsNullOrWhiteSpace(chatMessage.text))
        {
            Debug.Log(chatMessage.text);
            CmdSend(chatMessage.text.Trim(), NetworkServer.localConnection); // host mode: the sender is the host's own connection
            chatMessage.text = string.Empty;
            chatMessage.ActivateInputField();
            Debug.Log(chatMessage.text);

        }
    }
}
