using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using MS;
using UnityEngine;

public partial class EditorSpaceMgr : Entity
{
#if false // skyboxMatsList is built once, in EditorSpaceMgr.cs
    public List<Material> skyboxMatsList = new List<Material>();
#endif
    public List<Sprite> pictSpritesList = new List<Sprite>();

    //===========================================场景相关===========================================
    //=================================================================================


    #region 上传场景数据


    private IEnumerator IEReSaveSpaceData(NewSpaceData newSpaceData, ResumeData resumeData,
        Action<string, NewSpaceData> ReUploadSpaceDataCallBack)
    {
        // Three end-of-frame waits come before anything is read, so the scene is sampled a few
        // frames after the coroutine starts and edits made in those frames are included in the
        // saved layout.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SpaceTemplate currSpaceTemplate = spaceObj.GetComponent<SpaceTemplate>();
        TemplateData templateNameData = new TemplateData();
        // This counter goes up on every save attempt, including attempts that later stop on an
        // error further down.
        LocalData.testCreatedSpaceID++;
        templateNameData.ownerName = GameStart.username;
        templateNameData.templateID = currSpaceTemplate.templateId;
        templateNameData.templateName = currSpaceTemplate.templateName;

        templateNameData.isSupportPlayMusic = LocalData.isSupportPlayMusic;
        templateNameData.isSupportVoiceConference = LocalData.isSupportVoiceConference;
        templateNameData.isSupportRadioStation = LocalData.isSupportRadioStation;
        templateNameData.isSupportTips = LocalData.isSupportTips;
        templateNameData.isSupportDonation = LocalData.isSupportDonation;
        templateNameData.isSupportTicket = LocalData.isSupportTicket;
        Debugger.Log("IESaveSpaceData---------------------------Tips-----------------------------------------" +
                     templateNameData.isSupportTips);
        Debugger.Log("IESaveSpaceData---------------------------Donation-----------------------------------------" +
                     templateNameData.isSupportDonation);
        Debugger.Log("IESaveSpaceData---------------------------Ticket-----------------------------------------" +
                     templateNameData.isSupportTicket);
        //电台地址
        if (LocalData.isSupportRadioStation)
        {
            // A missing URL falls back to the first default entry. If the default list is empty,
            // RadioURL stays null or empty and the request below throws, which the catch handles.
            if (string.IsNullOrEmpty(MathCalc.RadioURL))
            {
                Debugger.Log("radio url is null!");
                if (LocalData.defaultRadioUrlsList.Count > 0)
                {
                    Debugger.Log("LocalData.defaultRadioUrlsList[0]=================" + LocalData.defaultRadioUrlsList[0]);
                    //缺省一个电台url
                    MathCalc.RadioURL = LocalData.defaultRadioUrlsList[0];
                }
            }

            DateTime time = DateTime.Now;
            Debugger.Log("getAudioSource start   ! time:" + time.ToString());
            // This yields once more before the network call, so the blocking request starts on a
            // later frame than the log entry above.
            yield return new WaitForEndOfFrame();
            System.Threading.Tasks.Task radioTask = System.Threading.Tasks.Task.Run(() =>
            {
            try
            {
                Debugger.Log("getAudioSource start  !");
                int index = 0;
                // This is a synchronous request on a worker thread. The coroutine waits frame by
                // frame until the server answers or the request fails.
                WebResponse myWebResponse = WebRequest.Create(MathCalc.RadioURL).GetResponse();
                System.IO.MemoryStream m = new System.IO.MemoryStream();
                // The body is read only when the response reports a non-empty content type. With
                // no content type, the queue is left as it was and is not cleared.
                if (myWebResponse.ContentType.ToLower().Length > 0)
                {
                    // The queue is emptied first, so it ends up holding exactly one sample from
                    // this URL.
                    Constant.musicByteSourceQ.Clear();
                    byte[] bstemp;
                    using (System.IO.Stream s = myWebResponse.GetResponseStream())
                    {
                        Debugger.Log("getAudioSource 2.1  !");
                        byte[] b = new byte[1024];
                        int osize = 0;
                        // The read stops after 128 reads of up to 1024 bytes each. The sample is
                        // therefore at most 128 * 1024 = 131072 bytes, and less if reads return
                        // short or the stream ends first.
                        while ((osize = s.Read(b, 0, b.Length)) > 0)
                        {
                            index++;
                            m.Write(b, 0, osize);
                            if (index == 128)
                            {
                                break;
                            }
                        }

                        Debugger.Log("getAudioSource 2.2  !");
                    }

                    Debugger.Log("getAudioSource 2.3  !");
                    // The sample is copied out of the buffer as one array, and that array is what
                    // gets queued.
                    bstemp = m.ToArray();
                    m.Read(bstemp, 0, bstemp.Length);
                    Constant.musicByteSourceQ.Enqueue(bstemp);
                    Debugger.Log("getAudioSource 2.6  !");
                }

                Debugger.Log("getAudioSource end  !");
            }
            catch (Exception e)
            {
                //缺省一个电台url
                //缺省一个电台url
                if (LocalData.defaultRadioUrlsList.Count > 0)
                {
                    Debugger.Log("radio url error");
                    //缺省一个电台url
                    MathCalc.RadioURL = LocalData.defaultRadioUrlsList[0];
                }
                
                Debugger.Log("getAudioSource error  !error:" + e.ToString());
            }
            });
            while (!radioTask.IsCompleted)
            {
                yield return null;
            }

            // The saved URL is whatever RadioURL holds after the attempt. That can be the default
            // substituted in the catch even though it was never fetched.
            templateNameData.radioUrl = MathCalc.RadioURL;
        }
        else
        {
            templateNameData.radioUrl = "";
        }

        Debugger.Log(" MathCalc.RadioURL=================" + MathCalc.RadioURL);
        // An empty or null space name falls back to the template's name, so the saved record
        // always carries a name when the template has one.
        if (string.IsNullOrEmpty(LocalData.currSpaceName))
        {
            templateNameData.spaceName = currSpaceTemplate.templateName;
        }
        else
        {
            templateNameData.spaceName = LocalData.currSpaceName;
        }

        // Description is normalised to an empty string rather than null.
        if (string.IsNullOrEmpty(LocalData.currSpaceDescription))
        {
            templateNameData.description = "";
        }
        else
        {
            templateNameData.description = LocalData.currSpaceDescription;
        }

        //空间颜色
        templateNameData.spaceColorHtml = newSpaceData.detail.spaceColorHtml;
        templateNameData.spaceBaseMaterialName = LocalData.currSpaceTemplateBaseMaterialName;
        List<MusicModel> musicModels;
        // If the music UI is not open, an empty list is saved. Any music set earlier is then not
        // carried into this record.
        if (UIMgr.Ins.GetUI<UIPlayMusic>() != null)
            musicModels = UIMgr.Ins.GetUI<UIPlayMusic>().musicModels;
        else
        {
            musicModels = new List<MusicModel>();
        }

        Debugger.Log("musicModels   Count=" + musicModels.Count);
        if (musicModels.Count > 0)
        {
            for (int i = 0; i < musicModels.Count; i++)
            {
                Debugger.Log(i.ToString() + "    MusicId" + musicModels[i].MusicId);
                Debugger.Log(i.ToString() + "    MusicName" + musicModels[i].MusicName);
                Debugger.Log(i.ToString() + "    url" + musicModels[i].Url);
            }
        }

        templateNameData.musicModels = musicModels;
        // The resume entry is appended to whatever list TemplateData starts with. Each call builds
        // a fresh TemplateData, so repeated saves do not stack entries here.
        templateNameData.resume.Add(resumeData);
        // GetComponentsInChildren also returns components on inactive objects by default. The
        // activeSelf check below is what skips hidden items. It tests only the object's own flag,
        // not its parents.
        ObjectCtrl[] allObjects = spaceObj.GetComponentsInChildren<ObjectCtrl>();
        if (allObjects.Length > 0)
        {
            for (int i = 0; i < allObjects.Length; i++)
            {
                if (allObjects[i].gameObject.activeSelf)
                {
                    // The type checks are separate ifs, not else-ifs. A type listed in two groups
                    // would be saved twice.
                    if (allObjects[i].objectType == ObjectType.Painting ||
                        allObjects[i].objectType == ObjectType.ArtNFTPict ||
                        allObjects[i].objectType == ObjectType.Video ||
                        allObjects[i].objectType == ObjectType.YoutubeVideo ||
                        allObjects[i].objectType == ObjectType.ArtEBook)
                    {
                        ArtData artData = new ArtData();
                        artData.artID = allObjects[i].fileID;
                        artData.artName = allObjects[i].spaceObjName;
                        string str = allObjects[i].objectType.ToString();
                        // The ObjectType name is parsed as an ArtType. Every type in this group
                        // must have an ArtType member with the same name, or Enum.Parse throws and
                        // the whole save stops.
                        ArtType artType = (ArtType)Enum.Parse(typeof(ArtType), str);
                        Debugger.Log("artType              Name" + artType.ToString());
                        artData.artType = artType;
                        artData.imgURL = allObjects[i].imgURL;
                        artData.openSeaURL = allObjects[i].openSeaURL;

                        Transform parentObj = allObjects[i].transform.parent;
                        Transform grandFatherObj = allObjects[i].transform.parent.parent;
                        // Items placed directly under DrawBoardsRoot use their own local
                        // transform. Any other item is taken to sit two levels below the space,
                        // holder inside holder, and reads those levels instead.
                        if (parentObj.name == "DrawBoardsRoot")
                        {
                            artData.posData.posX = allObjects[i].transform.localPosition.x;
                            artData.posData.posY = allObjects[i].transform.localPosition.y;
                            artData.posData.posZ = allObjects[i].transform.localPosition.z;

                            artData.rotaData.rotaX = allObjects[i].transform.localEulerAngles.x;
                            artData.rotaData.rotaY = allObjects[i].transform.localEulerAngles.y;
                            artData.rotaData.rotaZ = allObjects[i].transform.localEulerAngles.z;
                            // The saved scale is twice the local X scale, so a local scale of 0.5
                            // is stored as 1. The loading side must halve it to match. Only X is
                            // read, which assumes uniform scale.
                            artData.scale = allObjects[i].transform.localScale.x * 2;
                        }
                        else
                        {
                            // Position is the sum of the grandparent's and parent's local
                            // positions. For example, grandparent (1, 0, 2) plus parent (0, 1.5,
                            // 0) gives (1, 1.5, 2). This ignores any rotation or scale on the
                            // grandparent, so it matches space coordinates only when the
                            // grandparent is unrotated and unscaled.
                            artData.posData.posX = allObjects[i].transform.parent.parent.localPosition.x +
                                                   allObjects[i].transform.parent.localPosition.x;
                            artData.posData.posY = allObjects[i].transform.parent.parent.localPosition.y +
                                                   allObjects[i].transform.parent.localPosition.y;
                            artData.posData.posZ = allObjects[i].transform.parent.parent.localPosition.z +
                                                   allObjects[i].transform.parent.localPosition.z;

                            // The holder is reparented to the space for a moment so its
                            // localEulerAngles read relative to the space. It is put back under
                            // the grandparent right after. Setting parent this way keeps the world
                            // pose, so the scene does not move.
                            parentObj.transform.parent = spaceObj.transform;

                            artData.rotaData.rotaX = parentObj.localEulerAngles.x;
                            artData.rotaData.rotaY = parentObj.localEulerAngles.y;
                            artData.rotaData.rotaZ = parentObj.localEulerAngles.z;
                            // This restore must run before the loop moves on. Otherwise the holder
                            // stays under the space and later saves read a different hierarchy.
                            parentObj.transform.parent = grandFatherObj;

                            // The holder path also doubles the item's own X scale, the same rule
                            // as the DrawBoardsRoot path.
                            artData.scale = allObjects[i].transform.localScale.x * 2;
                        }

                        artData.describe = allObjects[i].describe;
                        artData.url = allObjects[i].url;
                        artData.seo = allObjects[i].seo;
                        artData.productPrice = allObjects[i].productPrice;
                        templateNameData.art.Add(artData);
                    }

                    // Both picture kinds share position, rotation and scale. Only plain pictures
                    // carry description, link, seo and price; NFT pictures leave those at their
                    // defaults.
                    if (allObjects[i].objectType == ObjectType.Picture ||
                        allObjects[i].objectType == ObjectType.ObjNFTPict)
                    {
                        PictureData pictureData = new PictureData();
                        pictureData.pictureID = allObjects[i].fileID;
                        pictureData.pictureName = allObjects[i].spaceObjName;
                        pictureData.objectType = allObjects[i].objectType;
                        pictureData.imgURL = allObjects[i].imgURL;
                        pictureData.openSeaURL = allObjects[i].openSeaURL;

                        pictureData.posData.posX = allObjects[i].transform.localPosition.x;
                        pictureData.posData.posY = allObjects[i].transform.localPosition.y;
                        pictureData.posData.posZ = allObjects[i].transform.localPosition.z;

                        pictureData.rotaData.rotaX = allObjects[i].transform.localEulerAngles.x;
                        pictureData.rotaData.rotaY = allObjects[i].transform.localEulerAngles.y;
                        pictureData.rotaData.rotaZ = allObjects[i].transform.localEulerAngles.z;

                        // Unlike art and text, picture scale is saved undoubled.
                        pictureData.scale = allObjects[i].transform.localScale.x;
                        if (allObjects[i].objectType == ObjectType.Picture)
                        {
                            pictureData.describe = allObjects[i].describe;
                            pictureData.url = allObjects[i].url;
                            pictureData.seo = allObjects[i].seo;
                            pictureData.productPrice = allObjects[i].productPrice;
                        }

                        templateNameData.picture.Add(pictureData);
                    }

                    if (allObjects[i].objectType == ObjectType.Stuff || allObjects[i].objectType == ObjectType.Furniture
                                                                     || allObjects[i].objectType == ObjectType.Chair
                       )
                    {
                        SpaceObjData spaceObjData = new SpaceObjData();
                        spaceObjData.fileID = allObjects[i].fileID;
                        spaceObjData.fileName = allObjects[i].fileName;
                        spaceObjData.fileSize = allObjects[i].fileSize;
                        spaceObjData.objectType = allObjects[i].objectType.ToString();
                        spaceObjData.describe = allObjects[i].describe;
                        spaceObjData.seo = allObjects[i].seo;
                        spaceObjData.url = allObjects[i].url;
                        spaceObjData.spaceObjID = allObjects[i].spaceObjID;
                        spaceObjData.spaceObjName = allObjects[i].spaceObjName;

                        spaceObjData.posData.posX = allObjects[i].transform.localPosition.x;
                        spaceObjData.posData.posY = allObjects[i].transform.localPosition.y;
                        spaceObjData.posData.posZ = allObjects[i].transform.localPosition.z;
                        spaceObjData.rotaData.rotaX = allObjects[i].transform.localEulerAngles.x;
                        spaceObjData.rotaData.rotaY = allObjects[i].transform.localEulerAngles.y;
                        spaceObjData.rotaData.rotaZ = allObjects[i].transform.localEulerAngles.z;

                        spaceObjData.scale = allObjects[i].transform.localScale.x;

                        templateNameData.spaceObj.Add(spaceObjData);
                    }

                    if (allObjects[i].objectType == ObjectType.ThreeDLibrary)
                    {
                        ThreeDLibraryData threeDLibraryData = new ThreeDLibraryData();
                        threeDLibraryData.fileID = allObjects[i].fileID;
                        threeDLibraryData.fileName = allObjects[i].fileName;
                        // File size is stored as text here, while SpaceObjData takes the field as
                        // it is.
                        threeDLibraryData.fileSize = allObjects[i].fileSize.ToString();
                        threeDLibraryData.objectType = allObjects[i].objectType.ToString();
                        threeDLibraryData.describe = allObjects[i].describe;
                        threeDLibraryData.seo = allObjects[i].seo;
                        threeDLibraryData.url = allObjects[i].url;
                        threeDLibraryData.spaceObjID = allObjects[i].spaceObjID;
                        threeDLibraryData.spaceObjName = allObjects[i].spaceObjName;

                        threeDLibraryData.posData.posX = allObjects[i].transform.localPosition.x;
                        threeDLibraryData.posData.posY = allObjects[i].transform.localPosition.y;
                        threeDLibraryData.posData.posZ = allObjects[i].transform.localPosition.z;
                        threeDLibraryData.rotaData.rotaX = allObjects[i].transform.localEulerAngles.x;
                        threeDLibraryData.rotaData.rotaY = allObjects[i].transform.localEulerAngles.y;
                        threeDLibraryData.rotaData.rotaZ = allObjects[i].transform.localEulerAngles.z;
                        threeDLibraryData.scale = allObjects[i].transform.localScale.x;

                        templateNameData.threeDLibrary.Add(threeDLibraryData);
                    }

                    if (allObjects[i].objectType == ObjectType.AssetBundle)
                    {
                        // One entry is made per file in the bundle. Every entry shares the bundle
                        // object's id, name and transform, and only the file fields differ.
                        List<SpaceObjData> spaceObjAssetBundleData = new List<SpaceObjData>();
                        foreach (var fileData in allObjects[i].fileDataList)
                        {
                            SpaceObjData spaceObjData = new SpaceObjData();
                            spaceObjData.fileID = fileData.id;
                            spaceObjData.fileName = fileData.fileName;
                            spaceObjData.fileSize = fileData.fileSize;
                            spaceObjData.objectType = allObjects[i].objectType.ToString();
                            spaceObjData.describe = fileData.description;
                            spaceObjData.seo = fileData.seo;
                            spaceObjData.url = fileData.url;
                            spaceObjData.spaceObjID = allObjects[i].spaceObjID;
                            spaceObjData.spaceObjName = allObjects[i].spaceObjName;

                            spaceObjData.posData.posX = allObjects[i].transform.localPosition.x;
                            spaceObjData.posData.posY = allObjects[i].transform.localPosition.y;
                            spaceObjData.posData.posZ = allObjects[i].transform.localPosition.z;
                            spaceObjData.rotaData.rotaX = allObjects[i].transform.localEulerAngles.x;
                            spaceObjData.rotaData.rotaY = allObjects[i].transform.localEulerAngles.y;
                            spaceObjData.rotaData.rotaZ = allObjects[i].transform.localEulerAngles.z;

                            spaceObjData.scale = allObjects[i].transform.localScale.x;
                            spaceObjAssetBundleData.Add(spaceObjData);
                        }

                        templateNameData.spaceObjDataList_AB.Add(spaceObjAssetBundleData);
                        // A placeholder holding only the type is also added to spaceObj, so each
                        // bundle shows up once in that list next to its file list in
                        // spaceObjDataList_AB.
                        SpaceObjData spaceObjData_AB = new SpaceObjData();
                        spaceObjData_AB.objectType = allObjects[i].objectType.ToString();
                        templateNameData.spaceObj.Add(spaceObjData_AB);
                    }

                    if (allObjects[i].objectType == ObjectType.SpotLight ||
                        allObjects[i].objectType == ObjectType.PointLight)
                    {
                        SpaceLightData spaceLightData = new SpaceLightData();
                        spaceLightData.spaceLightID = allObjects[i].spaceObjID;
                        spaceLightData.spaceLightName = allObjects[i].spaceObjName;
                        // spaceLight must be set on light objects. A null here throws and stops
                        // the save.
                        spaceLightData.lightRange = allObjects[i].spaceLight.range;
                        spaceLightData.spotAngle = allObjects[i].spaceLight.spotAngle;
                        // The colour is stored as RRGGBB without alpha, so light transparency is
                        // not kept.
                        string spaceLightColorHtml =
                            ColorUtility.ToHtmlStringRGB(allObjects[i].spaceLight.color);
                        spaceLightData.lightColorHtml = spaceLightColorHtml;
                        spaceLightData.intensity = allObjects[i].spaceLight.intensity;
                        spaceLightData.posData.posX = allObjects[i].transform.localPosition.x;
                        spaceLightData.posData.posY = allObjects[i].transform.localPosition.y;
                        spaceLightData.posData.posZ = allObjects[i].transform.localPosition.z;

                        spaceLightData.rotaData.rotaX = allObjects[i].transform.localEulerAngles.x;
                        spaceLightData.rotaData.rotaY = allObjects[i].transform.localEulerAngles.y;
                        spaceLightData.rotaData.rotaZ = allObjects[i].transform.localEulerAngles.z;
                        spaceLightData.scale = allObjects[i].transform.localScale.x;

                        templateNameData.SpaceLight.Add(spaceLightData);
                    }

                    if (allObjects[i].objectType == ObjectType.AIManager)
                    {
                        AIRoleObjData aiRoleObjData = new AIRoleObjData();
                        aiRoleObjData.spaceObjID = allObjects[i].spaceObjID;
                        aiRoleObjData.spaceObjName = allObjects[i].spaceObjName;
                        aiRoleObjData.posData.posX = allObjects[i].transform.localPosition.x;
                        aiRoleObjData.posData.posY = allObjects[i].transform.localPosition.y;
                        aiRoleObjData.posData.posZ = allObjects[i].transform.localPosition.z;

                        aiRoleObjData.rotaData.rotaX = allObjects[i].transform.localEulerAngles.x;
                        aiRoleObjData.rotaData.rotaY = allObjects[i].transform.localEulerAngles.y;
                        aiRoleObjData.rotaData.rotaZ = allObjects[i].transform.localEulerAngles.z;
                        Debugger.Log("allObjects[i].transform.parent.localScale.x=================" +
                                     allObjects[i].transform.localScale.x);
                        aiRoleObjData.scale = allObjects[i].transform.localScale.x;
                        // For AI roles, the describe field holds the agent name.
                        aiRoleObjData.aiAgentName = allObjects[i].describe;
                        templateNameData.SpaceAIRole.Add(aiRoleObjData);
                    }

                    if (allObjects[i].objectType == ObjectType.Text)
                    {
                        //================保存数据
                        TextData textData = new TextData();
                        // A text label is keyed by its GameObject name, and its content comes from
                        // describe.
                        textData.textName = allObjects[i].gameObject.name;
                        textData.textContent = allObjects[i].describe;

                        // Text labels follow the same two placement rules as art: doubled scale,
                        // and summed holder positions with a temporary reparent.
                        Transform parentObj = allObjects[i].transform.parent;
                        Transform grandFatherObj = allObjects[i].transform.parent.parent;
                        if (parentObj.name == "DrawBoardsRoot")
                        {
                            textData.posData.posX = allObjects[i].transform.localPosition.x;
                            textData.posData.posY = allObjects[i].transform.localPosition.y;
                            textData.posData.posZ = allObjects[i].transform.localPosition.z;

                            textData.rotaData.rotaX = allObjects[i].transform.localEulerAngles.x;
                            textData.rotaData.rotaY = allObjects[i].transform.localEulerAngles.y;
                            textData.rotaData.rotaZ = allObjects[i].transform.localEulerAngles.z;
                            textData.scale = allObjects[i].transform.localScale.x * 2;
                        }
                        else
                        {
                            textData.posData.posX = allObjects[i].transform.parent.parent.localPosition.x +
                                                    allObjects[i].transform.parent.localPosition.x;
                            textData.posData.posY = allObjects[i].transform.parent.parent.localPosition.y +
                                                    allObjects[i].transform.parent.localPosition.y;
                            textData.posData.posZ = allObjects[i].transform.parent.parent.localPosition.z +
                                                    allObjects[i].transform.parent.localPosition.z;

                            parentObj.transform.parent = spaceObj.transform;

                            textData.rotaData.rotaX = parentObj.localEulerAngles.x;
                            textData.rotaData.rotaY = parentObj.localEulerAngles.y;
                            textData.rotaData.rotaZ = parentObj.localEulerAngles.z;
                            parentObj.transform.parent = grandFatherObj;

                            textData.scale = allObjects[i].transform.localScale.x * 2;
                        }

                        templateNameData.Text.Add(textData);
                    }

                    if (allObjects[i].objectType == ObjectType.EBook || allObjects[i].objectType == ObjectType.ArtEBook)
                    {
                        EBookObjData eBookObjData = new EBookObjData();
                        eBookObjData.fileID = allObjects[i].fileID;
                        eBookObjData.fileName = allObjects[i].fileName;
                        eBookObjData.fileSize = allObjects[i].fileSize;
                        eBookObjData.objectType = allObjects[i].objectType.ToString();
                        eBookObjData.describe = allObjects[i].describe;
                        eBookObjData.seo = allObjects[i].seo;
                        eBookObjData.url = allObjects[i].url;
                        eBookObjData.allUrl = allObjects[i].allUrl;
                        eBookObjData.spaceObjID = allObjects[i].spaceObjID;
                        eBookObjData.spaceObjName = allObjects[i].spaceObjName;
                        eBookObjData.posData.posX = allObjects[i].transform.localPosition.x;
                        eBookObjData.posData.posY = allObjects[i].transform.localPosition.y;
                        eBookObjData.posData.posZ = allObjects[i].transform.localPosition.z;
                        eBookObjData.rotaData.rotaX = allObjects[i].transform.localEulerAngles.x;
                        eBookObjData.rotaData.rotaY = allObjects[i].transform.localEulerAngles.y;
                        eBookObjData.rotaData.rotaZ = allObjects[i].transform.localEulerAngles.z;
                        eBookObjData.scale = allObjects[i].transform.localScale.x;
                        // An ArtEBook takes the place, rotation and doubled scale of its art entry just above.
                        if (allObjects[i].objectType == ObjectType.ArtEBook)
                        {
                            ArtData artData = templateNameData.art[templateNameData.art.Count - 1];
                            eBookObjData.posData = artData.posData;
                            eBookObjData.rotaData = artData.rotaData;
                            eBookObjData.scale = artData.scale;
                        }
                        templateNameData.eBookData.Add(eBookObjData);
                    }
                }
            }
        }

        // This assumes the editor UI is open. If GetUI returns null, the fields below throw.
        UIEditorSpace uiEditorSpace = UIMgr.Ins.GetUI<UIEditorSpace>();
        //空间宝箱数据
        templateNameData.normalSpaceConfig.repeateSpawn = uiEditorSpace.repeateSpawn_Normal.isOn;
        // Every treasure field is parsed with ParseOrKeep. Empty or non-numeric input keeps the
        // field's default value. No range or min/max ordering is checked.
        templateNameData.normalSpaceConfig.repeateSpawnTime = ParseOrKeep(uiEditorSpace.repeateSpawnTime_Normal.text, templateNameData.normalSpaceConfig.repeateSpawnTime);
        templateNameData.normalSpaceConfig.treasureSpawnRatio =
            ParseOrKeep(uiEditorSpace.treasureSpawnRatio_Normal.text, templateNameData.normalSpaceConfig.treasureSpawnRatio);
        templateNameData.normalSpaceConfig.zeroTreasureTime = ParseOrKeep(uiEditorSpace.zeroTreasureTime_Normal.text, templateNameData.normalSpaceConfig.zeroTreasureTime);
        templateNameData.normalSpaceConfig.treasureSpawnRatio_Min =
            ParseOrKeep(uiEditorSpace.treasureSpawnRatio_Min_Normal.text, templateNameData.normalSpaceConfig.treasureSpawnRatio_Min);
        templateNameData.normalSpaceConfig.treasureSpawnRatio_Max =
            ParseOrKeep(uiEditorSpace.treasureSpawnRatio_Max_Normal.text, templateNameData.normalSpaceConfig.treasureSpawnRatio_Max);
        templateNameData.normalSpaceConfig.chestRatio = ParseOrKeep(uiEditorSpace.chestRatio_Normal.text, templateNameData.normalSpaceConfig.chestRatio);

        templateNameData.partySpaceConfig.repeateSpawn = uiEditorSpace.repeateSpawn_Party.isOn;
        templateNameData.partySpaceConfig.repeateSpawnTime = ParseOrKeep(uiEditorSpace.repeateSpawnTime_Party.text, templateNameData.partySpaceConfig.repeateSpawnTime);
        templateNameData.partySpaceConfig.treasureSpawnRatio = ParseOrKeep(uiEditorSpace.treasureSpawnRatio_Party.text, templateNameData.partySpaceConfig.treasureSpawnRatio);
        templateNameData.partySpaceConfig.zeroTreasureTime = ParseOrKeep(uiEditorSpace.zeroTreasureTime_Party.text, templateNameData.partySpaceConfig.zeroTreasureTime);
        templateNameData.partySpaceConfig.treasureSpawnRatio_Min =
            ParseOrKeep(uiEditorSpace.treasureSpawnRatio_Min_Party.text, templateNameData.partySpaceConfig.treasureSpawnRatio_Min);
        templateNameData.partySpaceConfig.treasureSpawnRatio_Max =
            ParseOrKeep(uiEditorSpace.treasureSpawnRatio_Max_Party.text, templateNameData.partySpaceConfig.treasureSpawnRatio_Max);
        templateNameData.partySpaceConfig.chestRatio = ParseOrKeep(uiEditorSpace.chestRatio_Party.text, templateNameData.partySpaceConfig.chestRatio);
        // The record is added to the local list before upload, whatever the upload's outcome.
        LocalData.templatesDataList.Add(templateNameData);

        string spaceDataInfo =
            Newtonsoft.Json.JsonConvert.SerializeObject(templateNameData); //将类转化为 json 格式字符串
        //将类转化为 json 格式字符串
        Debugger.Log("<color=cyan>spaceDataInfo=" + spaceDataInfo + "</color>");
        // The new record replaces the previous detail. The space colour was copied from the old
        // detail above so it survives this swap.
        newSpaceData.detail = templateNameData;
        ReUploadSpaceDataCallBack.Invoke(newSpaceData.spaceId, newSpaceData);
    }

    #endregion

    private static int ParseOrKeep(string text, int fallback)
    {
        int value;
        return int.TryParse(text, out value) ? value : fallback;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The built space is destroyed with this manager, so it does not outlive the editor.
        if (spaceObj != null)
        {
            Destroy(spaceObj);
        }

        // This unregisters the base-material event by type, which removes the listeners for that
        // event type.
        EventMgr.Ins.RemoveEvent(EventTypes.SetEditSpaceBaseMaterial);
    }
}
