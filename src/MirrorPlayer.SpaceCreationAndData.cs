using UnityEngine;
using Mirror;
using System.Collections;
using RenderHeads.Media.AVProVideo;
using Battlehub.RTCommon;

using System.Collections.Generic;
using MS;
using YooAsset;
#if UNITY_EDITOR
using UnityEditor;
#endif
public partial class MirrorPlayer : NetworkBehaviour
{
    public void StopSitAnim()
    {
        gameObject.GetComponent<NetworkAnimator>().animator.applyRootMotion = true;
        gameObject.GetComponent<NetworkAnimator>().animator.SetBool("Sitting Idle",false);
    }

    public void PlayFlyingAnim()
    {
        gameObject.GetComponent<NetworkAnimator>().animator.applyRootMotion = false;
        gameObject.GetComponent<NetworkAnimator>().animator.SetBool("Flying",true);
    }

    public void StopFlyingAnim()
    {
        gameObject.GetComponent<NetworkAnimator>().animator.applyRootMotion = true;
        gameObject.GetComponent<NetworkAnimator>().animator.SetBool("Flying",false);
    }
    IEnumerator IEDelayCreateSpace()
    {
        yield return new WaitForSeconds(0.2f);
        this.NetworkspaceId = LocalData.currSpaceId;

        yield return new WaitForSeconds(0.1f);
        ToolMgr.Ins.GetSpaceData(spaceId, GetInitSpaceDataCallBack, null);


        LocalData.isEndDragSpace = false;
        CmdSetEndDragSpaceBool(false);
        LocalData.isNeedCreateSpace = false;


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
        string spaceName =  ToolMgr.Ins.SetLongInt(int.Parse(templateData.templateID)) + "-" + templateData.templateName;
        Debugger.Log("IECreateSpace  TemplateData isSupportDonation:" + templateData.isSupportDonation + " isSupportTips:" + templateData.isSupportTips);
        Debugger.Log("radioUrl==================" + templateData.radioUrl);

        Debugger.Log("eBookData.Coun==================:" + templateData.eBookData.Count);
        this.spaceObj = null;
        Dictionary<string, UnityEngine.Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;
        if (assetObjsDict.ContainsKey(spaceName))
        {
            spaceObj = GameObject.Instantiate(assetObjsDict[spaceName] as GameObject, spaceBornPos, Quaternion.identity);
            spaceObj.name = assetObjsDict[spaceName].name;
        }
        else
        {
            AssetHandle spaceHandle = YooAssets.LoadAssetAsync<GameObject>(spaceName);

            yield return spaceHandle;

            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spaceName))
            {
                AssetMgr.Ins.assetObjsDict.Add(spaceName, spaceHandle.AssetObject);
            }

