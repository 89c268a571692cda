/*
 * Lets a chat user send a local picture or video. The button asks ToolMgr for a file of the
 * configured type, and the callback starts a coroutine that builds a MediaMessage preview and
 * wraps it in a ChatMessageItem added to the UIChat container. Both prefabs come from AssetMgr's
 * shared cache, or are loaded through YooAsset and then cached. After the message is placed, the
 * send window is hidden and the wait hint closes half a second later.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class SendFileItem : MonoBehaviour
{
    public Button btnSendFile;
    /// <summary>
    /// Decides which loader the button calls and is passed on to MediaMessage. Any other value
    /// makes a click only play the sound.
    /// </summary>
    public FileType fileType=FileType.Picture;
    /// <summary>
    /// Set only by the picture path; the video path leaves it unchanged.
    /// </summary>
    public Texture2D texture2D;
    void Awake()
    {
        btnSendFile.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click",false);
            if (fileType == FileType.Picture)
            {
                ToolMgr.Ins.LoadLocalPicture(LoadLocalPictureCallBack);
            }
            if (fileType == FileType.Video)
            {
                ToolMgr.Ins.LoadLocalVideo(LoadLocalVideoCallBack);
            }
        });
    }

    /// <summary>
    /// A null path or texture creates no message.
    /// </summary>
    void LoadLocalPictureCallBack(string fullPath, Texture2D texture2D)
    {
        if (fullPath == null || texture2D == null)
        {
            return;
        }

        StartCoroutine(IECreatePictureMessage(fullPath, texture2D));
    }

    /// <summary>
    /// Builds the message in a fixed order: first the MediaMessage preview with its sprite and
    /// size, then a ChatMessageItem that receives the preview's transform.
    /// </summary>
    System.Collections.IEnumerator IECreatePictureMessage(string fullPath,Texture2D texture2D)
    {
        this.texture2D = texture2D;
        int width = texture2D.width;
        int height = texture2D.height;
        Debugger.Log(" texture2D.width====="+width);
        Debugger.Log(" texture2D.height====="+height);
        yield return new WaitForSeconds(0.01f);
        string pictureMessageName = "MediaMessage";
        var dict = AssetMgr.Ins.assetObjsDict;
        
        GameObject pictureMessageObj;
        if (dict.ContainsKey(pictureMessageName))
        {
            // An instance from the cache is named by the cache key, while a freshly loaded one
            // takes the asset's own name.
            pictureMessageObj = Instantiate(dict[pictureMessageName] as GameObject);
            pictureMessageObj.name = pictureMessageName;
        }
        else
        {
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(pictureMessageName);
            yield return handle;
            // Rechecked after the yield because another load may have cached the key meanwhile,
            // and Dictionary.Add throws on a duplicate key.
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(pictureMessageName))
            {
                AssetMgr.Ins.assetObjsDict.Add(pictureMessageName,handle.AssetObject);
            }
            pictureMessageObj = Instantiate(handle.AssetObject as GameObject);
            pictureMessageObj.name = handle.AssetObject.name;
        }
        
        pictureMessageObj.transform.localPosition=Vector3.zero;
        // Left unparented and at zero scale here; only its transform is handed to ChatMessageItem.
        pictureMessageObj.transform.localScale=Vector3.zero;
        //texture2D转成sprite 然后赋值给图片预制体的image
        Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
        Image image = pictureMessageObj.GetComponent<Image>();
        image.sprite = sprite;
        //使用RectTransform组件获取image大小为预制体的大小
        RectTransform rectTransform = image.GetComponent<RectTransform>();
        int[] val = null;
        float scale = 300;
        // Textures at least 300 wide get a size from ToolMgr.SetRelativeLength against 300;
        // narrower ones keep the prefab's sizeDelta.
        if (texture2D.width >= scale)
        {
            //按比例换算
            val = ToolMgr.Ins.SetRelativeLength(scale, sprite.texture);
            rectTransform.sizeDelta = new Vector2(val[0], val[1]);
        }
        pictureMessageObj.GetComponent<MediaMessage>().SetMediaMessageInfo(fileType,fullPath,texture2D);
        //创建一条新消息item..
        GameObject chatMessageItemObj = null;
        string chatMessageItemName = "ChatMessageItem";
        if (dict.ContainsKey(chatMessageItemName))
        {
            chatMessageItemObj = Instantiate(dict[chatMessageItemName] as GameObject);
            chatMessageItemObj.name = chatMessageItemName;
        }
        else
        {
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(chatMessageItemName);
            yield return handle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(chatMessageItemName))
            {
                AssetMgr.Ins.assetObjsDict.Add(chatMessageItemName,handle.AssetObject);
            }

            chatMessageItemObj = Instantiate(handle.AssetObject as GameObject);
            chatMessageItemObj.name = handle.AssetObject.name;
        }
        
        // Parenting with worldPositionStays false keeps the local values, which are then reset to
        // zero position and unit scale.
        chatMessageItemObj.transform.SetParent(UIMgr.Ins.GetUI<UIChat>().container,false);
        chatMessageItemObj.transform.localPosition=Vector3.zero;
        chatMessageItemObj.transform.localScale=Vector3.one;
        chatMessageItemObj.GetComponent<ChatMessageItem>().SetPictureMessageInfo(GameStart.skin,fullPath,pictureMessageObj.transform,texture2D);
        UIMgr.Ins.GetUI<UIChat>().sendFileWinObj.SetActive(false);
        // Invoke finds the method by name, so renaming DelayCloseUIOperateWaitHint breaks both
        // this call and the CancelInvoke in OnDestroy.
        Invoke("DelayCloseUIOperateWaitHint",0.5f);
    }

    void LoadLocalVideoCallBack(string fullPath, Texture2D texture2D)
    {
        if (fullPath == null || texture2D == null)
        {
            return;
        }
        
        StartCoroutine(IECreateVideoMessage(fullPath, texture2D));
    }

    /// <summary>
    /// Follows the picture path but leaves the texture2D field untouched and hands the preview to
    /// SetVideoMessageInfo.
    /// </summary>
    System.Collections.IEnumerator IECreateVideoMessage(string fullPath,Texture2D texture2D)
    {
        int width = texture2D.width;
        int height = texture2D.height;
        Debugger.Log(" texture2D.width====="+width);
        Debugger.Log(" texture2D.height====="+height);
        yield return new WaitForSeconds(0.01f);
        string videoMessageName = "MediaMessage";
        var dict = AssetMgr.Ins.assetObjsDict;
        
        GameObject videoMessageObj;
        if (dict.ContainsKey(videoMessageName))
        {
            videoMessageObj = Instantiate(dict[videoMessageName] as GameObject);
            videoMessageObj.name = videoMessageName;
        }
        else
        {
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(videoMessageName);
            yield return handle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(videoMessageName))
            {
                AssetMgr.Ins.assetObjsDict.Add(videoMessageName,handle.AssetObject);
            }
            videoMessageObj = Instantiate(handle.AssetObject as GameObject);
            videoMessageObj.name = handle.AssetObject.name;
        }
        
        videoMessageObj.transform.localPosition=Vector3.zero;
        videoMessageObj.transform.localScale=Vector3.zero;
        //texture2D转成sprite 然后赋值给视频的image
        Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
        Image image = videoMessageObj.GetComponent<Image>();
        image.sprite = sprite;
        //使用RectTransform组件获取image大小为预制体的大小
        RectTransform rectTransform = image.GetComponent<RectTransform>();
        int[] val = null;
        float scale = 300;
        if (texture2D.width >= scale)
        {
            //按比例换算
            val = ToolMgr.Ins.SetRelativeLength(scale, sprite.texture);
            rectTransform.sizeDelta = new Vector2(val[0], val[1]);
        }
       
        videoMessageObj.GetComponent<MediaMessage>().SetMediaMessageInfo(fileType,fullPath,texture2D);
        //创建一条新消息item..
        GameObject chatMessageItemObj = null;
        string chatMessageItemName = "ChatMessageItem";
        if (dict.ContainsKey(chatMessageItemName))
        {
            chatMessageItemObj = Instantiate(dict[chatMessageItemName] as GameObject);
            chatMessageItemObj.name = chatMessageItemName;
        }
        else
        {
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(chatMessageItemName);
            yield return handle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(chatMessageItemName))
            {
                AssetMgr.Ins.assetObjsDict.Add(chatMessageItemName,handle.AssetObject);
            }

            chatMessageItemObj = Instantiate(handle.AssetObject as GameObject);
            chatMessageItemObj.name = handle.AssetObject.name;
        }
        chatMessageItemObj.transform.SetParent(UIMgr.Ins.GetUI<UIChat>().container,false);
        chatMessageItemObj.transform.localPosition=Vector3.zero;
        chatMessageItemObj.transform.localScale=Vector3.one;
        chatMessageItemObj.GetComponent<ChatMessageItem>().SetVideoMessageInfo(GameStart.skin,fullPath,videoMessageObj.transform,texture2D);
        UIMgr.Ins.GetUI<UIChat>().sendFileWinObj.SetActive(false);
        Invoke("DelayCloseUIOperateWaitHint",0.5f);
    }
    void DelayCloseUIOperateWaitHint()
    {
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
    }
    /// <summary>
    /// Cancels a close that either coroutine has scheduled but not yet run.
    /// </summary>
    void OnDestroy()
    {
        CancelInvoke("DelayCloseUIOperateWaitHint");
    }
}
