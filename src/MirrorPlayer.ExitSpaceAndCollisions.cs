using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Battlehub.RTCommon;
using BestHTTP;
using CesiumForUnity;
using Mirror;
using MS;
using TriLibCore;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using YoutubePlayer;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// Player离开空间
    /// </summary>
    public void PlayerExitSpace(GameObject spaceObj)
    {
        // Only the local player's copy reacts. Remote copies of this player would otherwise reset
        // this user's interface and music.
        if (!isLocalPlayer)
        {
            return;
        }

        GameObject newSpaceObj = spaceObj.transform.gameObject;
        SpaceTemplate spaceTemplate = null;
        // Objects without a SpaceTemplate are ignored completely. Every step below assumes a
        // template.
        if (newSpaceObj.GetComponent<SpaceTemplate>() != null)
        {
            // The flag is sent to the server so other users stop seeing this avatar as inside. The
            // same command is sent again further down.
            CmdSetEnterSpaceBool(false); //离开后 设置为false 其他用户看不到头像
            LocalData.isEnterSpace = false; //本地保存离开空间

            //离开空间 更换游戏默认音乐
            ToolMgr.Ins.PlaySelectedBGM();

            //AudioSource space音乐 和视频音乐播放
            AudioMgr.Ins.StopSpaceAudio();
            spaceTemplate = newSpaceObj.GetComponent<SpaceTemplate>();
            spaceTemplate.spaceLikesAndViews.isEnterSpace = false;
            spaceTemplate.spaceLikesAndViews.SetBtnEnterOrExitSpaceSprite("Enter");
            spaceTemplate.ShowOrHideFoundAndStairs(false); //隐藏空间里的Found和Stairs

            // The space gets an ExposeToEditor only once, so the runtime editor can select it
            // after the player has left.
            if (newSpaceObj.GetComponent<ExposeToEditor>() == null)
            {
                newSpaceObj.AddComponent<ExposeToEditor>();
            }

            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnBuyProduct != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnBuyProduct.gameObject.SetActive(false);
            }

            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>().tipsObj != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().tipsObj.SetActive(false);
            }

            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>().donationObj != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().donationObj.SetActive(false);
            }

            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>().rouletteObj != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().rouletteObj.SetActive(false);
            }

            // This stays set to the space just left. Later callbacks such as GetSpaceDataCallBack
            // read it.
            LocalData.currEnterSpaceObj = spaceObj.gameObject;

            //显示enter和Create btn按钮
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSpaces.gameObject.SetActive(true);
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSearchSpace.gameObject.SetActive(true);
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnCreateNewSpace.gameObject.SetActive(true);

            // Admin-only controls are hidden and the custom image window closed, because editing
            // is allowed only from inside the space.
            if (LocalData.isCurrSpaceAdministrators) //是管理员
            {
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSpaceAdministrators.gameObject.SetActive(false);

                if (SingletonMono<UIMgr>.Ins.GetUI<UIAddCustomImg>() != null)
                {
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIAddCustomImg>().gameObject.activeSelf)
                    {
                        SingletonMono<UIMgr>.Ins.Close(UIType.UIAddCustomImg);
                    }
                }

                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnAddCustomImg.gameObject.SetActive(false);


                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSaveCustomImg.gameObject.SetActive(false);
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenAddCustomImgWin = true;
            }

            // The AI chat is closed and its history cleared only when this space holds an AI
            // character.
            if (newSpaceObj.GetComponentsInChildren<AIPlayerCtrl>().Length != 0)
            {
                if (SingletonMono<UIMgr>.Ins.GetUI<UIOpenAI>() != null)
                {
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIOpenAI>().gameObject.activeSelf)
                    {
                        SingletonMono<UIMgr>.Ins.Close(UIType.UIOpenAI);
                    }

                    SingletonMono<UIMgr>.Ins.GetUI<UIOpenAI>().ClearChatContent();
                }

                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnAITalk.gameObject.SetActive(false);
            }

            var introScreen = newSpaceObj.GetComponentInChildren<IntroScreen>(true);
            if (introScreen != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnZoomMeeting.gameObject.SetActive(false);

                //恢复缩小比列

                if (introScreen.gameObject.transform.parent.localScale.x == 1f)
                {
                    introScreen.gameObject.transform.parent.localScale =
                        introScreen.gameObject.transform.parent.localScale / 100;
                }
            }

            var objectsCtrlList = newSpaceObj.GetComponentsInChildren<ObjectCtrl>();
            if (objectsCtrlList.Length != 0)
            {
                //所有视频暂停
                for (int i = 0; i < objectsCtrlList.Length; i++)
                {
                    if (objectsCtrlList[i].objectType == ObjectType.Video)
                    {
                        var videoPlayer = objectsCtrlList[i].GetComponentsInChildren<VideoPlayer>();
                        if (videoPlayer.Length != 0)
                        {
                            for (int j = 0; j < videoPlayer.Length; j++)
                            {
                                videoPlayer[j].Pause();
                            }
                        }
                    }
                    else if (objectsCtrlList[i].objectType == ObjectType.YoutubeVideo)
                    {
                        var youtubeVideo = objectsCtrlList[i].GetComponentsInChildren<VideoPlayer>();
                        if (youtubeVideo.Length != 0)
                        {
                            for (int j = 0; j < youtubeVideo.Length; j++)
                            {
                                // An empty url means this YouTube player was never prepared.
                                // Preparing it now means the callback plays it only if
                                // isEnterSpace still holds, so on exit it gets its texture and
                                // info object but stays silent.
                                if (string.IsNullOrEmpty(youtubeVideo[j].url))
                                {
                                    youtubeVideo[j].GetComponent<SimpleYoutubeVideo>()
                                        .VideoPreparePlay(objectsCtrlList[i].url, SearchVideoSuccessedCallBack);
                                }
                                else
                                {
                                    youtubeVideo[j].Pause();
                                }
                            }
                        }
                    }
                }
            }

            if (spaceTemplate.isSupportPlayMusic)
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIPlaySpaceMusic);
            }

            if (spaceTemplate.isSupportRadioStation)
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIPlaySpaceRadio);
            }

            if (spaceTemplate.isSupportVoiceConference)
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIVoiceConference);
            }

            ToolMgr.Ins.PlayerLeftSpace(PlayerLeftSpaceCallBack);

            if (SingletonMono<UIMgr>.Ins.GetUI<UIPlayDanceAnim>() != null)
            {
                if (SingletonMono<UIMgr>.Ins.GetUI<UIPlayDanceAnim>().gameObject.activeSelf)
                {
                    SingletonMono<UIMgr>.Ins.Close(UIType.UIPlayDanceAnim);
                }
            }

            // Spaces whose enter and exit objects were removed are skipped, since there is nothing
            // left to toggle.
            if (!spaceTemplate.isNeedRemoveEnterObjsAndExitObjs)
            {
                spaceTemplate.ShowOrHideAllEnterObjs(true);
                spaceTemplate.ShowOrHideAllExitObjs(false);
            }

            CmdSetEnterSpaceBool(false);

            // Failures while restoring ticket colliders are logged and swallowed, so leaving a
            // space never throws past this point.
            try
            {
                Debugger.Log("MirrorPlayer  OnTriggerExit 1.0   start !");
                var isSupportDonation = spaceTemplate.isSupportDonation;
                Debugger.Log("MirrorPlayer  OnTriggerExit 1.2 isSupportDonation:---------------------------" +
                             isSupportDonation);
                var currEnterSpaceId = spaceTemplate.spaceId;
                Debugger.Log("MirrorPlayer  OnTriggerExit 1.3 spaceId:---------------------------" + currEnterSpaceId);

                var isSupportTicket = spaceTemplate.isSupportTicket;
                Debugger.Log("MirrorPlayer  OnTriggerExit 1.3.1 isSupportDonation:---------------------------" +
                             isSupportTicket);

                // Ticketed spaces get solid colliders again on exit, so the player is blocked on
                // re-entry until OnCollisionEnter checks the ticket again.
                if (isSupportTicket)
                {
                    setCurrColliderOut(newSpaceObj);
                }
            }
            catch (Exception e)
            {
                Debugger.Log("MirrorPlayer  OnTriggerExit  error!error: " + e);
            }
        }
    }


    /// <summary>
    /// Returns true if at least one custom image, art or picture item in the current template has a
    /// non-empty price. Empty lists give false. spaceObj entries are only counted in the log.
    /// </summary>
    private bool getSpaceFilesInfo()
    {
        bool isfile = false;

        Debugger.Log("MirrorPlayer getSpaceFilesInfo  Constant.productDict.Count：" + Constant.productDict.Count);

        //所有的 购买需要购买的文件和原有的文件 如果ProdirctDict 里面有数据 直接获取 没有获取则发送响应的网络请求
        if (Constant.productDict.Count > 0)
        {
            Debugger.Log("MirrorPlayer getSpaceFilesInfo  Constant.productDict.cout:" + Constant.productDict.Count);
        }

        Debugger.Log("getSpaceFilesInfo  LocalData.currTemplateData.customImg.cout:" +
                     LocalData.currTemplateData.customImg.Count);
        if (LocalData.currTemplateData.customImg.Count > 0)
        {
            foreach (var customImgDataItem in LocalData.currTemplateData.customImg)
            {
                var selectPrice = customImgDataItem.productPrice;
                if (string.IsNullOrEmpty(selectPrice))
                {
                    Debugger.Log(
                        "MirrorPlayer getSpaceFilesInfo productPrice IsNullOrEmpty !  productPrice :" + selectPrice);
                }
                else
                {
                    Debugger.Log("MirrorPlayer getSpaceFilesInfo  productPrice:" + selectPrice);
                    isfile = true;
                }
            }
        }

        Debugger.Log("MirrorPlayer getSpaceFilesInfo  LocalData.currTemplateData.art.cout:" +
                     LocalData.currTemplateData.art.Count);
        if (LocalData.currTemplateData.art.Count > 0)
        {
            foreach (var artItem in LocalData.currTemplateData.art)
            {
                var selectPrice = artItem.productPrice;
                if (string.IsNullOrEmpty(selectPrice))
                {
                    Debugger.Log(
                        "MirrorPlayer getSpaceFilesInfo productPrice IsNullOrEmpty !  productPrice :" + selectPrice);
                }
                else
                {
                    Debugger.Log("MirrorPlayer getSpaceFilesInfo  productPrice:" + selectPrice);
                    isfile = true;
                }
            }
        }

        Debugger.Log("MirrorPlayer getSpaceFilesInfo  LocalData.currTemplateData.picture.cout:" +
                     LocalData.currTemplateData.picture.Count);
        if (LocalData.currTemplateData.picture.Count > 0)
        {
            foreach (var pictureItem in LocalData.currTemplateData.picture)
            {
                var selectPrice = pictureItem.productPrice;
                if (string.IsNullOrEmpty(selectPrice))
                {
                    Debugger.Log(
                        "MirrorPlayer getSpaceFilesInfo productPrice IsNullOrEmpty !  productPrice :" + selectPrice);
                }
                else
                {
                    Debugger.Log("MirrorPlayer getSpaceFilesInfo  productPrice:" + selectPrice);
                    isfile = true;
                }
            }
        }

        Debugger.Log("MirrorPlayer getSpaceFilesInfo  LocalData.currTemplateData.spaceObj.cout:" +
                     LocalData.currTemplateData.spaceObj.Count);
        return isfile;
    }

    /// <summary>
    /// 设置本地当前玩家信息
    /// </summary>
    private void SaveLonLatHeightPrefs()
    {
        // Stores the camera's longitude, latitude and height as text under the LocalData
        // preference keys. It assumes the main camera has a CesiumGlobeAnchor.
        CesiumGlobeAnchor cesiumGlobeAnchor = Camera.main.GetComponent<CesiumGlobeAnchor>();

        string longitude, latitude, height;
        longitude = cesiumGlobeAnchor.longitudeLatitudeHeight.x.ToString();
        latitude = cesiumGlobeAnchor.longitudeLatitudeHeight.y.ToString();
        height = cesiumGlobeAnchor.longitudeLatitudeHeight.z.ToString();
        PlayerPrefs.SetString(LocalData.currLongitudePre, longitude);
        PlayerPrefs.SetString(LocalData.currLatitudePre, latitude);
        PlayerPrefs.SetString(LocalData.currHeightPre, height);
    }


    /// <summary>
    /// The coroutine finishes only after the check request has finished, so a caller that yields on
    /// it waits for the result.
    /// </summary>
    private IEnumerator CheckUserAllowedTalkTime(string currEnterSpaceId)
    {
        string callcheckUrl = "https://www.metaverse-host.example/api/v1/game/editor/space/callcheck" + "?userId=" +
                              GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" +
                              currEnterSpaceId;

        Debugger.Log("CheckUserAllowedTalkTime spaceId:" + currEnterSpaceId);
        yield return StartCoroutine(new ServerResRequester().CheckAITalkTimes(callcheckUrl));
    }

    /// <summary>
    /// 直接传送到另一个空间
    /// </summary>
    public void TeleportToOtherSpace()
    {
        // Does nothing unless the player is currently inside a space.
        if (!isEnterSpace)
        {
            return;
        }

        // Uses the space recorded at entry. currEnterSpaceObj must not be null here.
        var spaceTemplate = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>();
        LocalData.isEnterSpace = false;
        CmdSetEnterSpaceBool(false);


        LocalData.currEnterSpaceObj = spaceTemplate.gameObject;

        if (LocalData.isCurrSpaceAdministrators) //是管理员
        {
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSpaceAdministrators.gameObject.SetActive(false);
            if (SingletonMono<UIMgr>.Ins.GetUI<UIAddCustomImg>() != null)
            {
                if (SingletonMono<UIMgr>.Ins.GetUI<UIAddCustomImg>().gameObject.activeSelf)
                {
                    SingletonMono<UIMgr>.Ins.Close(UIType.UIAddCustomImg);
                }
            }

            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnAddCustomImg.gameObject.SetActive(false);
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSaveCustomImg.gameObject.SetActive(false);
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenAddCustomImgWin = true;
        }

        if (spaceTemplate.isSupportPlayMusic)
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UIPlaySpaceMusic);
        }

        if (spaceTemplate.isSupportRadioStation)
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UIRadioStationControl);
        }

        if (spaceTemplate.isSupportVoiceConference)
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UIVoiceConference);
        }

        ToolMgr.Ins.PlayerLeftSpace(PlayerLeftSpaceCallBack);

        if (SingletonMono<UIMgr>.Ins.GetUI<UIPlayDanceAnim>() != null)
        {
            if (SingletonMono<UIMgr>.Ins.GetUI<UIPlayDanceAnim>().gameObject.activeSelf)
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIPlayDanceAnim);
            }
        }

        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnCreateNewSpace.gameObject.SetActive(true);
        // Enter objects are always shown and exit objects hidden here, whatever
        // isNeedRemoveEnterObjsAndExitObjs says.
        spaceTemplate.ShowOrHideAllEnterObjs(true);
        spaceTemplate.ShowOrHideAllExitObjs(false);
    }


    private void PlayerIntoSpaceCallBack()
    {
        Debugger.Log("Player into space success!");
    }

    private void PlayerLeftSpaceCallBack()
    {
        Debugger.Log("Player left space success!");
    }

