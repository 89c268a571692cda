/*
 * Drives a floating 3D button panel tied to one placed object, targetObj. Each frame, Update
 * decides whether the delete button shows, then turns and positions the panel in front of the
 * object and scales it from the object's and its frame parents' scales. It hides the panel by
 * shrinking it to a near-zero scale rather than deactivating it. SetUIInfo stores the space id,
 * type and text fields and picks the visible buttons; the OnBtn methods then act on those values.
 * UIContainer3D routes raycast clicks on the buttons to these methods, and shared state flows
 * through LocalData, PlayerRolesMaster and the UI manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Mirror;
using UnityEngine.Video;

public class ObjUIInfo : MonoBehaviour
{
    public string spaceId;
    public bool isDeployed;

    public ObjectType objectType;
    public RectTransform rectContainerTf;
    public GameObject deleteObj;
    public GameObject showInfoObj;
    public GameObject switchMuteObj;
    public GameObject screenPlayMediaObj;
    public GameObject showPhotoBoothDescribeObj;
    public GameObject muteTxtObj;

    private bool isShowPhotoBoothDescribeWin = true;

    public GameObject targetObj;
    public GameObject playerObj;

    public string describe;
    public string url;
    public string seo;
    public string productPrice;
    public string fileId;
    /// <summary>
    /// UIContainer3D reads and flips this on each SwitchMute click, so its starting value of true
    /// makes the first click unmute.
    /// </summary>
    public bool isMute = true;

    /// <summary>
    /// setImaProductIcon reads index 1, so this array needs at least two entries whenever a product
    /// price is set.
    /// </summary>
    public Sprite[] productIcons;
    public Image imaProductIcon;

    /// <summary>
    /// Cached ObjectCtrl of targetObj; Update looks it up while it is null, and OnBtnDeleteClick
    /// reassigns it.
    /// </summary>
    ObjectCtrl targetObjCtrl;

    public Sprite spritePlayVideo;
    public Sprite spriteViewPicture;

    private void Awake() 
    {
    }

    /// <summary>
    /// Success callback for ToolMgr.GetSpaceData. It copies this panel's stored fields into
    /// LocalData, takes isDeployed from the fetched space, and opens the description window with
    /// the space id.
    /// </summary>
    private void GetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        LocalData.currPictDescribeAndUrlData = new PictDescribeAndUrlData
        {
            spaceId = spaceId,
            isDeployed = newSpaceData.spaceDeploy,
            describe = describe,
            url = url,
            seo = seo,
            productPrice = productPrice,
            fileID = fileId
        };

        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIShowPictDescribeAndUrl, new object[] { spaceId });
    }

    private void GetErrorSpaceDataCallBack()
    {

    }

    /// <summary>
    /// Works in four stages: delete-button visibility by scene and play mode; an early exit when
    /// the panel belongs to a space other than the one entered; orientation; then placement, scale
    /// and fade. Because hiding only shrinks rectContainerTf, Update keeps running and can bring
    /// the panel back.
    /// </summary>
    void Update()
    {
        if (targetObjCtrl == null && targetObj != null)
        {
            targetObjCtrl = targetObj.GetComponent<ObjectCtrl>();
        }

        string currSceneName = MS.SceneMgr.Ins.GetCurrSceneName();

        // In the map scenes nothing happens until the local player exists; before that the panel
        // is left exactly as it was.
        if (currSceneName == "PlayerMaps" || currSceneName == "PlayerMapsMapBox")
        {
            if (PlayerRolesMaster.Ins.localPlayer == null)
            {
                return;
            }
            playerObj = PlayerRolesMaster.Ins.localPlayer.gameObject;

            if (playerObj != null)
            {
                bool isEnterSpace = playerObj.GetComponent<MirrorPlayer>().isEnterSpace;

                // With UIMain open, the delete button follows the play mode: in Edit it depends on
                // ownership, and in Run it is hidden. Without UIMain it is shown.
                if (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIMain>() != null)
                {
                    UIMain uiMain = MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIMain>();
                    if (uiMain.playMode == PlayMapsMode.Edit)
                    {
                        if (targetObj != null)
                        {
                            // The owner check comes first: a userID matching the current user
                            // shows the button, any non-empty authorID also shows it, and only
                            // when both fail is it hidden.
                            if (!string.IsNullOrEmpty(targetObjCtrl.userID) && targetObjCtrl.userID.Equals(GameStart.CurrentUserId))
                            {
                                if (!deleteObj.gameObject.activeSelf)
                                    deleteObj.gameObject.SetActive(true);
                            }
                            else if (!string.IsNullOrEmpty(targetObjCtrl.authorID))
                            {
                                if (!deleteObj.gameObject.activeSelf)
                                    deleteObj.gameObject.SetActive(true);
                            }
                            else
                            {
                                if (deleteObj.gameObject.activeSelf)
                                    deleteObj.gameObject.SetActive(false);
                            }
                        }
                    }

                    if (uiMain.playMode == PlayMapsMode.Run && deleteObj.gameObject.activeSelf)
                    {
                        deleteObj.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!deleteObj.gameObject.activeSelf)
                        deleteObj.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // Outside the map scenes the panel is shrunk and moved 10000 units up until LocalData
            // reports an entered space. The return skips all placement, so it stays hidden.
            if (!LocalData.isEnterSpace)
            {
                rectContainerTf.transform.localScale = Vector3.one * 0.00001f;
                rectContainerTf.transform.position = Vector3.up * 10000;
                return;
            }
            else
            {
                if (!deleteObj.gameObject.activeSelf)
                    deleteObj.gameObject.SetActive(true);
            }
        }

        // Once a space is entered, a panel whose spaceId differs from that space's id is frozen
        // for this frame. A panel with an empty spaceId is never filtered here.
        if (!string.IsNullOrEmpty(spaceId) && LocalData.currEnterSpaceObj != null
            && LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>() != null)
        {
            SpaceTemplate currSpace = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>();
            if (currSpace.newSpaceData != null && currSpace.newSpaceData.spaceId != spaceId)
            {
                return;
            }
        }

        // Outside the map scenes, playerObj is only filled here, once the local player exists.
        if (playerObj == null && PlayerRolesMaster.Ins.localPlayer != null)
        {
            playerObj = PlayerRolesMaster.Ins.localPlayer.gameObject;
        }

        // Placement needs the target, the player and the container. When the target or the player
        // is missing, the panel is shrunk away.
        if (targetObj != null && playerObj != null && rectContainerTf != null)
        {
            // An inactive target hides the panel and also skips the fade step below.
            if (!targetObj.activeSelf)
            {
                rectContainerTf.transform.localScale = Vector3.one * 0.00001f;
                return;
            }

            // The target's x scale serves as its size in every offset and scale below.
            float size = targetObj.transform.localScale.x;
            // Objects in an art frame (artRootPar set) use the target's rotation plus the frame's
            // ArtCtrl.uIInfoOffsetPos when the frame's parent has an ObjectCtrl; only in that case
            // is the photo booth description button shown. Every other case faces the target's
            // rotation turned 90 degrees about y.
            if (targetObjCtrl.artRootPar != null)
            {
                var artCtrl = targetObjCtrl.artRootPar.GetComponent<ArtCtrl>();
                if (targetObjCtrl.artRootPar.parent.GetComponent<ObjectCtrl>() != null)
                {
                    rectContainerTf.transform.eulerAngles = targetObjCtrl.transform.eulerAngles + artCtrl.uIInfoOffsetPos;
                    showPhotoBoothDescribeObj.SetActive(true);
                }
                else
                {
                    if(MS.SceneMgr.Ins.GetCurrSceneName() == "EditorSpace")
                    {
                        // In EditorSpace the turned rotation is remapped: the negated z angle
                        // becomes x, and z is zeroed. A target at (0, 0, 30) gives eul (0, 90, 30)
                        // and a panel at (-30, 90, 0).
                        Vector3 eul = targetObj.transform.eulerAngles + new Vector3(0, 90f, 0f);
                        rectContainerTf.transform.eulerAngles = new Vector3(-eul.z, eul.y, 0);
                    }
                    else
                    {
                        rectContainerTf.transform.eulerAngles = targetObj.transform.eulerAngles + new Vector3(0, 90f, 0f);
                    }

                    showPhotoBoothDescribeObj.SetActive(false);
                }
            }
            else
            {
                rectContainerTf.transform.eulerAngles = targetObj.transform.eulerAngles + new Vector3(0, 90f, 0f);
                showPhotoBoothDescribeObj.SetActive(false);
            }

            // The panel is placed only while the target is in front of the main camera. Behind it,
            // the panel is shrunk and its CanvasGroup alpha is set to 0.
            if (IsInFront(targetObj.transform))
            {
                Vector3 objPos = targetObj.transform.position;
                if (targetObjCtrl.artRootPar != null)
                {
                    Transform artRootPar = targetObjCtrl.artRootPar;
                    float artRootParScale = artRootPar.transform.localScale.x;
                    float artRootParScale2 = artRootPar.parent.transform.localScale.x;
                    // For framed objects, the forward offset is half the size plus 0.03,
                    // multiplied by the frame's and the frame parent's x scales, plus 0.2 to the
                    // right. Size 2 with both scales 1 gives 1.03 forward.
                    rectContainerTf.transform.position = objPos + targetObj.transform.forward * artRootParScale * artRootParScale2 * (size / 2f + 0.03f)
                        + targetObj.transform.right * 0.2f;
                    Transform artRoot = targetObjCtrl.artRootPar;
                    var artCtrl = artRoot.GetComponent<ArtCtrl>();

                    // When the frame's parent has an ObjectCtrl, all three scales combine: size 2,
                    // frame 1 and parent 1 give 0.01*2*1*0.6*1/2 = 0.006. Otherwise only the
                    // frame's own x scale counts, at 0.01 per unit.
                    if (targetObjCtrl.artRootPar.parent.GetComponent<ObjectCtrl>() != null)
                    {
                        rectContainerTf.transform.localScale = Vector3.one * 0.01f * size * artRootParScale * 0.6f * artRootParScale2 / 2;
                    }
                    else
                    {
                        rectContainerTf.transform.localScale = Vector3.one * 0.01f * artRoot.transform.localScale.x;
                    }
                }
                else
                {
                    // Unframed objects sit half their size plus 0.3 ahead and 0.1 to the right,
                    // scaled 0.005 per unit of size. Size 2 gives 1.3 forward and a scale of 0.01.
                    rectContainerTf.transform.position = objPos + targetObj.transform.forward * (size / 2f + 0.3f)
                        + targetObj.transform.right * 0.1f;
                    Transform artRoot = targetObjCtrl.artRootPar;
                    var artCtrl = artRoot == null ? null : artRoot.GetComponent<ArtCtrl>();
                    rectContainerTf.transform.localScale = Vector3.one * 0.005f * size;
                }
            }
            else
            {
                rectContainerTf.transform.localScale = Vector3.one * 0.00001f;
                CanvasGroup cg = rectContainerTf.GetComponent<CanvasGroup>();
                cg.alpha = 0f;
            }

            // Fading runs after placement whichever side of the camera the target is on. Within
            // 1000 units of the player the group tweens to alpha 1 over 0.5 seconds. Farther away
            // it tweens to 0 and is shrunk, so a panel behind the camera may regain alpha yet
            // stays tiny.
            float distance = Vector3.Distance(targetObj.transform.position, playerObj.transform.position);

            if (distance < 1000)
            {
                CanvasGroup cg = rectContainerTf.GetComponent<CanvasGroup>();
                cg.DOFade(1f, 0.5f);
            }
            else
            {
                CanvasGroup cg = rectContainerTf.GetComponent<CanvasGroup>();
                cg.DOFade(0f, 0.5f);
                rectContainerTf.transform.localScale = Vector3.one * 0.00001f;
            }
        }
        else
        {
            rectContainerTf.transform.localScale = Vector3.one * 0.00001f;
        }
    }

    /// <summary>
    /// With no spaceId, the stored fields go straight to LocalData marked undeployed and the window
    /// opens at once. Otherwise the space is fetched first, and GetSpaceDataCallBack opens the
    /// window using the fetched deploy flag.
    /// </summary>
    public void OnBtnShowInfoClick()
    {
        Debugger.Log("Click UIInfoObj");

        if (string.IsNullOrEmpty(spaceId)) 
        {
            LocalData.currPictDescribeAndUrlData = new PictDescribeAndUrlData
            {
                spaceId = spaceId,
                isDeployed = false,
                describe = describe,
                url = url,
                seo = seo,
                productPrice = productPrice,
                fileID = fileId
            };
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIShowPictDescribeAndUrl, new object[] { spaceId });
            return;
        }

        ToolMgr.Ins.GetSpaceData(spaceId,
                                GetSpaceDataCallBack, GetErrorSpaceDataCallBack);
    }

    /// <summary>
    /// Opens the photo booth description window with the target's ObjectCtrl and the current play
    /// mode, but only while UIMain is open. The local ObjectCtrl shadows the cached field and is
    /// read fresh from targetObj.
    /// </summary>
    public void OnBtnShowPhotoBoothDescribeClick()
    {
        if (targetObj == null)
        {
            return;
        }

        ObjectCtrl targetObjCtrl = targetObj.GetComponent<ObjectCtrl>();
        if (MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIMain>() != null)
        {
            isShowPhotoBoothDescribeWin = true;
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIPhotoBoothDescribe, new object[] { targetObjCtrl, MS.SingletonMono<MS.UIMgr>.Ins.GetUI<UIMain>().playMode});
        }
    }

    /// <summary>
    /// For Video and YoutubeVideo, toggles audio track 0 on the first VideoPlayer under the target,
    /// using the player's own mute state rather than isMute. When muted, the mute label shows at a
    /// fixed scale; when unmuted, it is scaled to zero. Other types do nothing.
    /// </summary>
    public void OnBtnSwitchMuteClick()
    {
        if (objectType == ObjectType.Video)
        {
            UnityEngine.Video.VideoPlayer videoPlayer = targetObj.GetComponentInChildren<UnityEngine.Video.VideoPlayer>();
            Debugger.Log("videoPlayer.name====" + videoPlayer.gameObject.name);
            Debugger.Log("videoPlayer.GetDirectAudioMute(0)====" + videoPlayer.GetDirectAudioMute(0).ToString());
            if (videoPlayer.GetDirectAudioMute(0) == true)
            {
                Debugger.Log("no mute");
                videoPlayer.SetDirectAudioMute(0, false);
                muteTxtObj.transform.localScale = Vector3.zero;
            }
            else
            {
                Debugger.Log("mute");
                videoPlayer.SetDirectAudioMute(0, true);
                muteTxtObj.transform.localScale = Vector3.one * 0.4064504f;
            }
        }

        if (objectType == ObjectType.YoutubeVideo)
        {
            UnityEngine.Video.VideoPlayer videoPlayer = targetObj.GetComponentInChildren<UnityEngine.Video.VideoPlayer>();
            if (videoPlayer.GetDirectAudioMute(0) == true)
            {
                Debugger.Log("no mute");
                videoPlayer.SetDirectAudioMute(0, false);
                muteTxtObj.transform.localScale = Vector3.zero;
            }
            else
            {
                Debugger.Log("mute");
                videoPlayer.SetDirectAudioMute(0, true);
                muteTxtObj.transform.localScale = Vector3.one * 0.4064504f;
            }
        }
    }

    /// <summary>
    /// For the two video types, the first child's material is stored in LocalData first. The viewer
    /// then gets that child's VideoPlayer and its texture, or the child's material texture when the
    /// child has no player.
    /// </summary>
    public void OnBtnScreenPlayMediaClick()
    {
        if (objectType == ObjectType.Video || objectType == ObjectType.YoutubeVideo)
        {
            LocalData.currSelectedVideoMat = targetObj.transform.GetChild(0).GetComponent<MeshRenderer>().material;
        }

        // As UIContainer3D opens it: the player, the type and the texture shown.
        VideoPlayer videoPlayer = targetObj.transform.GetChild(0).GetComponent<VideoPlayer>();
        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIPlayMedia, videoPlayer, objectType.ToString(), videoPlayer != null ? videoPlayer.texture : targetObj.transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture);
    }

    /// <summary>
    /// Deactivates the target rather than destroying it, then destroys this panel. If the target
    /// has no touchArtCtrlObj and sits two levels under an ArtCtrl, that frame is reset first: its
    /// current targetObj is hidden and cleared, and its artObj and addArtObj are shown again.
    /// </summary>
    public void OnBtnDeleteClick()
    {
        if (targetObj != null)
        {
            if (targetObj.GetComponent<ObjectCtrl>() != null)
            {
                targetObjCtrl = targetObj.GetComponent<ObjectCtrl>();
                if (targetObjCtrl.touchArtCtrlObj == null && targetObj.transform.parent.parent.GetComponent<ArtCtrl>() != null)
                {
                    ArtCtrl artCtrl = targetObj.transform.parent.parent.GetComponent<ArtCtrl>();
                    if (artCtrl.targetObj != null)
                    {
                        artCtrl.targetObj.SetActive(false);
                    }

                    artCtrl.targetObj = null;

                    if (artCtrl.artObj != null)
                    {
                        artCtrl.artObj.SetActive(true);
                    }

                    if (artCtrl.addArtObj != null)
                    {
                        artCtrl.addArtObj.SetActive(true);
                    }
                }
            }

            targetObj.SetActive(false);
        }

        // Destroy takes effect at the end of the frame. With the references cleared, any Update
        // still run in this frame falls through to the shrink branch.
        targetObj = null;
        playerObj = null;

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Stores the id and type and sets buttons by type. Video hides info, leaves mute as it is and
    /// uses the play icon. YoutubeVideo forces info visible even when all text is empty. Painting
    /// hides mute and shows play-media with the picture icon. Every other type hides both mute and
    /// play-media.
    /// </summary>
    public void SetUIInfo(string spaceId, ObjectType objectType, string describe, string url, string seo)
    {
        if (string.IsNullOrEmpty(describe) && string.IsNullOrEmpty(url) && string.IsNullOrEmpty(seo))
        {
            showInfoObj.gameObject.SetActive(false);
        }

        this.spaceId = spaceId;
        this.objectType = objectType;

        // screenPlayMediaObj must have a child named BtnScreenPlayMedia with a SpriteRenderer, or
        // this lookup fails before any field is stored.
        SpriteRenderer currScreenPlayMediaIcon = screenPlayMediaObj.transform.Find("BtnScreenPlayMedia").GetComponent<SpriteRenderer>();

        if (objectType == ObjectType.Video)
        {
            showInfoObj.gameObject.SetActive(false);
            currScreenPlayMediaIcon.sprite = spritePlayVideo;
        }
        else if(objectType == ObjectType.YoutubeVideo)
        {
            showInfoObj.gameObject.SetActive(true);
            currScreenPlayMediaIcon.sprite = spritePlayVideo;
        }
        else
        {
            switchMuteObj.gameObject.SetActive(false);
            if (objectType == ObjectType.Painting)
            {
                screenPlayMediaObj.gameObject.SetActive(true);
                currScreenPlayMediaIcon.sprite = spriteViewPicture;
            }
            else
            {
                screenPlayMediaObj.gameObject.SetActive(false);

            }
        }

        this.describe = describe;
        this.url = url;
        this.seo = seo;

        // Runs after the type switch and only ever hides, so EBook and ArtEBook end without info
        // even when text exists.
        if (objectType == ObjectType.EBook || objectType == ObjectType.ArtEBook)
        {
            showInfoObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies the same rules as the five-argument overload, with EDescription and EPPT also hiding
    /// info. It also stores price and file id and swaps in the product icon when a price is given.
    /// Info is hidden as well when the target's frame parent is an ObjectCtrl of type PhotoBooth.
    /// </summary>
    public void SetUIInfo(string spaceId, ObjectType objectType, string describe, string url, string seo, string productPrice, string fileID)
    {
        Debugger.Log("SetUIInfo productPrice==============" + productPrice);
        if (string.IsNullOrEmpty(describe) && string.IsNullOrEmpty(url) && string.IsNullOrEmpty(seo))
        {
            showInfoObj.gameObject.SetActive(false);
        }

        this.spaceId = spaceId;
        this.objectType = objectType;

        SpriteRenderer currScreenPlayMediaIcon = screenPlayMediaObj.transform.Find("BtnScreenPlayMedia").GetComponent<SpriteRenderer>();

        if (objectType == ObjectType.Video)
        {
            showInfoObj.gameObject.SetActive(false);
            currScreenPlayMediaIcon.sprite = spritePlayVideo;
        }
        else if(objectType == ObjectType.YoutubeVideo)
        {
            showInfoObj.gameObject.SetActive(true);
            currScreenPlayMediaIcon.sprite = spritePlayVideo;
        }
        else
        {
            switchMuteObj.gameObject.SetActive(false);
            if (objectType == ObjectType.Painting)
            {
                screenPlayMediaObj.gameObject.SetActive(true);
                currScreenPlayMediaIcon.sprite = spriteViewPicture;
            }
            else
            {
                screenPlayMediaObj.gameObject.SetActive(false);

            }
        }

        switch(objectType)
        {
            case ObjectType.EBook:
            case ObjectType.EDescription:
            case ObjectType.EPPT:
            case ObjectType.ArtEBook:
                showInfoObj.gameObject.SetActive(false);
                break;
        }

        this.describe = describe;
        this.url = url;
        this.seo = seo;
        this.productPrice = productPrice;
        fileId = fileID;

        Debugger.Log("SetUIInfo setImaProductIcon !productPrice:" + productPrice);

        if (!string.IsNullOrEmpty(productPrice))
        {
            Debugger.Log("SetUIInfo setImaProductIcon !");
            setImaProductIcon();
        }

        // This check runs only when targetObj is already set, and it needs an ObjectCtrl on it.
        if (targetObj != null && targetObj.GetComponent<ObjectCtrl>().artRootPar != null)
        {
            Transform artRootPar = targetObj.GetComponent<ObjectCtrl>().artRootPar;
            if (artRootPar.parent != null && artRootPar.parent.GetComponent<ObjectCtrl>() != null)
            {
                if (artRootPar.parent.GetComponent<ObjectCtrl>().objectType == ObjectType.PhotoBooth)
                {
                    showInfoObj.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Always picks the second sprite, at index 1.
    /// </summary>
    private void setImaProductIcon()
    {
        Sprite sprite = productIcons[1];
        imaProductIcon.sprite = sprite;
    }


    /// <summary>
    /// Compares the camera's forward direction with the unit direction to the target. Straight
    /// ahead gives 1 and straight behind gives -1. A target exactly beside the camera, or at its
    /// position (a zero vector), gives 0 and counts as not in front.
    /// </summary>
    public bool IsInFront(Transform target)
    {
        Vector3 vectorToTarget = (target.position - Camera.main.transform.position).normalized;

        if (Vector3.Dot(Camera.main.transform.forward, vectorToTarget) > 0) //<0为在后方， >0 在前方
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    IEnumerator IEDetectUrl(string url)
    {
        Debugger.Log("url======" + url);

        MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIOperateWaitHint
                , new object[] { "Detecting URL, please wait......" });

        yield return new WaitForSeconds(1f);

        bool isOpened = false;

        // The using block disposes the request once its error has been read.
        using(var www = new WWW(url))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                isOpened = true;
            }
        }

        MS.SingletonMono<MS.UIMgr>.Ins.Close(UIType.UIOperateWaitHint);

        if (isOpened == true)
        {
            Debugger.Log("Open url success");
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIUrlRiskWarning, new object[] { url });
        }
        else
        {
            MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D
                , new object[] { "URL opening failed, please make sure the URL is correct and try again." });
            Debugger.Log("Open url error");
        }
    }
}