            spaceObj = GameObject.Instantiate(spaceHandle.AssetObject as GameObject, spaceBornPos, Quaternion.identity);
            spaceObj.name = spaceHandle.AssetObject.name;
        }
        spaceObj.transform.localScale = Vector3.one;


        try
        {
            if (CesiumBoxExcluder.Instance != null)
            {
                Debugger.Log(spaceObj.gameObject.name + " Set bounds");
                if (GameStart.GroundModelNames.Contains(spaceObj.gameObject.name.Replace("(Clone)", "")))
                {
                    var bounds = MathCalc.GetObjectBounds(spaceObj.transform, newSpaceData.detail.RemoveTileCalcPara);
                    if (bounds.size != Vector3.zero)
                    {
                        Debugger.Log(spaceObj.gameObject.name + " Set bounds:" + bounds);
                        var bounds1 = new Bounds(LocalData.spaceCreatePos, new Vector3(bounds.size.x, 1000, bounds.size.z));
                        CesiumBoxExcluder.Instance.CustomBounds = bounds1;
                        MathCalc.customTileBounds.Add(newSpaceData.spaceId, bounds1);

                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            Debugger.Log(ex.ToString());
        }
        SetSpaceData(spaceObj, templateData, newSpaceData);

    }

    void GetSpaceAuthority(GameObject space)
    {
        NetworkIdentity identity = space.GetComponent<NetworkIdentity>();
        CmdSetSpaceAuthority(identity, connectionToClient);
    }
#if false // CmdSetSpaceAuthority is built once, in MirrorPlayer.CommandsAndRpcs.cs
    [Command]
    void CmdSetSpaceAuthority(NetworkIdentity networkIdentity, NetworkConnectionToClient networkConnectionToClient)
    {
        if (networkIdentity == null || networkIdentity.GetComponent<SpaceTemplate>() == null)
        {
            return;
        }
        networkIdentity.AssignClientAuthority(networkConnectionToClient);
    }
#endif

    void RemoveSpaceAuthority(GameObject space)
    {
        NetworkIdentity identity = space.GetComponent<NetworkIdentity>();
        CmdRemoveSpaceAuthority(identity, connectionToClient);
    }
    [Command]
    void CmdRemoveSpaceAuthority(NetworkIdentity networkIdentity, NetworkConnectionToClient networkConnectionToClient)
    {
        networkIdentity.RemoveClientAuthority();
    }

    #region 空间数据
    /// <summary>
    /// 设置空间数据
    /// </summary>
    public void SetSpaceData(GameObject space, TemplateData templateData, NewSpaceData newSpaceData)
    {
        if (isLocalPlayer)
        {
            if (space.GetComponent<ExposeToEditor>() == null)
            {
                space.AddComponent<ExposeToEditor>();
            }
        }
        space.transform.parent = PlayerCoordinates.Ins.georeference.transform;
        SpaceTemplate spaceTemplate = space.GetComponent<SpaceTemplate>();
        GameObject foundation = spaceTemplate.foundationObj;

        if (foundation != null)
        {
            // 底座材质
            string baseMatName = templateData.spaceBaseMaterialName;
            Debugger.Log("baseMatName===========" + baseMatName);
            if (string.IsNullOrEmpty(baseMatName))
            {
                baseMatName = "Sand (Beach)";
            }
            Dictionary<string, UnityEngine.Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;
            Material baseMat = null;
            if (assetObjsDict.ContainsKey(baseMatName))
            {
                baseMat = assetObjsDict[baseMatName] as Material;
                baseMat.name = baseMatName;
                if (spaceTemplate.isCanSetTransparentBase)
                {
                    foundation.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 30f / 255f);
                }
                else
                {

                    foundation.GetComponent<MeshRenderer>().material = baseMat;
                }
             
            }
            else
            {
                AssetHandle baseMatHandle = YooAssets.LoadAssetAsync<Material>(baseMatName);
                baseMatHandle.Completed += (AssetHandle value) =>
                {
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(baseMatName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(baseMatName, baseMatHandle.AssetObject);
                    }

                    baseMat = value.AssetObject as Material;
                    baseMat.name = baseMatHandle.AssetObject.name;

                    if (spaceTemplate.isCanSetTransparentBase)
                    {
                        foundation.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 30f / 255f);
                    }
                    else
                    {

                        foundation.GetComponent<MeshRenderer>().material = baseMat;
                    }
                  
                };
              
            }
        }
        // 艺术板
        ArtCtrl[] artCtrls;
        artCtrls = space.GetComponentsInChildren<ArtCtrl>();
        if (artCtrls.Length > 0)
        {
            for (int i = 0; i < artCtrls.Length; i++)
            {
                if (artCtrls[i].GetComponent<ExposeToEditor>() != null)
                {
                    Destroy(artCtrls[i].GetComponent<ExposeToEditor>());
                }
                artCtrls[i].isNeedCreateAddArtObj = false;
            }
        }

        // 文字
        TextCtrl[] textCtrls;
        textCtrls = space.GetComponentsInChildren<TextCtrl>();
        if (textCtrls.Length > 0)
        {
            for (int i = 0; i < textCtrls.Length; i++)
            {
                if (textCtrls[i].GetComponent<ExposeToEditor>() != null)
                {
                    Destroy(textCtrls[i].GetComponent<ExposeToEditor>());
                }
            }
        }

        // 空间名称
        string _spaceName = "";
        if (!string.IsNullOrEmpty(templateData.spaceName))
        {
            _spaceName = templateData.spaceName;
        }
        else
        {
            _spaceName = templateData.templateName;
        }
        Debugger.Log("LocalData.currSpaceId==================" + LocalData.currSpaceId);




        if (space.GetComponent<SpaceTemplate>().spaceLikesAndViews == null)
        {
            StartCoroutine(IECreateSpaceLikesAndViews(space));
        }



        LocalData.currCreatedSpaceObj = space;
        LocalData.drawBoardsRoot = new GameObject("DrawBoardsRoot") { transform = { parent = space.transform, localPosition = Vector3.zero, localEulerAngles = Vector3.zero, localScale = Vector3.one } };
        LocalData.picturesRoot = new GameObject("PicturesRoot") { transform = { parent = space.transform, localPosition = Vector3.zero, localEulerAngles = Vector3.zero, localScale = Vector3.one } };
        LocalData.spaceObjsRoot = new GameObject("ObjectsRoot") { transform = { parent = space.transform, localPosition = Vector3.zero, localEulerAngles = Vector3.zero, localScale = Vector3.one } };
        LocalData.spaceLightRoot = new GameObject("SpaceLightRoot") { transform = { parent = space.transform, localPosition = Vector3.zero, localEulerAngles = Vector3.zero, localScale = Vector3.one } };

        LocalData.customImgRoot = new GameObject("CustomImgRoot") { transform = { parent = space.transform, localPosition = Vector3.zero, localEulerAngles = Vector3.zero, localScale = Vector3.one } };
        GameObject AIManagerRoot = new GameObject("AIManagerRoot");
        AIManagerRoot.transform.parent = space.transform;
        AIManagerRoot.transform.localPosition = Vector3.zero;
        AIManagerRoot.transform.localEulerAngles = Vector3.zero;
        AIManagerRoot.transform.localScale = Vector3.one;
        LocalData.AIManagerRoot = AIManagerRoot;
        Debugger.Log("LocalData.gameType==================" + LocalData.gameType);

        spaceTemplate.SetSpaceTemplateInfo(_spaceName, templateData.spaceColorHtml,
            templateData.isSupportPlayMusic, templateData.isSupportRadioStation, templateData.isSupportVoiceConference,
            templateData.isSupportTips, templateData.isSupportDonation, templateData.isSupportTicket, LocalData.drawBoardsRoot, LocalData.picturesRoot, LocalData.spaceObjsRoot, LocalData.spaceLightRoot,LocalData.customImgRoot, AIManagerRoot,templateData,newSpaceData, LocalData.gameType, spaceId);
        spaceTemplate.InitDetailFunction();
        spaceTemplate.ShowOrHideArtBoards(false);
        spaceTemplate.isRotate = true;
        Debugger.Log("LocalData.isSupport---------------------------Tips-----------------------------------------" + LocalData.isSupportTips);
        Debugger.Log("LocalData.isSupport---------------------------Donation-----------------------------------------" + LocalData.isSupportDonation);
        Debugger.Log("LocalData.isSupport---------------------------Ticket-----------------------------------------" + LocalData.isSupportTicket);

        {
            if (LocalData.currTemplateData.isSupportPlayMusic)
            {
                if (LocalData.currTemplateData.musicModels.Count > 0)
                {
                    for (int i = 0; i < LocalData.currTemplateData.musicModels.Count; i++)
                    {
                        Debugger.Log("MusicId=============++++++++" + LocalData.currTemplateData.musicModels[i].MusicId);
                        Debugger.Log("MusicName=============++++++++" + LocalData.currTemplateData.musicModels[i].MusicName);
                        Debugger.Log("MusicLength=============++++++++" + LocalData.currTemplateData.musicModels[i].MusicLength);
                    }
                }
                ToolMgr.Ins.CreatePlaylist(LocalData.currTemplateData.musicModels, CreatePlaylistCallBack);
            }
        }
        CreateSpaceAllObjs(space, LocalData.currTemplateData);
    }

    #endregion
    void CreateSpaceAllObjs( GameObject space, TemplateData data)
    {
        Debugger.Log("SetSpaceObjInfo productPrice==============");
        StartCoroutine(IECreateSpaceAllObjs(space, data));
    }

    [ClientRpc]
    void RpcCreateSpaceAllObjs(GameObject space, TemplateData data)
    {
        Debugger.Log("SetSpaceObjInfo productPrice=============="); 
        StartCoroutine(IECreateSpaceAllObjs(space, data));
    }

    void CreatePlaylistCallBack(string playListId)
    {
        Debugger.Log("CreatePlaylistCallBack success!");
        Debugger.Log("spaceId=========" + spaceId);
        ToolMgr.Ins.SpaceBindPlayList(spaceId, playListId, SpaceBindPlayListCallBack);
    }


    void SpaceBindPlayListCallBack()
    {
        Debugger.Log("game space bind playList success!");
    }

    [Command]
    void CmdDownloadSpaceAllMusics()
    {
        DownloadSpaceAllMusics();
    }
    void DownloadSpaceAllMusics()
    {
        if (LocalData.currTemplateData.musicModels.Count > 0)
        {
            for (int i = 0; i < LocalData.currTemplateData.musicModels.Count; i++)
            {
                Debugger.Log("MusicId=============++++++++" + LocalData.currTemplateData.musicModels[i].MusicId);
                Debugger.Log("MusicName=============++++++++" + LocalData.currTemplateData.musicModels[i].MusicName);
                Debugger.Log("MusicLength=============++++++++" + LocalData.currTemplateData.musicModels[i].MusicLength);
            }
        }

        ToolMgr.Ins.DownloadSpaceAllMusics(LocalData.currTemplateData.musicModels, LocalData.currSpaceId, DownloadSpaceAllMusicsCallBack);
    }
    void DownloadSpaceAllMusicsCallBack(Dictionary<string, AudioClip> musicAudioClipsDict)
    {
        Debugger.Log("Download all musics success!");
        dict = musicAudioClipsDict;
        LocalData.currSpaceMusicAudioClipsDict = musicAudioClipsDict;
    }
