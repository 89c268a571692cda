/*
 * Sends the space ID typed in the input field to ToolMgr.GetSpaceData when the button is clicked,
 * and logs the name of the space data that comes back.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetSpaceDataTest : MonoBehaviour
{
    public InputField inputSpaceId;
    public Button btnGetSpaceData;

    private void Awake()
    {
        btnGetSpaceData.onClick.AddListener(() =>
        {
            string spaceId = inputSpaceId.text;

            // The text goes out as typed, with no check for empty input.
            ToolMgr.Ins.GetSpaceData(spaceId, GetSpaceDataCallBack);
        });
    }

    void GetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        Debugger.Log("space name====" + newSpaceData.name);
    }
}
