/*
 * Entry panel for online battles. Open shows only the game-room list, points the scroll view at
 * it, sets the title and starts a fresh RoomData in GameData whose battle result carries the
 * current user and session ids. Closing clears any chosen battle location from both the room and
 * its result. Awake also clears LocalData.currPlayerNationalFlagPre, once for each instance.
 */
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using MS;


public class UIJoinOrCreateGame : UIBase
{
    public Text txtTitle;
    public Button btnClose;
    public ScrollRect scrollRect;



    public GameObject gameRoomListContentObj;
    public GameObject gameListContentObj;
    public GameObject battleLocatListContentObj;
    public GameObject nationFlagListContentObj;




    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");


            // Both location fields are cleared together so the room and its battle result stay
            // equal.
            if (!string.IsNullOrEmpty(GameData.currRoomData.battleLocation))
            {
                GameData.currRoomData.battleLocation = "";
                GameData.currRoomData.battleResultData.battleLocation = "";
            }

            Close();
        });

        LocalData.currPlayerNationalFlagPre = "";

    }



    public override void Open(params object[] args)
    {
        base.Open(args);

        gameRoomListContentObj.SetActive(true);
        gameListContentObj.SetActive(false);
        battleLocatListContentObj.SetActive(false);
        nationFlagListContentObj.SetActive(false);


        // The ScrollRect scrolls whichever object is its content, so showing another list needs
        // this reassigned.
        scrollRect.content = gameRoomListContentObj.GetComponent<RectTransform>();
        SetTitle("Select the type of game battle");




        // A new RoomData on every Open drops the choices from any earlier visit.
        GameData.currRoomData = new RoomData();

        // 拼接对战玩家的userId 和 sessionId
        GameData.currRoomData.battleResultData.userId = GameStart.CurrentUserId;
        GameData.currRoomData.battleResultData.sessionId = GameStart.SessionId;
    }

    public void SetTitle(string title)
    {
        txtTitle.text = title;
    }



}
