/*
 * Drives one entry in a list of spaces, shown as a thumbnail with a name and buttons.
 * SetCreatedSpaceInfo or SetPlayerDataInfo fills the entry first, and its click and drag handlers
 * later read that data. A click either fetches another user's space and flies to it, or flies to
 * one of the user's own spaces when its status is "2". Re-edit tears down the world, network
 * session and state, then loads the EditorSpace scene. Dragging an undeployed own space shows a
 * marker on the ground; dropping it fetches the space data and instantiates the model there,
 * handing it to the local MirrorPlayer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CesiumForUnity;
using Mirror;
using TriLibCore;
using YooAsset;
using MS;
using Newtonsoft.Json;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using Debug = Debugger;
using Random = UnityEngine.Random;


public class CreatedSpaceItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Chooses behaviour throughout: Other means another user's space (click fetches remote data,
	/// bottom buttons hidden, dragging ignored); MyDeployed and MyUndeployed only differ in whether
	/// the copy button is shown.
	/// </summary>
	public CreatedSpaceStateType createdSpaceStateType;

	public Image imgCreatedSpaceIcon;
	Button btnCreatedSpace;

	public GameObject createdSpaceContentObj;
	public GameObject rightBottomBtnsObj;
	public Button btnReEdit;
	public Button btnCopySpace;
	public Button btnDelete;
	public Text txtCreatedSpaceName;
	public string createdSpaceDescription;
	public Text txtSpaceStateBottom;
	public Text txtSpaceStateTop;

	public string createdSpaceId;
	/// <summary>
	/// Drag marker loaded on the first drag and reused after that; it is parented under the 3D UI
	/// container, not under this item, so OnDestroy removes it explicitly.
	/// </summary>
	GameObject objLoadEffect;

	public bool isSupportPlayMusic;

	public TemplateData templateData = new TemplateData();

	public NewSpaceData newSpaceData = new NewSpaceData();

	/// <summary>
	/// Compared against "2" in the icon click handler; for own spaces any other value makes the
	/// click do nothing beyond the click sound.
	/// </summary>
	public string status = "";

	public string likesNum;
	public string viewsNum;
	public bool isDeployedSpace;
	
	/// <summary>
	/// These three hold the raw posX, posY and posZ strings of newSpaceData as received, without
	/// parsing.
	/// </summary>
	public string lon;
	public string lat;
	public string height;


	public CreatedSpaceContent createdSpaceContent;
	/// <summary>
	/// Local player and its MirrorPlayer, looked up lazily on the first OnEndDrag and kept for
	/// IECreateSpace, which runs later.
	/// </summary>
	Transform player;

	MirrorPlayer mirrorPlayer;

	/// <summary>
	/// Wires every button once; the listeners read fields at click time, so they see whatever the
	/// last SetCreatedSpaceInfo, SetPlayerDataInfo or IESetCreatedSpaceItemInfo stored.
	/// </summary>
	void Awake()
	{
		btnCreatedSpace = imgCreatedSpaceIcon.GetComponent<Button>();
		btnCreatedSpace.onClick.AddListener(() => {
			AudioMgr.Ins.PlayClickAudio("Click", false);
			if (createdSpaceStateType == CreatedSpaceStateType.Other)
			{
				// Other users' data is fetched fresh on each click, so a space deleted since the
				// list was built takes the error callback instead.
				ToolMgr.Ins.GetSpaceData(createdSpaceId, GetSpaceDataCallBack, GetErrorSpaceDataCallBack);
			}
			else
			{
				if (status == "2")
				{
					// double.Parse uses the invariant culture and throws on null, empty or
					// non-numeric positions, which would abort the whole click handler.
					double x = double.Parse(newSpaceData.posX, CultureInfo.InvariantCulture);
					double y = double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture);
					double z = double.Parse(newSpaceData.posZ, CultureInfo.InvariantCulture);
					// posY goes first, then posX, then posZ, each reformatted with the invariant
					// culture; posX "10.5", posY "20.25", posZ "100" gives "20.25,10.5,100".
					string longitudeLatitudeHeight = y.ToString(CultureInfo.InvariantCulture) + "," + x.ToString(CultureInfo.InvariantCulture) + "," + z.ToString(CultureInfo.InvariantCulture);
					Debugger.Log(newSpaceData.spaceId+"        posX=========="+ newSpaceData.posX);
					Debugger.Log(newSpaceData.spaceId+"        posY=========="+ newSpaceData.posY);
					Debugger.Log(newSpaceData.spaceId+"        posZ=========="+ newSpaceData.posZ);
					// Set before raising the event so handlers of BtnInputSearchGeocode can tell
					// which space the fly-to belongs to.
					LocalData.currTransmitSpaceId = createdSpaceId;
					EventMgr.Ins.ExecuteEvent(EventTypes.BtnInputSearchGeocode, longitudeLatitudeHeight);
				}

			}

		});

		if (btnReEdit != null)
		{
			btnReEdit.onClick.AddListener(() =>
			{
				AudioMgr.Ins.PlayClickAudio("Click", false);
				// Existing SpaceTemplate objects are destroyed before the editor scene is
				// prepared.
				var spaceTemplates = FindObjectsOfType<SpaceTemplate>();
				if (spaceTemplates.Length != 0)
				{
					for (int i = 0; i < spaceTemplates.Length; i++)
					{
						Destroy(spaceTemplates[i].gameObject);
					}
				}

				LocalData.currEditSpaceName =	templateData.templateID + "-" +templateData.templateName;
				
				if (templateData.templateName.Contains("MyResume"))
				{
					// Only templates whose name contains "MyResume" carry resume data; others get
					// an empty ResumeData so the editor never sees stale data from a previous
					// edit.
					LocalData.currEditSpaceResumeData = newSpaceData.detail.resume[0];
				}
				else
				{
					LocalData.currEditSpaceResumeData = new ResumeData();
				}

				LocalData.currSceneName = "EDITORSPACE";

				LocalData.currSpaceName = newSpaceData.name;
				LocalData.currSpaceDescription = newSpaceData.detail.description;

				LocalData.currSpaceCountry = newSpaceData.country;
				LocalData.currSpaceAddress = newSpaceData.address;

				LocalData.spaceThumbTexture2D = null;

				LocalData.createSpaceThumbType = CreateSpaceThumbType.TakePhoto;
				NetData.isStartCreateCoins = false;
				LocalData.isSupportPlayMusic = templateData.isSupportPlayMusic;
				LocalData.isSupportRadioStation = templateData.isSupportRadioStation;
				LocalData.isSupportVoiceConference = templateData.isSupportVoiceConference;
				LocalData.isSupportDonation = templateData.isSupportDonation;
				LocalData.isSupportTips = templateData.isSupportTips;
				LocalData.isSupportTicket = templateData.isSupportTicket;
				LocalData.gameType = templateData.gameType;

				MathCalc.IsFlyMode = false;
				LocalData.isCanCtrlUser = false;

				LocalData.isOtherInterac = true;
				// The same flags are mirrored to the server through Cmd calls so other clients see
				// the local player flying and loading.
				var player = PlayerRolesMaster.Ins.localPlayer;
				if (player != null)
				{
					var myPlayer = player.GetComponent<MirrorPlayer>();
					if (myPlayer != null)
					{
						myPlayer.CmdSetOtherInteracBool(true);
						myPlayer.CmdSetCanCtrlUserBool(false);
						myPlayer.CmdSetEnterSpaceBool(false);
						myPlayer.CmdSetCanDoubleClickBool(true);
						myPlayer.CmdSetCurrPlayerState("Fly");
						myPlayer.CmdInitPlayerState("PlayerFly");
						
						myPlayer.CmdSetLoadingBool(true);
						myPlayer.CmdSetStartDetectPlayerPosBool(false);
						
						player.GetComponent<PlayerVehicleController>().CmdSetAirplaneName("J31");
					}
				}

				LocalData.isEnterSpace = true;

				LocalData.isCanDoubleClick = true;

				LocalData.currSelectedObj = null;
				LocalData.currEnterSpaceObj = null;
				// The three space dictionaries and the last coordinates are cleared here, so the
				// spaces around the user are rebuilt after the scene change.
				LocalData.currUndeployedSpacesIdDict.Clear();
				LocalData.currNewDeployedSpacesIdDict.Clear();
				LocalData.allAroundSpacesDict.Clear();
				LocalData.lastLatitude = "";
				LocalData.lastLongitude = "";

				LocalData.currSpaceTemplateBaseMaterialName = templateData.spaceBaseMaterialName;

				LocalData.isCurrSpaceAdministrators = true;
				LocalData.currReEditNewSpaceData = newSpaceData;

				LocalData.isReEditSpace = true;
				TreasureMgr.Ins.DestroyAllTreasureBox();
				TreasureMgr.Ins.DestroyKey();
				TreasureMgr.Ins.DestroyOldMan();
				CarMgr.Ins.DestroyCar();
				NetData.gameDifficValue = 1;
				UIMgr.Ins.CloseAll(true);
				LocalData.isLoading = true;
				LocalData.isStartDetectPlayerPos = false;
				UIMgr.Ins.Open2DUI(UIType.UILoading, new object[] { "DisplayBG" });
				UIMgr.Ins.GetUI<UILoading>().Init();
				UIMgr.Ins.GetUI<UIMain>().playMode = PlayMapsMode.Run;
				AudioMgr.Ins.StopUploadedAudio();
				AudioMgr.Ins.PauseBGM();

				// Any running host or client is stopped before the scene is replaced.
				if (LocalData.isHost)
				{
					MyNetworkManager.Ins.StopHost();
				}

				if (LocalData.isClient)
				{
					MyNetworkManager.Ins.StopClient();
				}

				// These locals shadow the lon, lat and height fields, which are left unchanged
				// here.
				string lon = "";
				string lat = "";
				string height = "";
				
				// The main camera's CesiumGlobeAnchor position is kept in LocalData.lastLocation
				// and also written as three PlayerPrefs strings, so it survives the scene load.
				LocalData.lastLocation = Camera.main.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
				var cesiumGlobeAnchor = Camera.main.GetComponent<CesiumGlobeAnchor>();
				lon = cesiumGlobeAnchor.longitudeLatitudeHeight.x.ToString();
				lat = cesiumGlobeAnchor.longitudeLatitudeHeight.y.ToString();
				height = cesiumGlobeAnchor.longitudeLatitudeHeight.z.ToString();
				PlayerPrefs.SetString(LocalData.currLongitudePre, lon);
				PlayerPrefs.SetString(LocalData.currLatitudePre, lat);
				PlayerPrefs.SetString(LocalData.currHeightPre, height);
				
				// Stops this item's coroutines, such as a pending IECreateSpace, before the
				// single-mode scene load replaces the scene.
				StopAllCoroutines();
				SceneMgr.Ins.LoadScene("EditorSpace", UnityEngine.SceneManagement.LoadSceneMode.Single);

				// Removes this item from its content's dictionary and list; the GameObject is
				// destroyed only when it was found in the list.
				if (createdSpaceContent.createdSpaceItemsDict.ContainsKey(createdSpaceId))
				{
					createdSpaceContent.createdSpaceItemsDict.Remove(createdSpaceId);
				}

				if (createdSpaceContent.createdSpaceItemsList.Contains(this))
				{
					createdSpaceContent.createdSpaceItemsList.Remove(this);
					Destroy(gameObject);
				}
			});
		}

		btnCopySpace.onClick.AddListener(() =>
		{
			AudioMgr.Ins.PlayClickAudio("Click", false);
			// The copy UI receives the space data and the content object; CopySpaceDataCallBack
			// below adds the resulting item to that content.
			UIMgr.Ins.Open2DUI(UIType.UICopySpace, new object[] { newSpaceData, createdSpaceContentObj });
		});

		btnDelete.onClick.AddListener(() =>
		{
			AudioMgr.Ins.PlayClickAudio("Click", false);
			// The item is removed only in DeleteSpaceDataCallBack, after the delete request
			// reports success.
			ToolMgr.Ins.HttpDeleteSpaceData(createdSpaceId, DeleteSpaceDataCallBack);
		});
	}

	void GetSpaceDataCallBack(NewSpaceData newSpaceData)
	{
		StartCoroutine(IESetCreatedSpaceItemInfo(newSpaceData));
	}

	/// <summary>
	/// Marks the entry as deleted in both status labels, turning the bottom one on if hidden, and
	/// tells the user to pick another space.
	/// </summary>
	void GetErrorSpaceDataCallBack()
	{
		if (!txtSpaceStateBottom.gameObject.activeSelf)
		{
			txtSpaceStateBottom.gameObject.SetActive(true);
		}
		txtSpaceStateBottom.text = "Deleted";
		txtSpaceStateBottom.color = Color.red;

		txtSpaceStateTop.text = "Deleted";
		txtSpaceStateTop.color = Color.red;
		UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The current space has been deleted by the owner. Please select another space and try again.");
	}

	/// <summary>
	/// Waits 0.02 seconds, then replaces this item's data with the freshly fetched record and flies
	/// to it only if it is deployed.
	/// </summary>
	IEnumerator IESetCreatedSpaceItemInfo(NewSpaceData newSpaceData)
	{
		yield return new WaitForSeconds(0.02f);
		// templateData comes from newSpaceData.detail here, while SetCreatedSpaceInfo takes it as
		// a separate argument.
		templateData = newSpaceData.detail;
		isSupportPlayMusic = newSpaceData.detail.isSupportPlayMusic;
		this.newSpaceData = newSpaceData;
		txtCreatedSpaceName.text = newSpaceData.name;
		createdSpaceDescription = newSpaceData.detail.description;
		TextCarousel textCarousel = GetComponentInChildren<TextCarousel>();
		if (textCarousel != null)
		{
			textCarousel.SetTextStartPos();
		}

		status = newSpaceData.status;
		likesNum = newSpaceData.likes;
		viewsNum = newSpaceData.views;
		isDeployedSpace = newSpaceData.spaceDeploy;
		
		lon = newSpaceData.posX;
		lat = newSpaceData.posY;
		height = newSpaceData.posZ;
		if (newSpaceData.spaceDeploy)
		{
			double x = double.Parse(newSpaceData.posX, CultureInfo.InvariantCulture);
			double y = double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture);
			// Unlike the click handler, posZ is appended as received rather than parsed; posX "3",
			// posY "4", posZ "50.0" gives "4,3,50.0".
			string longitudeLatitudeHeight = y.ToString(CultureInfo.InvariantCulture) + "," + x.ToString(CultureInfo.InvariantCulture) + "," + newSpaceData.posZ;
			Debugger.Log(newSpaceData.spaceId+"        posX=========="+ newSpaceData.posX);
			Debugger.Log(newSpaceData.spaceId+"        posY=========="+ newSpaceData.posY);
			Debugger.Log(newSpaceData.spaceId+"        posZ=========="+ newSpaceData.posZ);
			LocalData.currTransmitSpaceId = createdSpaceId;
			EventMgr.Ins.ExecuteEvent(EventTypes.BtnInputSearchGeocode, longitudeLatitudeHeight);
		}
		else
		{
			UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The current space has not been deployed yet. Please select another space and try again.");
		}
	}
	

	/// <summary>
	/// Called with the id of the new copy; it is added as an undeployed item only when the content
	/// object has a CreatedSpaceContent.
	/// </summary>
	public void CopySpaceDataCallBack(string spaceId)
	{
		Debugger.Log("copy space data success    new spaceId====="+spaceId);
		UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Copy space success!");
		if (createdSpaceContentObj.GetComponent<CreatedSpaceContent>()!=null)
		{
			createdSpaceContentObj.GetComponent<CreatedSpaceContent>().AddUnDeployedSpaceItemById(spaceId);
		}
	}

	void HttpCopySpaceDataErrorCallBack()
	{
		UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Copy space failed. Please ensure that your network is functioning properly and try again.",8f);
	}

	/// <summary>
	/// Removes the deleted space from all three LocalData dictionaries and destroys any scene
	/// object stored there; a null stored object is just dropped from its dictionary.
	/// </summary>
	void DeleteSpaceDataCallBack(string spaceId)
	{
		if (LocalData.allAroundSpacesDict.ContainsKey(spaceId))
		{
			var spaceObj = LocalData.allAroundSpacesDict[spaceId];
			LocalData.allAroundSpacesDict.Remove(spaceId);
			if (spaceObj != null)
			{
				Destroy(spaceObj);
			}
		}

		if (LocalData.currUndeployedSpacesIdDict.ContainsKey(spaceId))
		{
			var spaceObj = LocalData.currUndeployedSpacesIdDict[spaceId];
			LocalData.currUndeployedSpacesIdDict.Remove(spaceId);
			if (spaceObj != null)
			{
				Destroy(spaceObj);
			}
		}

		if (LocalData.currNewDeployedSpacesIdDict.ContainsKey(spaceId))
		{
			var spaceObj = LocalData.currNewDeployedSpacesIdDict[spaceId];
			LocalData.currNewDeployedSpacesIdDict.Remove(spaceId);
			if (spaceObj != null)
			{
				Destroy(spaceObj);
			}
		}

		// The current created-space reference is cleared, then this entry leaves its content's
		// list and dictionary before its GameObject is destroyed.
		LocalData.currCreatedSpaceObj = null;

		if (createdSpaceContent.createdSpaceItemsList.Contains(this))
		{
			createdSpaceContent.createdSpaceItemsList.Remove(this);
		}

		if (createdSpaceContent.createdSpaceItemsDict.ContainsKey(spaceId))
		{
			createdSpaceContent.createdSpaceItemsDict.Remove(spaceId);
		}
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Fills the entry from already loaded data and sizes the icon, then shows or hides the bottom
	/// buttons by state type.
	/// </summary>
	public void SetCreatedSpaceInfo(CreatedSpaceStateType createdSpaceStateType, GameObject createdSpaceContentObj,
		Sprite sprite, string name, string spaceId, TemplateData templateData, NewSpaceData newSpaceData,
		bool isDeployedSpace, CreatedSpaceContent createdSpaceContent)
	{
		this.createdSpaceStateType = createdSpaceStateType;
		
		imgCreatedSpaceIcon.sprite = sprite;

		// Icons at least twice as wide as tall go through SetRelativeLength(180); other wide icons
		// get height 90 with width scaled, e.g. 160x100 gives 160*90/100 = 144, so 144x90; square
		// or tall icons go through SetRelativeLength(90).
		int[] size = null;
		int width = sprite.texture.width;
		int height = sprite.texture.height;
		float calculateWidth = 0;
		float calculateHeight = 0;
		if (width > height)
		{
			if (width >= height * 2)
			{
				size = ToolMgr.Ins.SetRelativeLength(180, sprite.texture);
			}
			else
			{
				calculateHeight = 90;
				calculateWidth = width * calculateHeight / height;
				size = new int[] { (int)Math.Truncate(calculateWidth), (int)Math.Truncate(calculateHeight) };
			}
		}
		else
		{
			size = ToolMgr.Ins.SetRelativeLength(90, sprite.texture);
		}

		// SetNativeSize runs first, and the computed sizeDelta then replaces the native size.
		imgCreatedSpaceIcon.SetNativeSize();
		imgCreatedSpaceIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(size[0], size[1]);

		// The label shows templateData.spaceName, not the name parameter.
		txtCreatedSpaceName.text = templateData.spaceName;

		createdSpaceDescription = templateData.description;
		TextCarousel textCarousel = GetComponentInChildren<TextCarousel>();
		if (textCarousel != null)
		{
			textCarousel.SetTextStartPos();
		}

		createdSpaceId = spaceId;
		this.templateData = templateData;
		isSupportPlayMusic = templateData.isSupportPlayMusic;
		this.newSpaceData = newSpaceData;

		status = newSpaceData.status;
		likesNum = newSpaceData.likes;
		viewsNum = newSpaceData.views;
		this.isDeployedSpace = isDeployedSpace;

		lon = newSpaceData.posX;
		lat = newSpaceData.posY;
		this.height = newSpaceData.posZ;
		if (createdSpaceStateType == CreatedSpaceStateType.Other)
		{
			rightBottomBtnsObj.SetActive(false);
		}
		else
		{
			rightBottomBtnsObj.SetActive(true);

			if (createdSpaceStateType == CreatedSpaceStateType.MyDeployed)
			{
				btnCopySpace.gameObject.SetActive(false);
			}

			if (createdSpaceStateType == CreatedSpaceStateType.MyUndeployed)
			{
				btnCopySpace.gameObject.SetActive(true);
			}
		}

		this.createdSpaceContentObj = createdSpaceContentObj;
		this.createdSpaceContent = createdSpaceContent;
	}

	/// <summary>
	/// Fills an entry from player data and a thumbnail, preferring a PNG cached under the download
	/// folder for this username and space id.
	/// </summary>
	public void SetPlayerDataInfo(CreatedSpaceStateType createdSpaceStateType, GameObject createdSpaceContentObj,
		string spaceId, string name, string description,  string thumbnail)
	{
		this.createdSpaceStateType = createdSpaceStateType;
		createdSpaceId = spaceId;

		txtCreatedSpaceName.text = name;

		createdSpaceDescription = description;
		TextCarousel textCarousel = GetComponentInChildren<TextCarousel>();
		if (textCarousel != null)
		{
			textCarousel.SetTextStartPos();
		}

		string downloadSpaceIconThumbnailsFolderPath = ConstDef.DownloadTempFilePath + "/SpaceIconThumbnails/" + GameStart.username;
		if (!Directory.Exists(downloadSpaceIconThumbnailsFolderPath))
		{
			Directory.CreateDirectory(downloadSpaceIconThumbnailsFolderPath);
		}

		Texture2D texture2D = null;
		string spaceIconThumbnailsPath = downloadSpaceIconThumbnailsFolderPath + "/SpaceIcon_" + spaceId +
		                                 ".png";
		if (File.Exists(spaceIconThumbnailsPath))
		{
			byte[] data = File.ReadAllBytes(spaceIconThumbnailsPath);
			// LoadImage replaces the placeholder dimensions with those of the decoded image, so
			// 100x100 and 180x90 are only starting sizes.
			texture2D = new Texture2D(100, 100);
			texture2D.LoadImage(data);
		}
		else
		{
			if (string.IsNullOrEmpty(thumbnail))
			{
				// With no cached file and no thumbnail the method stops here, leaving the previous
				// sprite and createdSpaceContentObj untouched.
				return;
			}
			else
			{
				texture2D = new Texture2D(180,90, TextureFormat.RGBA32, false);
				// The thumbnail string is Base64 image data; Convert.FromBase64String throws on
				// malformed input.
				byte[] bytes = Convert.FromBase64String(thumbnail);
				texture2D.LoadImage(bytes);
			}
		}
		var sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));

		imgCreatedSpaceIcon.sprite = sprite;

		int[] size = null;
		int width = sprite.texture.width;
		int height = sprite.texture.height;
		float calculateWidth = 0;
		float calculateHeight = 0;
		if (width > height)
		{
			if (width >= height * 2)
			{
				size = ToolMgr.Ins.SetRelativeLength(180, sprite.texture);
			}
			else
			{
				calculateHeight = 90;
				calculateWidth = width * calculateHeight / height;
				size = new int[] { (int)Math.Truncate(calculateWidth), (int)Math.Truncate(calculateHeight) };
			}
		}
		else
		{
			size = ToolMgr.Ins.SetRelativeLength(90, sprite.texture);
		}

		imgCreatedSpaceIcon.SetNativeSize();
		imgCreatedSpaceIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(size[0], size[1]);

		this.createdSpaceContentObj = createdSpaceContentObj;
	}

	/// <summary>
	/// Dragging is only for undeployed own spaces; the first drag starts an asynchronous load of
	/// the marker, so it may not exist until a later frame.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData)
	{
		if (createdSpaceStateType == CreatedSpaceStateType.Other)
		{
			return;
		}

		if (isDeployedSpace)
		{
			return;
		}

		if (objLoadEffect == null)
		{
			var name = "ObjLoadEffect";
			AssetMgr.Ins.LoadAsset<GameObject>(name, LoadObjLoadEffectObjCompleteCallBack);
		}
		else
		{
			objLoadEffect.SetActive(true);
		}
	}

	void LoadObjLoadEffectObjCompleteCallBack(UnityEngine.Object assetObj)
	{
		//obj实例化
		objLoadEffect = Instantiate(assetObj as GameObject);
		// Starts at the mouse screen position; OnDrag then moves it to raycast hits in world
		// space.
		objLoadEffect.name = assetObj.name;
		Transform parent = null;
		parent = UIMgr.Ins.GetUI<UIContainer3D>().additionalUIPar;
		objLoadEffect.transform.SetParent(parent, false);
		objLoadEffect.transform.localScale = Vector3.one * 0.2f;
		objLoadEffect.transform.position = Input.mousePosition;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (createdSpaceStateType == CreatedSpaceStateType.Other)
		{
			return;
		}

		if (isDeployedSpace)
		{
			return;
		}

		// The marker is only moved when the ray hits the given layer mask; otherwise it keeps its
		// last position.
		if (objLoadEffect != null)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			LayerMask _layer = (LayerMask)393225;
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, _layer))
			{
				objLoadEffect.transform.position = hit.point;
			}
		}
	}
	
	/// <summary>
	/// 放生成点
	/// </summary>
	/// <param name="eventData"></param>
	public void OnEndDrag(PointerEventData eventData)
	{
		// The local player is looked up once and cached together with its MirrorPlayer.
		if (player == null)
		{
			player = PlayerRolesMaster.Ins.localPlayer;
			mirrorPlayer = player.GetComponent<MirrorPlayer>();
		}
		if (player != null)
		{
			if (createdSpaceStateType == CreatedSpaceStateType.Other)
			{
				return;
			}

			if (isDeployedSpace)
			{
				return;
			}

			// A drop before the marker finished loading cancels placement.
			if (objLoadEffect == null)
			{
				LocalData.isEndDragSpace = false;
				return;
			}
			LocalData.isEndDragSpace = true;
			LocalData.currSpaceId = createdSpaceId;
			Debugger.Log("createdSpaceID.createdSpaceID=================="+LocalData.currSpaceId);
			LocalData.currSelectedObj = null;
			LocalData.isNeedCreateSpace = true;
			// spaceCreatePos and currTemplateData must be set before GetSpaceData, because
			// GetInitSpaceDataCallBack reads them when the response arrives.
			LocalData.spaceCreatePos = objLoadEffect.transform.position;
			LocalData.currTemplateData = templateData;
			Debugger.Log("templateData  Music Count==============="+LocalData.currTemplateData.musicModels.Count);
			if (LocalData.currTemplateData.musicModels.Count > 0)
			{
				for (var i = 0; i < LocalData.currTemplateData.musicModels.Count; i++)
				{
					Debugger.Log("Music Id================"+LocalData.currTemplateData.musicModels[i].MusicId);
					Debugger.Log("Music Name================"+LocalData.currTemplateData.musicModels[i].MusicName);
				}
			}

			// Uses the MirrorPlayer's network spaceId setter, and the fetch below reads it back
			// through mirrorPlayer.spaceId.
			mirrorPlayer.NetworkspaceId = LocalData.currSpaceId;

			ToolMgr.Ins.GetSpaceData(mirrorPlayer.spaceId, GetInitSpaceDataCallBack);
			
			// These flags are reset right after the request is sent, without waiting for its
			// callback.
			LocalData.isEndDragSpace = false;
			mirrorPlayer.CmdSetEndDragSpaceBool(false);
			LocalData.isNeedCreateSpace = false;
		}
	}

	void GetInitSpaceDataCallBack(NewSpaceData newSpaceData)
	{
		LocalData.currNewSpaceData = newSpaceData;
		CreateSpace(LocalData.spaceCreatePos, LocalData.currTemplateData, newSpaceData);
	}
	
	void CreateSpace(Vector3 spaceBornPos, TemplateData templateData, NewSpaceData newSpaceData)
	{
		StartCoroutine(IECreateSpace(spaceBornPos, templateData, newSpaceData));
	}

	IEnumerator IECreateSpace(Vector3 spaceBornPos, TemplateData templateData, NewSpaceData newSpaceData)
	{
		
		// The asset key is SetLongInt(templateID), a dash and the template name; a few names are
		// then rewritten to their asset keys.
		string spaceName = ToolMgr.Ins.SetLongInt(int.Parse(templateData.templateID)) + "-" + templateData.templateName;

		Debugger.Log("IECreateSpace  TemplateData isSupportDonation:"+ templateData.isSupportDonation+ " isSupportTips:"+ templateData.isSupportTips);
		Debugger.Log("radioUrl==================" + templateData.radioUrl);

		Debugger.Log("eBookData.Coun==================:" + templateData.eBookData.Count);
		
		mirrorPlayer.spaceObj = null; 

		if (spaceName == "00002-Painter photographer studio")
		{
			spaceName = "00002-Painter Photographer Studio";
		}
		
		if (spaceName == "00022-CubeMediaWall")
		{
			spaceName = "00022-Media Cube";
		}
		if (spaceName == "00023-CubeMediaWall1"||spaceName == "00023-Media Cube1")
		{
			spaceName = "00023-Media Cube(no base)";
		}
		//实例化
		if (!LocalData.currUndeployedSpacesIdDict.ContainsKey(newSpaceData.spaceId))
		{
			var assetObjsDict = AssetMgr.Ins.assetObjsDict;

			// Prefabs are cached by key in AssetMgr.assetObjsDict; on a miss the asset is loaded
			// through YooAssets and added only if no other load cached it during the wait.
			if (assetObjsDict.ContainsKey(spaceName))
			{
				mirrorPlayer.spaceObj = Instantiate(assetObjsDict[spaceName] as GameObject, spaceBornPos,
					Quaternion.identity);
				mirrorPlayer.spaceObj.name = assetObjsDict[spaceName].name;
			}
			else
			{
				// 通过地址查询资源文件
				var handle = YooAssets.LoadAssetAsync<GameObject>(spaceName);
				//异步操作
				yield return handle;
				if (!assetObjsDict.ContainsKey(spaceName))
				{
				    AssetMgr.Ins.assetObjsDict.Add(spaceName, handle.AssetObject);
				}

				//obj实例化
				mirrorPlayer.spaceObj = Instantiate(handle.AssetObject as GameObject, spaceBornPos,
					Quaternion.identity);
				mirrorPlayer.spaceObj.name = handle.AssetObject.name;
			}


			mirrorPlayer.spaceObj.transform.localScale = Vector3.one;
			// The added CesiumGlobeAnchor records the drop position as longitude and latitude, the
			// same way as the spaces around it.
			mirrorPlayer.spaceObj.AddComponent<CesiumGlobeAnchor>();   // 与周围的空间一样用锚点记下落下的经纬度（检测立方体与保存都按它）
			LocalData.currUndeployedSpacesIdDict.Add(newSpaceData.spaceId, mirrorPlayer.spaceObj);
		}
		else
		{
			mirrorPlayer.spaceObj = LocalData.currUndeployedSpacesIdDict[newSpaceData.spaceId];
			mirrorPlayer.spaceObj.transform.position = spaceBornPos;
		}

		// The marker is hidden, not destroyed, so the next drag reuses it.
		objLoadEffect.SetActive(false);
		
		// Any exception while setting exclusion bounds is only logged, so SetSpaceData below still
		// runs.
		try
		{
			
			if (CesiumBoxExcluder.Instance != null)
			{
				Debugger.Log(mirrorPlayer.spaceObj.gameObject.name+" Set bounds");
				// Only models listed in GameStart.GroundModelNames, compared without "(Clone)",
				// get tile exclusion bounds.
				if (GameStart.GroundModelNames.Contains(mirrorPlayer.spaceObj.gameObject.name.Replace("(Clone)", "")))
				{
					Bounds spaceObjBounds = MathCalc.GetObjectBounds(mirrorPlayer.spaceObj.transform, newSpaceData.detail.RemoveTileCalcPara);

					if (spaceObjBounds.size != Vector3.zero)
					{
						Debugger.Log(mirrorPlayer.spaceObj.gameObject.name+" Set bounds:"+ spaceObjBounds);
						// The box is centred on the drop position with the model's x and z size
						// and a height of 1000, e.g. a 20x5x30 model gives 20x1000x30; it is
						// stored per space id in MathCalc.customTileBounds.
						Bounds bounds = new Bounds(LocalData.spaceCreatePos, new Vector3(spaceObjBounds.size.x, 1000, spaceObjBounds.size.z));
						CesiumBoxExcluder.Instance.CustomBounds = bounds;
						MathCalc.customTileBounds.Add(newSpaceData.spaceId, bounds);
					}
				}
			}
		}
		catch (Exception e)
		{
			Debugger.Log(e.ToString());
		}
		mirrorPlayer.SetSpaceData(mirrorPlayer.spaceObj, templateData, newSpaceData);
	}

	/// <summary>
	/// The marker lives under the UI container, so it is destroyed together with this item.
	/// </summary>
	void OnDestroy()
	{
		if (objLoadEffect != null)
		{
			Destroy(objLoadEffect);
		}
	}
}
