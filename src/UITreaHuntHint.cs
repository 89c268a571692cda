/*
 * Popup panel whose address buttons send the local player to a preset city. Awake names each
 * address button after its child label and wires every click to one handler. A click first needs a
 * local player carrying a MirrorPlayer that has no car controller. It then turns the label into a
 * full place name. If that name differs from the stored current location, the handler clears
 * treasure hunt flags, closes and reopens the loading and main UIs, and raises a geocode search
 * event with the name.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UITreaHuntHint: MS.UIBase
{
    [Header("热场景按钮相关内容")]
    public Text txtTitle;
    public Text txtHint;
    public Button btnClose;

	[Header("带我离开（或传送）相关预制")]
	public Button btnLeaveFor;	
	public Button[] addressBtns;
	private string currAddress;


	protected override void Awake()
    {
		base.Awake();
		btnClose.onClick.AddListener(() =>
		{
			AudioMgr.Ins.PlayClickAudio("Close");
			Close();
		});

		for (int i = 0; i < addressBtns.Length; i++)
		{			
			Text childText = addressBtns[i].transform.GetChild(0).GetComponent<Text>();//子物体名称的文本内容
			// The "Btn_" prefix lets the click handler recover the label by splitting on '_', e.g.
			// label "Dubai" gives "Btn_Dubai".
			addressBtns[i].name = "Btn_" + childText.text;

			// Each lambda captures its own copy, so every button passes itself rather than the
			// loop's final index.
			int tempIndex = i;
			addressBtns[i].onClick.AddListener(() =>
			{
				OnBtnsAddressClick(addressBtns[tempIndex]);
			});
		}
	}

	//地址按钮传送方法
	void OnBtnsAddressClick(Button button)
	{
		AudioMgr.Ins.PlayClickAudio("Click");

		//关掉UIDirectTip
		UIMgr.Ins.Close(UIType.UIDirectTip);

		Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;

		if (localPlayer == null)
		{
			// Early returns here leave this panel open, unlike the other paths.
			return;
		}

		if (localPlayer.GetComponent<MirrorPlayer>() == null)
		{
			return;
		}

		if (localPlayer.GetComponent<MirrorPlayer>().rCCP_CarController == null)
		{
			string curBtnName = button.name;
			// "Btn_Cape Town" yields "Cape Town".
			currAddress = curBtnName.Split('_')[1];

			if (string.IsNullOrEmpty(currAddress))
			{
				Close();
				return;
			}
			string allCurAddress = GetAllAddressName(currAddress);

			if(LocalData.currLocationAddress != allCurAddress)
            {
				UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);

				LocalData.isLookForNPC_WiseMan = true;

				LocalData.isStartGroundTreasHunt = false;

				//消掉所有
				UIMgr.Ins.CloseAll();

				// Loading state is set before the UIs are reopened after CloseAll.
				LocalData.isLoading = true;
				LocalData.isStartDetectPlayerPos = false;
				UIMgr.Ins.Open2DUI(UIType.UILoading, "HideBG");
				UIMgr.Ins.Open2DUI(UIType.UIMain);
				UIMgr.Ins.Open3DUI(UIType.UIContainer3D);
				UIMgr.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
				UIMgr.Ins.GetUI<UIMain>().treasDistHintObj.SetActive(false);
				
				UIMgr.Ins.GetUI<UIChat>().isOpenChatWin = true;//打开聊天窗口

				//关掉UIDirectTip
				UIMgr.Ins.Close(UIType.UIDirectTip);

				EventMgr.Ins.ExecuteEvent(EventTypes.BtnInputSearchGeocode, allCurAddress);
				PlayerRolesMaster.Ins.WhetherCanCtrlPlayer(false);
			}
			else
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "You are currently in this place.");
            }
		}
		else
		{
			UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, $"You are currently inside a car and cannot perform this operation. Please get out of the car and try again.");		
		}

		// Runs after both tip messages as well as after a teleport.
		Close();
	}

	string GetAllAddressName(string partName)
	{
		string allName = "";
		switch (partName)
		{
			case "Athens":
				allName = partName + " Greece";
				break;
			case "New York":
				allName = partName + " America";
				break;
			case "Beijing":
				allName = partName + " China";
				break;
			case "Cape Town":
				allName = partName + " South Africa";
				break;
			case "Dubai":
				allName = partName + " United Arab Emirates";
				break;
			// Labels outside these cases map to an empty string.
			default:
				break;
		}
		return allName;
	}
}