#if false // CmdSetPlayerState and CmdSetPlayerSitPos are built once, in MirrorPlayer.CommandsAndRpcs.cs
    /// <summary>
    /// 玩家状态
    /// </summary>
    /// <param name="playerState"></param>
    [Command]
    public void CmdSetPlayerState(string playerState)
    {
    }

    /// <summary>
    /// 玩家坐的位置
    /// </summary>
    /// <param name="sitPos"></param>
    [Command]
    private void CmdSetPlayerSitPos(Vector3 sitPos)
    {
    }
#endif


    private void OnCollisionEnter(Collision collision)
    {
        if (!isLocalPlayer)
        {
            return;
        }

        Debugger.Log("OnCollisionEnter");
        try
        {
            // Only colliders tagged "Space" start the ticket flow. Any exception in it is logged
            // and the collision is ignored.
            if (collision.collider.tag == "Space")
            {
                Debugger.Log("OnCollisionEnter Space !");
                Debugger.Log("MirrorPlayer  OnCollisionEnter 1.0   start !");
                Debugger.Log("MirrorPlayer  OnCollisionEnter 1.1  !name:" + collision.transform.gameObject.name);

                bool isPayTicket = false;

                GameObject newSpaceObj = collision.transform.gameObject;
                SpaceTemplate spaceTemplate = newSpaceObj.GetComponent<SpaceTemplate>();

                var isSupportTicket = spaceTemplate.isSupportTicket;
                Debugger.Log(
                    "MirrorPlayer  OnCollisionEnter 1.2 isSupportTicket:---------------------------:" + isSupportTicket);
                var currEnterSpaceId = spaceTemplate.spaceId;
                Debugger.Log("MirrorPlayer  OnCollisionEnter 1.3 spaceId:---------------------------" +
                             currEnterSpaceId);

                var userId = spaceTemplate.newSpaceData.userId.ToString();
                Debugger.Log("MirrorPlayer  OnCollisionEnter 1.3.1 userId:---------------------------" +
                             userId);

                // Spaces without tickets do nothing here and keep their current colliders.
                if (isSupportTicket)
                {
                    Debugger.Log(
                        "MirrorPlayer  OnCollisionEnter 1.3.2 isQueryuPayTicket:---------------------------:" +
                        isQueryuPayTicket);
                    // The pay query runs only until one paid result is cached. After that, every
                    // later touch of a ticketed space takes the else branch and opens the
                    // colliders without asking again.
                    if (!isQueryuPayTicket)
                    {
                        try
                        {
                            Debugger.Log("MirrorPlayer  OnCollisionEnter 1.4.1 GetTicketPayInfo !");
                            // If this throws, isPayTicket stays false and the pay window opens, so
                            // a failed lookup is treated as unpaid.
                            isPayTicket = ToolMgr.Ins.GetTicketPayInfo(currEnterSpaceId);

                            Debugger.Log("MirrorPlayer  OnCollisionEnter 1.4.2 set  TicketPayInfo ! isPayTicket:" +
                                         isPayTicket);
                        }
                        catch (Exception e)
                        {
                            Debugger.Log("MirrorPlayer  OnCollisionEnter get Pay Ticke  info eror !error: " + e);
                        }

                        if (isPayTicket)
                        {
                            //本地保存当前是否付费过
                            isNowPayTicket = true;
                            isQueryuPayTicket = true;
                            // Making the colliders triggers lets the paid player walk through the
                            // space's shell instead of bouncing off it.
                            setCurrColliderIn(newSpaceObj);
                        }
                        else
                        {
                            TicketModel ticketModel = ToolMgr.Ins.GetTicketData(currEnterSpaceId);
                            Debugger.Log("MirrorPlayer  OnCollisionEnter 1.6.1 open UITicketPayInfo ! ticketModel:" +
                                         ticketModel?.ToString());
                            //锁定主界面Ui
                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UITicketPayInfo,
                                ticketModel, newSpaceObj, currEnterSpaceId);
                        }
                    }
                    else
                    {
                        setCurrColliderIn(newSpaceObj);
                    }
                }
            }
            else
            {
                Debugger.Log("OnCollisionEnter other !");
            }
        }
        catch (Exception e)
        {
            Debugger.Log("MirrorPlayer  OnCollisionEnter error!error: " + e);
        }
    }

    private void OnCollisionStay(Collision collision)
    {
    }

    private void OnCollisionExit(Collision collision)
    {
        // Leaving an occluder tagged "TranspOcclus" turns the terrain mesh collider back on. The
        // occluder's parent must carry a SpaceTemplate with terrainToMeshObj set.
        if (collision.collider.tag == "TranspOcclus")
        {
            GameObject parentObj = collision.collider.transform.parent.gameObject;
            SpaceTemplate spaceTemplate = parentObj.GetComponent<SpaceTemplate>();
            spaceTemplate.terrainToMeshObj.GetComponent<MeshCollider>().enabled = true;
        }
    }

    /// <summary>
    /// Turns the box and sphere colliders on as triggers. Each part has its own try, so a failure
    /// in the box part still lets the sphere part run.
    /// </summary>
    private void setCurrColliderIn(GameObject currEnterSpaceObj)
    {
        //重设碰撞
        try
        {
            Debugger.Log("setCurrColliderIn   1.5.1 collider get BoxCollider 1.0 ");

            BoxCollider boxCollider = currEnterSpaceObj.GetComponent<BoxCollider>();
            if (boxCollider != null)
            {
                Debugger.Log("setCurrColliderIn   1.5.2 collider set BoxCollider 1.1 collider.enabled");

                boxCollider.enabled = true;
                Debugger.Log("setCurrColliderIn   1.5.3 collider set BoxCollider  1.2 collider.isTrigger");
                boxCollider.isTrigger = true;
                Debugger.Log("setCurrColliderIn   1.5.4 collider BoxCollider end 1.3 ");
            }
        }
        catch (Exception e)
        {
            Debugger.Log("setCurrColliderIn   set collider error!error: " + e);
        }

        try
        {
            Debugger.Log("setCurrColliderIn  set collider get SphereCollider 2.0 ");
            SphereCollider sphereCollider = spaceObj.GetComponent<SphereCollider>();
            Debugger.Log("setCurrColliderIn  set collider set SphereCollider 2.1 collider.enabled");
            if (sphereCollider != null)
            {
                sphereCollider.enabled = true;
                Debugger.Log("setCurrColliderIn  set collider set SphereCollider  2.2 collider.isTrigger");
                sphereCollider.isTrigger = true;
                Debugger.Log("setCurrColliderIn  set collider SphereCollider end 2.3 ");
            }
        }
        catch (Exception e)
        {
            Debugger.Log("MirrorPlayer OnTriggerExit set collider  SphereCollider error !" + e);
        }
    }

    /// <summary>
    /// This reverses setCurrColliderIn: the colliders stay enabled but become solid. Nothing here
    /// catches exceptions, so callers must handle them.
    /// </summary>
    private void setCurrColliderOut(GameObject currEnterSpaceObj)
    {
        Debugger.Log("setCurrColliderOut   1.5.1 collider get BoxCollider 1.0 ");
        BoxCollider boxCollider = currEnterSpaceObj.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            Debugger.Log("setCurrColliderOut   1.5.2 collider set BoxCollider 1.1 collider.enabled");
            boxCollider.enabled = true;
            Debugger.Log("setCurrColliderOut   1.5.3 collider set BoxCollider  1.2 collider.isTrigger");
            boxCollider.isTrigger = false;
            Debugger.Log("setCurrColliderOut   1.5.4 collider BoxCollider end 1.3 ");
        }

        //退出空间后 将大世界的碰撞体还原成原来
        Debugger.Log("setCurrColliderOut  set collider get SphereCollider 2.0 ");
        SphereCollider sphereCollider = spaceObj.GetComponent<SphereCollider>();
        Debugger.Log("setCurrColliderOut  set collider set SphereCollider 2.1 collider.enabled");
        if (sphereCollider != null)
        {
            sphereCollider.enabled = true;
            Debugger.Log("setCurrColliderOut  set collider set SphereCollider  2.2 collider.isTrigger");
            sphereCollider.isTrigger = false;
            Debugger.Log("setCurrColliderOut  set collider SphereCollider end 2.3 ");
        }
    }


    /// <summary>
    /// 音乐文件下载成功后回调
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="serverCurrPlayingMusicInfo"></param>
    private void GetSpaceCurrMusicPlayingTimesCallBack(string spaceId,
        ServerCurrPlayingMusicInfo serverCurrPlayingMusicInfo)
    {
        // Responses that arrive after leaving must not restart music, so they only make sure space
        // audio is off.
        if (!isEnterSpace)
        {
            AudioMgr.Ins.StopSpaceAudio();
            return;
        }

        Debugger.Log("serverCurrPlayingMusicInfo.data.id" + serverCurrPlayingMusicInfo.data.id);
        Debugger.Log("serverCurrPlayingMusicInfo.data.name" + serverCurrPlayingMusicInfo.data.name);
        Debugger.Log("serverCurrPlayingMusicInfo.data.fileName" + serverCurrPlayingMusicInfo.data.fileName);

        Debugger.Log("musicAudioClipsDict.Count" + LocalData.currSpaceMusicAudioClipsDict.Count);
        // A null id means nothing is playing on the server for this space, so no clip is started
        // and the polling loop ends here.
        if (serverCurrPlayingMusicInfo.data.id != null)
        {
            AudioClip audioClip = null;
            // The shared info field hands this response to the download callback, which reads its
            // playtime after the clip arrives.
            info = serverCurrPlayingMusicInfo;
            if (LocalData.currSpaceMusicAudioClipsDict.ContainsKey(info.data.id))
            {
                audioClip = LocalData.currSpaceMusicAudioClipsDict[info.data.id];
                // playtime is parsed as the start offset, so "12.5" resumes the clip 12.5 into the
                // track to match other users.
                AudioMgr.Ins.PlaySpaceAudio(audioClip, info, spaceId, PlaySpaceAudioCallBack,
                    float.Parse(info.data.playtime, CultureInfo.InvariantCulture));
            }
            else
            {
                // The extension is taken as the text after the last dot: "song.mp3" gives "mp3".
                // A name with no dot gives none.
                var m_VideoNameArray = info.data.fileName.Split('.');
                string type = m_VideoNameArray.Length > 1 ? m_VideoNameArray[m_VideoNameArray.Length - 1] : "";
                ToolMgr.Ins.DownloadBindSpaceSingleMusic(info.data.id, spaceId, type,
                    DownloadEditSpaceSingleMusicCallBack);
            }
        }
    }

    /// <summary>
    /// This relies on info still holding the response that started the download.
    /// </summary>
    private void DownloadEditSpaceSingleMusicCallBack(string spaceId, AudioClip audioClip)
    {
        if (!isEnterSpace)
        {
            AudioMgr.Ins.StopSpaceAudio();
            return;
        }

        AudioMgr.Ins.PlaySpaceAudio(audioClip, info, spaceId, PlaySpaceAudioCallBack,
            float.Parse(info.data.playtime, CultureInfo.InvariantCulture));
    }

    private void PlaySpaceAudioCallBack(string spaceId)
    {
        // Each finished or stopped clip asks the server again, so music keeps following the
        // server's playlist. The loop stops once isEnterSpace is false, which also stops the space
        // audio.
        ToolMgr.Ins.GetSpaceCurrMusicPlayingTimes(spaceId, GetSpaceCurrMusicPlayingTimesCallBack);
    }

    private void AddSpaceViewsCallBack(string spaceId)
    {
        ToolMgr.Ins.GetSpaceData(spaceId, GetSpaceDataCallBack, null);
    }

    private void GetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        Debugger.Log("GetSpaceDataCallBack");
        // The space is read when the response arrives, so if the current space changed in between,
        // the likes and views go to the new one.
        SpaceTemplate spaceTemplate = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>();
        Debugger.Log("spaceTemplate" + spaceTemplate.spaceId);
        spaceTemplate.spaceLikesAndViews.UpdateLikesAndViews(newSpaceData.likes, newSpaceData.views);
    }

    private void SearchVideoSuccessedCallBack(GameObject obj)
    {
        obj.transform.parent.GetComponent<ObjectCtrl>().CreateUIInfoObj();
        obj.GetComponent<MeshRenderer>().material.mainTexture = obj.GetComponent<VideoPlayer>().texture;
        // A video that finishes loading after the player left stays paused. It only gets its
        // texture.
        if (isEnterSpace)
        {
            obj.GetComponent<VideoPlayer>().Play();
        }
    }

    private void SearchPhotoBoothVideoSuccessedCallBack(GameObject obj)
    {
        obj.transform.parent.GetComponent<ObjectCtrl>().CreateUIInfoObj();
        obj.GetComponent<MeshRenderer>().material.mainTexture = obj.GetComponent<VideoPlayer>().texture;
        // Photo booth videos play as soon as they load, whether or not the player is inside.
        obj.GetComponent<VideoPlayer>().Play();
    }

    private void EnterSpaceSearchVideoSuccessedCallBack(GameObject obj)
    {
        obj.transform.parent.GetComponent<ObjectCtrl>().CreateUIInfoObj();
        obj.GetComponent<MeshRenderer>().material.mainTexture = obj.GetComponent<VideoPlayer>().texture;
        if (isEnterSpace)
        {
            obj.GetComponent<VideoPlayer>().Play();
        }
    }

    private void SearchVideoErrorCallBack(VideoPlayer videoPlayer)
    {
    }

    private IEnumerator AddSpaceGround(string spaceId, GameObject space)
    {
        // Real time is used so that a timeScale of 0 cannot delay adding the ground. The wait is 3
        // seconds.
        yield return new WaitForSecondsRealtime(3f);
        MathCalc.AddGroundToSpace(spaceId, space, false);
    }


    private void OnDestroy()
    {
        // The flag is set on destroy so that code checking hasDestroyed can tell this player is
        // gone.
        hasDestroyed = true;
    }
}
