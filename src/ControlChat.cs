/*
 * Runs a chat box. Enter sends the typed text through WebServiceApplication and echoes it locally
 * with the user's name. Messages raised by PlayerRolesMaster.ChatMessageReceiver are parsed as
 * JSON and appended. Awake must fetch PlayerRolesMaster.Ins before Start subscribes to it.
 */
using BestHTTP.JSON.LitJson;
using Mapbox.Json;
using Mirror;
using System;
using UnityEngine;
using UnityEngine.UI;



public class ControlChat : MonoBehaviour
{

    /// <summary>
    /// Read once when the component is created, so later changes to GameStart.username do not show
    /// in chat.
    /// </summary>
    private string username = GameStart.username;
    public InputField chatInput;
    public Text chatText;
    public ScrollRect scrollRect;
    public PlayerRolesMaster playerRolesMaster;

    void Awake()
    {
        playerRolesMaster = PlayerRolesMaster.Ins;

    }

    private void Start()
    {
        ShowTextInfo();

        playerRolesMaster.ChatMessageReceiver += PlayerRolesMaster_ChatMessageReceiver;
    }

    private void ShowTextInfo()
    {
        string information = "\n   ";
        chatText.text += information;
        //清除输入框

        chatInput.text = "";
        //输入框获取焦点
        chatInput.ActivateInputField();

        // The first forced update lets the scroll rect see the new text height before it moves to
        // the bottom; the second applies that position at once.
        Canvas.ForceUpdateCanvases();
        //可滑动区域滑动到最底部
        scrollRect.verticalNormalizedPosition = 0;

        Canvas.ForceUpdateCanvases();

    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {


            if (chatInput.text != "")
            {
                //Server
                SendInfo(chatInput.text);


                string information = "\n  " + "<color='red'>" + username + "</color>" + ": " + chatInput.text;

                chatText.text += information;
                //清除输入框

                chatInput.text = "";
                //输入框获取焦点
                chatInput.ActivateInputField();

                Canvas.ForceUpdateCanvases();
                //可滑动区域滑动到最底部
                scrollRect.verticalNormalizedPosition = 0;

                Canvas.ForceUpdateCanvases();
            }


        }






    }



    private void SendInfo(string info)
    {
        // Send errors are logged and swallowed, so the local echo below still appears.
        try
        {
            WebServiceApplication webServiceApplication = new WebServiceApplication();

            webServiceApplication.SendInfoWebSocket(info);
        }
        catch (Exception ex)
        {
            Debugger.Log(" sendInfo  error ! error:" + ex.ToString());
        }

    }
    private void PlayerRolesMaster_ChatMessageReceiver(object sender, InformationEventArgs e)
    {
        Debugger.Log("-----------------------------------------------------------------------------chatMessage：" + e.Information);

        // The payload must be a JSON object with "val" for the text and "name" for the sender.
        JsonData jsonData = JsonMapper.ToObject(e.Information);
        string chatMessage = e.Information;

        chatMessage = jsonData["val"].ToString();
        string playerName = jsonData["name"].ToString();


        chatMessage = "\n  " + "<color='red'>" + playerName + "</color>"+":<b> " + chatMessage +"</b>";



        chatText.text += chatMessage;



        Canvas.ForceUpdateCanvases();
        //可滑动区域滑动到最底部
        scrollRect.verticalNormalizedPosition = 0;

        Canvas.ForceUpdateCanvases();


    }




}