#if false // CmdSetMusicClips and RpcSetMusicClips are built once, in MirrorPlayer.CommandsAndRpcs.cs
    [Command]
    void CmdSetMusicClips()
    {
        SetMusicClips();
    }
    [ClientRpc]
    void RpcSetMusicClips()
    {
        SetMusicClips();
    }
#endif
    IEnumerator IECreateSpaceLikesAndViews(GameObject space)
    {
        Dictionary<string, UnityEngine.Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;
        string spaceLikesAndViewsName = "SpaceLikesAndViews";
        GameObject spaceLikesAndViews = null;
        if (assetObjsDict.ContainsKey(spaceLikesAndViewsName))
        {
            spaceLikesAndViews = GameObject.Instantiate(assetObjsDict[spaceLikesAndViewsName] as GameObject);
            spaceLikesAndViews.name = assetObjsDict[spaceLikesAndViewsName].name;
        }
        else
        {
            AssetHandle artBoardHandle = YooAssets.LoadAssetAsync<GameObject>(spaceLikesAndViewsName);



            yield return artBoardHandle;

            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spaceLikesAndViewsName))
            {
                AssetMgr.Ins.assetObjsDict.Add(spaceLikesAndViewsName, artBoardHandle.AssetObject);
            }


            spaceLikesAndViews = GameObject.Instantiate(artBoardHandle.AssetObject as GameObject);

            spaceLikesAndViews.name = artBoardHandle.AssetObject.name;
        }
        Transform par = UIMgr.Ins.GetUI<UIMain>().likeAndViewsPar.transform;
        spaceLikesAndViews.transform.SetParent(par, false);
        spaceLikesAndViews.transform.localPosition = Vector3.zero;
        spaceLikesAndViews.transform.GetChild(0).transform.localPosition = Vector3.up * 10000;
        spaceLikesAndViews.transform.localScale = Vector3.one;
        SpaceLikesAndViews svi = spaceLikesAndViews.GetComponent<SpaceLikesAndViews>();
        svi.SetSpaceLikesAndViewsInfo(LocalData.currNewSpaceData, space, gameObject);
        space.GetComponent<SpaceTemplate>().spaceLikesAndViews = svi;

        CmdSpaceId(space, LocalData.currSpaceId);


    }

    IEnumerator IECreateAroundSpaceLikesAndViews(NewSpaceData newSpaceData, GameObject space)
    {
        Dictionary<string, UnityEngine.Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;
        string spaceLikesAndViewsName = "SpaceLikesAndViews";
        GameObject spaceLikesAndViews = null;
        if (assetObjsDict.ContainsKey(spaceLikesAndViewsName))
        {
            spaceLikesAndViews = GameObject.Instantiate(assetObjsDict[spaceLikesAndViewsName] as GameObject);
            spaceLikesAndViews.name = assetObjsDict[spaceLikesAndViewsName].name;
        }
        else
        {
            AssetHandle artBoardHandle = YooAssets.LoadAssetAsync<GameObject>(spaceLikesAndViewsName);


            yield return artBoardHandle;

            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spaceLikesAndViewsName))
            {
                AssetMgr.Ins.assetObjsDict.Add(spaceLikesAndViewsName, artBoardHandle.AssetObject);
            }


            spaceLikesAndViews = GameObject.Instantiate(artBoardHandle.AssetObject as GameObject);

            spaceLikesAndViews.name = artBoardHandle.AssetObject.name;
        }
        Transform par = UIMgr.Ins.GetUI<UIMain>().likeAndViewsPar.transform;
        spaceLikesAndViews.transform.SetParent(par, false);
        spaceLikesAndViews.transform.localPosition = Vector3.zero;
        spaceLikesAndViews.transform.GetChild(0).transform.localPosition = Vector3.up * 10000;
        spaceLikesAndViews.transform.localScale = Vector3.one;
        SpaceLikesAndViews svi = spaceLikesAndViews.GetComponent<SpaceLikesAndViews>();
        svi.SetSpaceLikesAndViewsInfo(newSpaceData, space, gameObject);
        space.GetComponent<SpaceTemplate>().spaceLikesAndViews = svi;
    }
    /// <summary>
    /// 同步空间唯一标识
    /// </summary>
    public void SyncSpaceId(string oldSpaceId, string newSpaceId)
    {
    }

    public void SyncSpacePos(Vector3 oldScale, Vector3 newScale)
    {
    }



#if false // CmdUpdateSpaceId, CmdSpaceId and RpcUpdateSpaceLikesAndViewsInfo are built once, in MirrorPlayer.CommandsAndRpcs.cs
    [Command]
    void CmdUpdateSpaceId(string spaceId)
    {
        RpcUpdateSpaceId(spaceId);
    }
    [Command]
    void CmdSpaceId(GameObject space, string spaceId)
    {
        RpcUpdateSpaceLikesAndViewsInfo(space, spaceId);
    }
    [ClientRpc]
    void RpcUpdateSpaceLikesAndViewsInfo(GameObject space, string spaceId)
    {
        Dictionary<string, NewSpaceData> dict = LocalData.GetTempSpaceDatasDict();
        NewSpaceData newSpaceData = dict[spaceId];
        StartCoroutine(IECreateAroundSpaceLikesAndViews(newSpaceData, space));
    }
#endif
}
