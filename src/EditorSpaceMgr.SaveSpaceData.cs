/*
 * Builds a TemplateData record of the space being edited and uploads it as JSON. The coroutine
 * waits three frames and reads the SpaceTemplate on spaceObj. It copies the feature flags from
 * LocalData and, when radio is on, samples the radio stream on a worker task. It then sorts each
 * active ObjectCtrl under spaceObj by objectType into typed lists, and reads the normal and party
 * spawn settings from the UIEditorSpace panel. The finished record is appended to
 * LocalData.templatesDataList, serialized with Json.NET and handed, with the caller's callback, to
 * ToolMgr.Ins.HttpUploadSpaceData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MS;
using Newtonsoft.Json;
using System.Net;
using System.IO;
using System.Threading.Tasks;

public partial class EditorSpaceMgr : Entity
{
    /// <summary>
    /// Runs as a coroutine and needs spaceObj to be set and to carry a SpaceTemplate; if
    /// GetComponent finds none, reading templateId below throws and the save stops before anything
    /// is uploaded. The callback is not invoked here; it is only passed on to the HTTP upload at
    /// the end, so any result handling happens there.
    /// </summary>
    private IEnumerator IESaveSpaceData(List<MusicModel> musicModels, ResumeData resumeData, Action<string, TemplateData> HttpUploadSpaceDataCallBack)
    {
        // The three end-of-frame yields put the snapshot three rendered frames after the save was
        // started, so transforms and UI values are read only after those frames have finished.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SpaceTemplate spaceTemplate = spaceObj.GetComponent<SpaceTemplate>();
        TemplateData templateData = new TemplateData();
        

        // Bumped once per save attempt, before any step that can fail; the counter is not written
        // into templateData here.
        LocalData.testCreatedSpaceID++;
       

        // The owner name and the feature flags are captured as they stand now; the flags are
        // bools, so changing LocalData after this point does not change this record.
        templateData.ownerName = GameStart.username;
        templateData.templateID= spaceTemplate.templateId;
        templateData.templateName = spaceTemplate.templateName;
        templateData.isSupportPlayMusic = LocalData.isSupportPlayMusic;
        templateData.isSupportVoiceConference = LocalData.isSupportVoiceConference;
        templateData.isSupportRadioStation = LocalData.isSupportRadioStation;
        templateData.isSupportTips = LocalData.isSupportTips;
        templateData.isSupportDonation = LocalData.isSupportDonation;
        templateData.isSupportTicket = LocalData.isSupportTicket;

        
        Debugger.Log("IESaveSpaceData---------------------------Tips-----------------------------------------" + templateData.isSupportTips);

        Debugger.Log("IESaveSpaceData---------------------------Donation-----------------------------------------" + templateData.isSupportDonation);

        Debugger.Log("IESaveSpaceData---------------------------Ticket-----------------------------------------" + templateData.isSupportTicket);
       

        // With radio enabled, up to 128 reads of at most 1024 bytes each (so at most 131072 bytes)
        // are pulled from the stream and queued as one sample in Constant.musicByteSourceQ. This
        // is a blocking request made on a worker task while the coroutine waits for it.
        if (LocalData.isSupportRadioStation)
        {
            // With no radio URL set, the first default URL is used. If the default list is empty
            // the URL stays null or empty, WebRequest.Create then throws inside the task, and the
            // catch below handles it.
            if (string.IsNullOrEmpty(MathCalc.RadioURL))
            {
                Debugger.Log("radio url is null!");
                if (LocalData.defaultRadioUrlsList.Count > 0)
                {

                    Debugger.Log("LocalData.defaultRadioUrlsList[0]=================" + LocalData.defaultRadioUrlsList[0]);
                    MathCalc.RadioURL = LocalData.defaultRadioUrlsList[0];

                }
            }
            // Only used for the log line; the time is not stored in the record.
            DateTime dateTime = DateTime.Now;
            Debugger.Log("getAudioSource start   ! time:" + dateTime.ToString());
            yield return new WaitForEndOfFrame();

            // The blocking request runs off the main thread. MathCalc.RadioURL and
            // Constant.musicByteSourceQ are therefore written from the worker while the coroutine
            // only polls for completion below.
            Task radioTask = Task.Run(() =>
            {
            try
            {
                Debugger.Log("getAudioSource start  !");
                int bufferSize = 0;
                // GetResponse blocks until the server answers; a bad URL, a refused connection or
                // an HTTP error status throws here and goes to the catch.
                WebResponse response = WebRequest.Create(MathCalc.RadioURL).GetResponse();

                MemoryStream responseBackupStream = new MemoryStream();


                // Only a response with a non-empty content type is sampled; otherwise the queue is
                // left untouched and nothing is enqueued for this save.
                if (response.ContentType.ToLower().Length > 0)
                {
                    // The queue is cleared first, so after a successful read it holds exactly one
                    // sample: the one taken for this save.
                    Constant.musicByteSourceQ.Clear();

                    using (Stream stream = response.GetResponseStream())
                    {
                        Debugger.Log("getAudioSource 2.1  !");
                        byte[] buffer = new byte[1024];
                        int chunkCount = 0;
                        // Read returns 0 at the end of the stream, so a short stream ends the loop
                        // before 128 reads. For example, a 50,000-byte body read in full 1024-byte
                        // chunks gives 48 full reads plus one of 848 bytes. Network reads can also
                        // return fewer bytes than asked, so the cap counts reads, not kilobytes.
                        while ((bufferSize = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            chunkCount++;

                            responseBackupStream.Write(buffer, 0, bufferSize);

                            //复制128次之后退出
                            
                            if (chunkCount == 128)
                            {
                                break;
                            }
                            
                            
                        }

                        Debugger.Log("getAudioSource 2.2  !");
                    }

                    Debugger.Log("getAudioSource 2.3  !");

                    // ToArray copies every byte written so far, whatever the stream position is,
                    // so the array holds the whole sample.
                    byte[] bytes = responseBackupStream.ToArray();
                    
                    responseBackupStream.Read(bytes, 0, bytes.Length);
                    Constant.musicByteSourceQ.Enqueue(bytes);

                    Debugger.Log("getAudioSource 2.6  !");

                   

                }

                Debugger.Log("getAudioSource end  !");
            }
            catch (Exception e)
            {
                if (LocalData.defaultRadioUrlsList.Count > 0)
                {
                    Debugger.Log("radio url error");
                    MathCalc.RadioURL = LocalData.defaultRadioUrlsList[0];
                }
                Debugger.Log("getAudioSource error  !error:" + e);
            }
            });
            // Polls once per frame until the worker finishes. Exceptions are caught inside the
            // task, so the task always completes without faulting and this loop ends once the
            // request and read return.
            while (!radioTask.IsCompleted)
            {
                yield return null;
            }

            // Read only after the task has completed, so any fallback URL set by the worker is the
            // one saved.
            templateData.radioUrl = MathCalc.RadioURL;

        }
        else
        {
            // With radio off, the saved URL is the empty string, whatever MathCalc.RadioURL holds.
            templateData.radioUrl = "";
        }

        Debugger.Log(" MathCalc.RadioURL=================" + MathCalc.RadioURL);

        


        // An unnamed space takes the template's name, so spaceName is set on every path.
        if (string.IsNullOrEmpty(LocalData.currSpaceName))
        {

            templateData.spaceName = spaceTemplate.templateName;
        }
        else
        {
            templateData.spaceName = LocalData.currSpaceName;
        }

        // Null and empty descriptions are both saved as the empty string.
        if (string.IsNullOrEmpty(LocalData.currSpaceDescription))
        {

            templateData.description = "";
        }
        else
        {
            templateData.description = LocalData.currSpaceDescription;
        }

        
        

        // Colour and base material are copied from LocalData exactly as they are held; no check is
        // made on them here.
        templateData.spaceColorHtml = LocalData.currSpaceTemplateColorHtml;
        templateData.spaceBaseMaterialName = LocalData.currSpaceTemplateBaseMaterialName;

        templateData.musicModels = musicModels;

        // One resume entry is appended per save.
        templateData.resume.Add(resumeData);

        #region ObjectCtrl

        // The default overload returns components on active objects only, including spaceObj
        // itself if it has an ObjectCtrl. The activeSelf check below also skips any object whose
        // own active flag is off.
        ObjectCtrl[] allObjects = spaceObj.GetComponentsInChildren<ObjectCtrl>();
        if (allObjects.Length > 0)
        {
            for (int i = 0; i < allObjects.Length; i++)
            {
                if (allObjects[i].gameObject.activeSelf)
                {
                    Debugger.Log("IESaveSpaceData              objectType：" + allObjects[i].objectType);
                    // The type checks that follow are separate ifs, not else-ifs. An ArtEBook
                    // therefore matches this art branch and also the ArtEBook branch further down,
                    // giving one ArtData and one EBookObjData for the same object.
                    if (allObjects[i].objectType == ObjectType.Painting || allObjects[i].objectType == ObjectType.ArtNFTPict
                        || allObjects[i].objectType == ObjectType.Video || allObjects[i].objectType == ObjectType.YoutubeVideo || allObjects[i].objectType == ObjectType.ArtEBook)
                    {
                        ArtData artData = new ArtData();
                        artData.artID = allObjects[i].fileID;
                        artData.artName = allObjects[i].spaceObjName;
                        
                        string objectTypeStr = allObjects[i].objectType.ToString();

                        
                        // Converts by name, so ArtType must have members named Painting,
                        // ArtNFTPict, Video, YoutubeVideo and ArtEBook. If a name is missing,
                        // Enum.Parse throws and the coroutine ends without uploading.
                        ArtType artType = (ArtType)Enum.Parse(typeof(ArtType), objectTypeStr);

                        Debugger.Log("artType              Name" + artType.ToString());


                        artData.artType = artType;
                        artData.imgURL = allObjects[i].imgURL;

                        artData.openSeaURL = allObjects[i].openSeaURL;




                        // The position is the sum of the parent's and the grandparent's local
                        // positions. For example, a grandparent at (1, 0, 2) and a parent at (0.5,
                        // 1, 0) save (1.5, 1, 2).
                        artData.posData.posX = allObjects[i].transform.parent.parent.localPosition.x + allObjects[i].transform.parent.localPosition.x;
                        artData.posData.posY = allObjects[i].transform.parent.parent.localPosition.y + allObjects[i].transform.parent.localPosition.y;
                        artData.posData.posZ = allObjects[i].transform.parent.parent.localPosition.z + allObjects[i].transform.parent.localPosition.z;
                        // Both transforms are kept so the parent can be moved under spaceObj to
                        // read its rotation and then put back under its original parent.
                        Transform temparentTra = allObjects[i].transform.parent;
                        Transform temTra = allObjects[i].transform.parent.parent;
                        // Assigning parent keeps the world pose, so localEulerAngles now give the
                        // frame's rotation relative to spaceObj. The restore two steps later must
                        // stay, or the hierarchy would be left changed after saving.
                        temparentTra.transform.parent = spaceObj.transform;

                        
                        artData.rotaData.rotaX = temparentTra.localEulerAngles.x;
                        artData.rotaData.rotaY = temparentTra.localEulerAngles.y;
                        artData.rotaData.rotaZ = temparentTra.localEulerAngles.z;
                        temparentTra.transform.parent = temTra;

                        // Only the x component is saved, doubled. For example, a local x scale of
                        // 0.25 is stored as 0.5.
                        artData.scale = allObjects[i].transform.localScale.x * 2;

                       
                        artData.describe = allObjects[i].describe;
                        artData.url = allObjects[i].url;
                        artData.seo = allObjects[i].seo;
                        artData.productPrice = allObjects[i].productPrice;
                        

                        templateData.art.Add(artData);
                    }

                    // Both picture types save the object's own local transform. Only Picture
                    // copies describe, url, seo and price; for ObjNFTPict those fields keep their
                    // defaults.
                    if (allObjects[i].objectType == ObjectType.Picture 
                        || allObjects[i].objectType ==ObjectType.ObjNFTPict)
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
                        pictureData.scale = allObjects[i].transform.localScale.x;

                        if (allObjects[i].objectType == ObjectType.Picture)
                        {
                            pictureData.describe = allObjects[i].describe;
                            pictureData.url = allObjects[i].url;
                            pictureData.seo = allObjects[i].seo;
                            pictureData.productPrice = allObjects[i].productPrice;
                        }


                        templateData.picture.Add(pictureData);
                    }

                    // Generic scene objects keep their spaceObjID and name, the file fields and
                    // the object's own local transform, with the scale taken from x only.
                    if (allObjects[i].objectType == ObjectType.Stuff || allObjects[i].objectType == ObjectType.Furniture
                        || allObjects[i].objectType == ObjectType.Chair|| allObjects[i].objectType == ObjectType.ZoomVideoMeeting)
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

                        templateData.spaceObj.Add(spaceObjData);
                    }


                    // Same shape as the generic object record, except that fileSize is saved as a
                    // string.
                    if (allObjects[i].objectType == ObjectType.ThreeDLibrary)
                    {
                        ThreeDLibraryData threeDLibraryData = new ThreeDLibraryData();
                        threeDLibraryData.fileID = allObjects[i].fileID;

                        threeDLibraryData.fileName = allObjects[i].fileName;
                        threeDLibraryData.fileSize= allObjects[i].fileSize.ToString();
                        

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

                        templateData.threeDLibrary.Add(threeDLibraryData);
                    }

                    // Each entry in fileDataList becomes a SpaceObjData that uses the entry's file
                    // fields but shares the bundle object's id, name and transform. An empty
                    // fileDataList still adds an empty inner list.
                    if (allObjects[i].objectType == ObjectType.AssetBundle)
                    {
                        List<SpaceObjData> spaceObjDataList = new List<SpaceObjData>();

                        foreach (var item in allObjects[i].fileDataList)
                        {
                            SpaceObjData spaceObjData = new SpaceObjData();
                            spaceObjData.fileID = item.id;

                            spaceObjData.fileName = item.fileName;
                            spaceObjData.fileSize = item.fileSize;



                            spaceObjData.objectType = allObjects[i].objectType.ToString();

                            spaceObjData.describe = item.description;
                            spaceObjData.seo = item.seo;
                            spaceObjData.url = item.url;

                            spaceObjData.spaceObjID = allObjects[i].spaceObjID;
                            spaceObjData.spaceObjName = allObjects[i].spaceObjName;

                            spaceObjData.posData.posX = allObjects[i].transform.localPosition.x;
                            spaceObjData.posData.posY = allObjects[i].transform.localPosition.y;
                            spaceObjData.posData.posZ = allObjects[i].transform.localPosition.z;

                            spaceObjData.rotaData.rotaX = allObjects[i].transform.localEulerAngles.x;
                            spaceObjData.rotaData.rotaY = allObjects[i].transform.localEulerAngles.y;
                            spaceObjData.rotaData.rotaZ = allObjects[i].transform.localEulerAngles.z;

                            spaceObjData.scale = allObjects[i].transform.localScale.x;
                            spaceObjDataList.Add(spaceObjData);
                        }
                        // The entries for one bundle are added as one inner list, so
                        // spaceObjDataList_AB holds one list per AssetBundle object.
                        templateData.spaceObjDataList_AB.Add(spaceObjDataList);

                        // A marker holding only the object type goes into spaceObj for each
                        // bundle. The AssetBundle markers in spaceObj are therefore in the same
                        // order as the inner lists in spaceObjDataList_AB.
                        SpaceObjData spaceObjData2 = new SpaceObjData();
                        spaceObjData2.objectType = allObjects[i].objectType.ToString();
                        templateData.spaceObj.Add(spaceObjData2);
                    }

                    // Lights read range, spot angle, colour and intensity from the attached
                    // spaceLight, which must be set on these objects.
                    if (allObjects[i].objectType == ObjectType.SpotLight || allObjects[i].objectType == ObjectType.PointLight)
                    {
                        SpaceLightData spaceLightData = new SpaceLightData();
                        spaceLightData.spaceLightID = allObjects[i].spaceObjID;
                        spaceLightData.spaceLightName = allObjects[i].spaceObjName;

                        spaceLightData.lightRange = allObjects[i].spaceLight.range;
                        spaceLightData.spotAngle = allObjects[i].spaceLight.spotAngle;

                        // Gives six hex digits with no alpha and no leading hash; for example,
                        // pure red becomes FF0000.
                        string lightColorHtml = ColorUtility.ToHtmlStringRGB(allObjects[i].spaceLight.color);
                        spaceLightData.lightColorHtml = lightColorHtml;

                        spaceLightData.intensity = allObjects[i].spaceLight.intensity;

                        spaceLightData.posData.posX = allObjects[i].transform.localPosition.x;
                        spaceLightData.posData.posY = allObjects[i].transform.localPosition.y;
                        spaceLightData.posData.posZ = allObjects[i].transform.localPosition.z;
                        
                        spaceLightData.rotaData.rotaX = allObjects[i].transform.localEulerAngles.x;
                        spaceLightData.rotaData.rotaY = allObjects[i].transform.localEulerAngles.y;
                        spaceLightData.rotaData.rotaZ = allObjects[i].transform.localEulerAngles.z;

                        spaceLightData.scale = allObjects[i].transform.localScale.x;
                        templateData.SpaceLight.Add(spaceLightData);
                    }

                    // The AI agent's name is stored from the object's describe field; the rest is
                    // the object's id, name and own local transform.
                    if (allObjects[i].objectType == ObjectType.AIManager)
                    {
                        AIRoleObjData aIRoleObjData = new AIRoleObjData();
                       
                        aIRoleObjData.spaceObjID = allObjects[i].spaceObjID;
                        aIRoleObjData.spaceObjName = allObjects[i].spaceObjName;
                        

                        aIRoleObjData.posData.posX = allObjects[i].transform.localPosition.x;
                        aIRoleObjData.posData.posY = allObjects[i].transform.localPosition.y;
                        aIRoleObjData.posData.posZ = allObjects[i].transform.localPosition.z;

                        aIRoleObjData.rotaData.rotaX = allObjects[i].transform.localEulerAngles.x;
                        aIRoleObjData.rotaData.rotaY = allObjects[i].transform.localEulerAngles.y;
                        aIRoleObjData.rotaData.rotaZ = allObjects[i].transform.localEulerAngles.z;

                        Debugger.Log("allObjects[i].transform.parent.localScale.x=================" + allObjects[i].transform.localScale.x);

                        aIRoleObjData.scale = allObjects[i].transform.localScale.x;

                        aIRoleObjData.aiAgentName = allObjects[i].describe;

                        templateData.SpaceAIRole.Add(aIRoleObjData);
                    }

                    // Text uses the same parent-plus-grandparent position, the temporary reparent
                    // for rotation and the doubled x scale as the art branch. The content comes
                    // from describe and the name from the GameObject.
                    if (allObjects[i].objectType == ObjectType.Text)
                    {
                        TextData textData = new TextData();
                        textData.textName = allObjects[i].gameObject.name; 

                        textData.textContent = allObjects[i].describe;
                        textData.posData.posX = allObjects[i].transform.parent.parent.localPosition.x + allObjects[i].transform.parent.localPosition.x;
                        textData.posData.posY = allObjects[i].transform.parent.parent.localPosition.y + allObjects[i].transform.parent.localPosition.y;
                        textData.posData.posZ = allObjects[i].transform.parent.parent.localPosition.z + allObjects[i].transform.parent.localPosition.z;
                        Transform temparentTra = allObjects[i].transform.parent;
                        Transform temTra = allObjects[i].transform.parent.parent;
                        temparentTra.transform.parent = spaceObj.transform;


                        textData.rotaData.rotaX = temparentTra.localEulerAngles.x;
                        textData.rotaData.rotaY = temparentTra.localEulerAngles.y;
                        textData.rotaData.rotaZ = temparentTra.localEulerAngles.z;
                        temparentTra.transform.parent = temTra;

                        textData.scale = allObjects[i].transform.localScale.x * 2;

                        templateData.Text.Add(textData);
                    }


                    // A plain e-book saves its own local transform and scale together with its
                    // file, description and link fields, including allUrl.
                    if (allObjects[i].objectType == ObjectType.EBook)
                    {
                        Debugger.Log(" ObjectType.EBook fileID：" + allObjects[i].fileID+"  url:"+allObjects[i].url +"  allUrl:"+allObjects[i].allUrl );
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

                        templateData.eBookData.Add(eBookObjData);
                    }

                    // An ArtEBook also already produced an ArtData above. Its e-book record uses
                    // the art-style position and rotation and the doubled x scale, not the
                    // object's own local transform.
                    if (allObjects[i].objectType == ObjectType.ArtEBook)
                    {
                        Debugger.Log(" ObjectType.EBook fileID：" + allObjects[i].fileID + "  url:" + allObjects[i].url + "  allUrl:" + allObjects[i].allUrl);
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

                        eBookObjData.posData.posX = allObjects[i].transform.parent.parent.localPosition.x + allObjects[i].transform.parent.localPosition.x;
                        eBookObjData.posData.posY = allObjects[i].transform.parent.parent.localPosition.y + allObjects[i].transform.parent.localPosition.y;
                        eBookObjData.posData.posZ = allObjects[i].transform.parent.parent.localPosition.z + allObjects[i].transform.parent.localPosition.z;
                        Transform temparentTra = allObjects[i].transform.parent;
                        Transform temTra = allObjects[i].transform.parent.parent;
                        temparentTra.transform.parent = spaceObj.transform;


                        eBookObjData.rotaData.rotaX = temparentTra.localEulerAngles.x;
                        eBookObjData.rotaData.rotaY = temparentTra.localEulerAngles.y;
                        eBookObjData.rotaData.rotaZ = temparentTra.localEulerAngles.z;
                        temparentTra.transform.parent = temTra;

                        eBookObjData.scale = allObjects[i].transform.localScale.x * 2;



                        templateData.eBookData.Add(eBookObjData);
                        Debugger.Log(" ObjectType.EBook objectType：" + eBookObjData.objectType + "  url:" + allObjects[i].url + "  allUrl:" + allObjects[i].allUrl);
                    }
                }

            }
        }

        #endregion


        // The spawn settings come from the editor panel's current toggles and input fields at save
        // time, not from any stored copy.
        var uiEditorSpace = SingletonMono<UIMgr>.Ins.GetUI<UIEditorSpace>();

        templateData.normalSpaceConfig.repeateSpawn = uiEditorSpace.repeateSpawn_Normal.isOn;
        // Empty or non-numeric input keeps the field's default value instead of aborting the save.
        templateData.normalSpaceConfig.repeateSpawnTime = ParseOrKeep(uiEditorSpace.repeateSpawnTime_Normal.text, templateData.normalSpaceConfig.repeateSpawnTime);
        templateData.normalSpaceConfig.treasureSpawnRatio = ParseOrKeep(uiEditorSpace.treasureSpawnRatio_Normal.text, templateData.normalSpaceConfig.treasureSpawnRatio);
        templateData.normalSpaceConfig.zeroTreasureTime = ParseOrKeep(uiEditorSpace.zeroTreasureTime_Normal.text, templateData.normalSpaceConfig.zeroTreasureTime);
        templateData.normalSpaceConfig.treasureSpawnRatio_Min = ParseOrKeep(uiEditorSpace.treasureSpawnRatio_Min_Normal.text, templateData.normalSpaceConfig.treasureSpawnRatio_Min);
        templateData.normalSpaceConfig.treasureSpawnRatio_Max = ParseOrKeep(uiEditorSpace.treasureSpawnRatio_Max_Normal.text, templateData.normalSpaceConfig.treasureSpawnRatio_Max);
        templateData.normalSpaceConfig.chestRatio = ParseOrKeep(uiEditorSpace.chestRatio_Normal.text, templateData.normalSpaceConfig.chestRatio);

        // The party settings mirror the normal ones field for field and are parsed the same way.
        templateData.partySpaceConfig.repeateSpawn = uiEditorSpace.repeateSpawn_Party.isOn;
        templateData.partySpaceConfig.repeateSpawnTime = ParseOrKeep(uiEditorSpace.repeateSpawnTime_Party.text, templateData.partySpaceConfig.repeateSpawnTime);
        templateData.partySpaceConfig.treasureSpawnRatio = ParseOrKeep(uiEditorSpace.treasureSpawnRatio_Party.text, templateData.partySpaceConfig.treasureSpawnRatio);
        templateData.partySpaceConfig.zeroTreasureTime = ParseOrKeep(uiEditorSpace.zeroTreasureTime_Party.text, templateData.partySpaceConfig.zeroTreasureTime);
        templateData.partySpaceConfig.treasureSpawnRatio_Min = ParseOrKeep(uiEditorSpace.treasureSpawnRatio_Min_Party.text, templateData.partySpaceConfig.treasureSpawnRatio_Min);
        templateData.partySpaceConfig.treasureSpawnRatio_Max = ParseOrKeep(uiEditorSpace.treasureSpawnRatio_Max_Party.text, templateData.partySpaceConfig.treasureSpawnRatio_Max);
        templateData.partySpaceConfig.chestRatio = ParseOrKeep(uiEditorSpace.chestRatio_Party.text, templateData.partySpaceConfig.chestRatio);
        #region 存储上传spaceData

        // The record is added locally before it is serialized and uploaded, so it stays in the
        // list whatever the upload's outcome. Saving twice adds two entries.
        LocalData.templatesDataList.Add(templateData);

        // The whole record, including every object list and the radio URL, is serialized. The
        // template ID, name and three flags are also passed separately to the upload.
        string  spaceDataInfo= JsonConvert.SerializeObject(templateData);
        
        Debugger.Log($"<color=cyan>spaceDataInfo={spaceDataInfo}</color>");

        #region http

        // The coroutine ends once the upload is requested; the caller's callback goes along with
        // the JSON, and any response is handled there.
        ToolMgr.Ins.HttpUploadSpaceData(templateData.templateID, templateData.templateName, templateData.isSupportTips, 
            templateData.isSupportDonation, templateData.isSupportTicket,spaceDataInfo, HttpUploadSpaceDataCallBack);

        #endregion

        #endregion
    }

    /// <summary>
    /// Returns at once after starting the re-save coroutine on this component. As with any
    /// coroutine started this way, it stops if this component's GameObject is deactivated or
    /// destroyed.
    /// </summary>
    public void ReSaveSpaceData(NewSpaceData newSpaceData, ResumeData resumeData, Action<string, NewSpaceData> ReUploadSpaceDataCallBack)
    {
        StartCoroutine(IEReSaveSpaceData(newSpaceData, resumeData, ReUploadSpaceDataCallBack));
    }
}
