/*
 * Holds an AI button and image plus a coroutine that asks the game server for the remaining AI
 * talk allowance of the current space. It does this through ServerResRequester.CheckAITalkTimes
 * and waits for it to finish.
 */
using MS;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class OutsideButtonManager : MonoBehaviour
{
    bool isShowing = false;

    private string lastEnterSpaceid = string.Empty;
    public Button btnAIButton;
    public GameObject curAIImage;

    void Start()
    {
    }

    IEnumerator CheckUserAllowedTalkTime()
    {
        // The request is made only when the current space id differs from lastEnterSpaceid.
        if (LocalData.currSpaceId != lastEnterSpaceid)
        {
            string path = "https://www.sample-land.example/api/v1/game/editor/space/callcheck?userId=" +
                          GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" +
                          LocalData.currSpaceId;
            Debugger.Log("CheckUserAllowedTalkTime:" + LocalData.currSpaceId);
            ServerResRequester request = new ServerResRequester();
            yield return StartCoroutine(request.CheckAITalkTimes(path));
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

}
