/*
 * Copies an existing space under a new name and description. Open takes the source NewSpaceData
 * and the object listing created spaces, then shows the source's thumbnail, name and description.
 * The copy button asks the server to copy by spaceId; CopySpaceDataCallBack then builds a separate
 * record with the returned id and the edited text and sends it through HttpEditSpaceData. When
 * that edit succeeds, the new id is added to the list as an undeployed space. FocusOut clears all
 * three references.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

using MS;

public class UICopySpace : UIBase
{
    public Image imgSpacePhoto;
    public InputField inputSpaceName;
    public InputField inputSpaceDescription;

    public Button btnCopy;
    public Button btnCancel;


    public NewSpaceData originalNewSpaceData = new NewSpaceData();
    public NewSpaceData copiedNewSpaceData = new NewSpaceData();


    public GameObject createdSpaceContentObj;



    protected override void OnEnable()
    {
        base.OnEnable();
    }


    public override void Open(params object[] args)
    {
        base.Open(args);

        // args[0] must be a NewSpaceData and args[1] the list GameObject; a wrong type becomes
        // null through as, and fewer than two args throws.
        originalNewSpaceData = args[0] as NewSpaceData;
        createdSpaceContentObj = args[1] as GameObject;

        Texture2D texture2D = null;

        // Thumbnails are cached per user under the download temp folder, which is created here if
        // it does not exist yet.
        string fileDirPath = ConstDef.DownloadTempFilePath + "/SpaceIconThumbnails/" + GameStart.username;
        if (!Directory.Exists(fileDirPath))
        {
            Directory.CreateDirectory(fileDirPath);
        }

        string imgPath = fileDirPath + "/SpaceIcon_" + originalNewSpaceData.spaceId + ".png";
        // A cached PNG for this spaceId is used first; otherwise the base64 thumbnail in the data
        // is decoded. LoadImage resizes the texture to the image, so 100x100 and 180x90 are only
        // starting sizes.
        if (File.Exists(imgPath))
        {
            byte[] dataArray = File.ReadAllBytes(imgPath);//通过路径获取本地图片，转换为byte数组
            texture2D = new Texture2D(100, 100);
            texture2D.LoadImage(dataArray);
        }
        else
        {
            texture2D = new Texture2D(180, 90, TextureFormat.RGBA32, false);
            byte[] tempSpaceThumbnailByte = Convert.FromBase64String(originalNewSpaceData.thumbnail);
            texture2D.LoadImage(tempSpaceThumbnailByte);
        }

        Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
        //设置图片并用默认的图片大小
        imgSpacePhoto.sprite = sprite;
        imgSpacePhoto.GetComponent<RectTransform>().sizeDelta = new Vector2(280, 140);
        // SetNativeSize replaces the 280x140 sizeDelta just set with the sprite's pixel size.
        imgSpacePhoto.SetNativeSize();


        inputSpaceName.text = originalNewSpaceData.name;
        inputSpaceDescription.text = originalNewSpaceData.detail.description;
    }



    protected override void Awake()
    {
        base.Awake();

        btnCopy.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Only the original's spaceId is sent; the server's reply decides which callback runs.
            ToolMgr.Ins.HttpCopySpaceData(originalNewSpaceData.spaceId, CopySpaceDataCallBack, HttpCopySpaceDataErrorCallBack);
        });

        btnCancel.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }

    public void CopySpaceDataCallBack(string spaceId)
    {
        // The copy gets its own data (a deep copy), so the edits below leave originalNewSpaceData as it was.
        copiedNewSpaceData = JsonConvert.DeserializeObject<NewSpaceData>(JsonConvert.SerializeObject(originalNewSpaceData));
        // The copy gets the server's new id, and both name and detail.spaceName take the edited
        // name so the two stay equal.
        copiedNewSpaceData.spaceId = spaceId;

        copiedNewSpaceData.name = inputSpaceName.text;

        copiedNewSpaceData.detail.spaceName = inputSpaceName.text;
        copiedNewSpaceData.detail.description = inputSpaceDescription.text;

        TemplateData useTemplateData = copiedNewSpaceData.detail;
        string useTemplateDataStr = JsonConvert.SerializeObject(useTemplateData);

        string country = copiedNewSpaceData.country;
        string address = copiedNewSpaceData.address;

        // Only the local strings are cut, e.g. a 40-character country sends its first 32
        // characters; copiedNewSpaceData keeps the full values.
        int c_maxLength = 32; int a_maxLength = 255;
        if (country.Length > c_maxLength) { country = country.Substring(0, c_maxLength); }
        if (address.Length > a_maxLength) { address = address.Substring(0, a_maxLength); }

        // The template detail is sent both as separate fields and as the JSON string
        // useTemplateDataStr.
        ToolMgr.Ins.HttpEditSpaceData(true, spaceId, useTemplateData.templateID, useTemplateData.spaceName, useTemplateData.description,
                useTemplateData.isSupportTips, useTemplateData.isSupportDonation, useTemplateData.isSupportTicket,
                useTemplateDataStr, copiedNewSpaceData.posX, copiedNewSpaceData.posY, copiedNewSpaceData.posZ,
                copiedNewSpaceData.scale, copiedNewSpaceData.rotaY, copiedNewSpaceData.status,
                country, address, HttpEditSpaceDataCallBack, HttpEditSpaceDataErrorCallBack);
    }


    void HttpCopySpaceDataErrorCallBack()
    {
        // A failed copy shows a tip and closes, so no edit request is made.
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Copy space failed. Please ensure that your network is functioning properly and try again.", 8f);
        Close();
    }


    void HttpEditSpaceDataCallBack(string spaceId)
    {
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Copy space success!");
        // The list object may lack CreatedSpaceContent, in which case the success tip still shows
        // but nothing is added.
        if (createdSpaceContentObj.GetComponent<CreatedSpaceContent>() != null)
        {
            createdSpaceContentObj.GetComponent<CreatedSpaceContent>().AddUnDeployedSpaceItemById(spaceId);
        }
        Close();
    }

    /// <summary>
    /// A failed edit only shows a tip; the dialog stays open with its data.
    /// </summary>
    public void HttpEditSpaceDataErrorCallBack()
    {
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Save edited space data error.");
    }



    public override void FocusOut()
    {
        base.FocusOut();

        // After this, Open must run again before the copy button is used.
        originalNewSpaceData = null;
        copiedNewSpaceData = null;
        createdSpaceContentObj = null;
    }

}
