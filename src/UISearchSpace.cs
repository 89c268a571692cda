/*
 * Looks up a space by the typed id. When the returned data has a status, it moves the view to that
 * location by raising the geocode search event. The search button and Enter in the input field
 * start the same request. The button stays disabled and a loading UI stays shown until a callback
 * answers. OnEnable clears the input, the result text and the button state.
 */
using System.Collections;
using System.Collections.Generic;
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UISearchSpace : UIBase
{
    public InputField inputSpaceId;
    public Text txtResult;
    public Button btnSearch;
    public Button btnCancel;

    protected override void Awake()
    {
        base.Awake();
        inputSpaceId.onEndEdit.AddListener(delegate (string value)
        {
            // onEndEdit also fires when the field loses focus, so the Return keys are checked to
            // search only on Enter.
            if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
            {
                AudioMgr.Ins.PlayClickAudio("Click");

                if (string.IsNullOrEmpty(inputSpaceId.text))
                {
                    txtResult.text = "Space ID is empty, please try again.";
                    return;
                }
                btnSearch.enabled = false;
                UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");

                ToolMgr.Ins.GetSpaceData(inputSpaceId.text, GetSpaceDataCallBack, GetErrorSpaceDataCallBack);

            }
        });
        btnSearch.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (string.IsNullOrEmpty(inputSpaceId.text))
            {
                txtResult.text = "Space ID is empty, please try again.";
                return;
            }
            btnSearch.enabled = false;
            UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");

            ToolMgr.Ins.GetSpaceData(inputSpaceId.text, GetSpaceDataCallBack, GetErrorSpaceDataCallBack);
        });
        btnCancel.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        inputSpaceId.text = "";
        txtResult.text = "";
        btnSearch.enabled = true;
    }

    private void GetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        // An empty status is treated as a space that exists but is not deployed, and the search
        // button is re-enabled.
        if (string.IsNullOrEmpty(newSpaceData.status))
        {
            btnSearch.enabled = true;
            UIMgr.Ins.Close(UIType.UILoading);
            txtResult.text = "This Space is not deployed on Earth, please try again";
            return;
        }
        txtResult.text = "Search success!";
        StartCoroutine(IEDelayTeleportSpace(newSpaceData));
    }

    IEnumerator IEDelayTeleportSpace(NewSpaceData newSpaceData)
    {
        // The 1.5-second pause keeps "Search success!" visible before the panel closes.
        yield return new WaitForSeconds(1.5f);
        // The order is posY, posX, posZ; for example, posY 10, posX 20 and posZ 0 give "10,20,0".
        string locationStr = newSpaceData.posY + "," + newSpaceData.posX + "," + newSpaceData.posZ;
        EventMgr.Ins.ExecuteEvent(EventTypes.BtnInputSearchGeocode, locationStr);
        Close();
    }

    private void GetErrorSpaceDataCallBack()
    {
        btnSearch.enabled = true;
        UIMgr.Ins.Close(UIType.UILoading);
        txtResult.text = "Space ID is incorrect or not exist. Please re-enter it.";
    }
}
