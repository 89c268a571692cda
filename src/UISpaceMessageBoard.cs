/*
 * Drives a two-level message board for one space. Top-level messages are fetched through ToolMgr
 * by space id, and a second panel lists the replies held by a selected MessageBoardItem. Open and
 * the refresh button clear the active list, reset its content height and scrollbar, then request
 * or rebuild the data. The callbacks start coroutines that instantiate one MessageBoardItem prefab
 * per message and stack the items downward. Whether secondLevelMessBoardObj is active decides
 * which panel each load or send uses, and the MessageBoardItem prefab is cached in
 * AssetMgr.Ins.assetObjsDict after its first asynchronous YooAsset load.
 */
using System.Collections.Generic;
using AYellowpaper.SerializedCollections;
using MS;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class UISpaceMessageBoard : UIBase
{
    /// <summary>
    /// Set from args[0] in Open, sent with every fetch and post, and stamped onto messages built
    /// locally after a send.
    /// </summary>
    public string spaceId;

    /// <summary>
    /// Its activeSelf decides which panel the refresh, loading and sending code acts on.
    /// </summary>
    public GameObject secondLevelMessBoardObj;

    public Button btnRefresh;
    public Button btnCloseMessageBoardWin;
    public Button btnCloseSecondLevelWin;

    public Transform firstLevelMessBoardContentTf;
    /// <summary>
    /// Cached in Awake. Its sizeDelta.y is the running stack height where the next item is placed,
    /// and it is reset to zero before each rebuild.
    /// </summary>
    RectTransform firstLevelContentRect;
    public Scrollbar firstLevelScrollbar;

    public Transform secondLevelMessBoardContentTf;
    RectTransform secondLevelContentRect;
    public Scrollbar secondLevelScrollbar;

    public InputField inputFieldSpaceMessage;
    public Button btnSendMessage;
    /// <summary>
    /// Loading overlay, shown on Open and refresh and hidden when a load finishes, fails or has
    /// nothing to show.
    /// </summary>
    public GameObject refreshObj;

    public Image imgTargetMessagePlayerIcon;
    public Text txtTargetMessagePlayerName;
    public Text txtTargetMessage;
    RectTransform targetMessageRect;
    public Text txtCopyTargetMessage;
    RectTransform copyTargetMessageRect;
    public Text txtTargetMessageCommentTime;

    /// <summary>
    /// Parent comment id passed to AddSpaceMessage. It is reset to "0" on Open and whenever either
    /// window closes, so a post after closing the reply panel never carries the last reply target's
    /// id.
    /// </summary>
    public string currCommentId;
    /// <summary>
    /// The item whose replies the second panel shows. Refresh reads its
    /// secondLevelSpaceMessageList, and a successful reply is appended to it; while it is null,
    /// those steps do nothing.
    /// </summary>
    public MessageBoardItem currApelyTargetMessageBoardItem;
    public Button btnEmoji;
    public GameObject emojiWinObj;
    public Transform emojiContent;

    public AYellowpaper.SerializedCollections.SerializedDictionary<string, SpaceMessage> firstLevelSpaceMessagesDict = new AYellowpaper.SerializedCollections.SerializedDictionary<string, SpaceMessage>();

    /// <summary>
    /// Keyed by sprite name so that IECreateEmojiItemsUI skips sprites it has already built and no
    /// emoji button is duplicated.
    /// </summary>
    public AYellowpaper.SerializedCollections.SerializedDictionary<string, GameObject> emojiItemsDict = new AYellowpaper.SerializedCollections.SerializedDictionary<string, GameObject>();

    /// <summary>
    /// Vertical gap added below every stacked item. For example, items 120 and 80 high give content
    /// heights of 122 and then 204.
    /// </summary>
    float interval = 2;
    /// <summary>
    /// Open and the coroutines dereference the RectTransforms cached here, so they rely on Awake
    /// having run first.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        firstLevelContentRect = firstLevelMessBoardContentTf.GetComponent<RectTransform>();
        secondLevelContentRect = secondLevelMessBoardContentTf.GetComponent<RectTransform>();
        targetMessageRect = txtTargetMessage.GetComponent<RectTransform>();
        copyTargetMessageRect = txtCopyTargetMessage.GetComponent<RectTransform>();

        // Refresh acts only on the visible level. The top level is cleared and fetched again from
        // the server, while the reply level is rebuilt from the target item's cached reply list
        // without any request.
        btnRefresh.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            refreshObj.SetActive(true);
            // Moving the overlay to the last sibling makes it draw above the other children of its
            // parent.
            refreshObj.transform.SetAsLastSibling();
            // Rotation is zeroed before ObjRotate is enabled, and zeroed again when loading ends,
            // so the button returns to its rest angle.
            btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
            btnRefresh.GetComponent<ObjRotate>().enabled = true;
            if (!secondLevelMessBoardObj.activeSelf)
            {
                if (firstLevelMessBoardContentTf.childCount > 0)
                {
                    // Destroy is deferred to the end of the frame, so childCount and GetChild(i)
                    // stay stable while this loop walks every child.
                    for (int i = 0; i < firstLevelMessBoardContentTf.childCount; i++)
                    {
                        Destroy(firstLevelMessBoardContentTf.GetChild(i).gameObject);
                    }
                }

                // A zero content height makes the next item land at y = 0. Scrollbar value 1 is
                // the end opposite the 0 set after each item is added.
                firstLevelContentRect.sizeDelta = new Vector2(0, 0);
                firstLevelScrollbar.value = 1;
                ToolMgr.Ins.CheckSpaceMessages(spaceId, CheckSpaceMessageCallBack, CheckSpaceMessagesErrorCallBack);
            }
            else
            {
                if (secondLevelMessBoardContentTf.childCount > 0)
                {
                    for (int i = 0; i < secondLevelMessBoardContentTf.childCount; i++)
                    {
                        Destroy(secondLevelMessBoardContentTf.GetChild(i).gameObject);
                    }
                }

                secondLevelContentRect.sizeDelta = new Vector2(0, 0);
                secondLevelScrollbar.value = 1;

                if (currApelyTargetMessageBoardItem != null)
                {
                    var secondLevelSpaceMessage = currApelyTargetMessageBoardItem.secondLevelSpaceMessageList;
                    // An empty reply list never reaches the coroutine that would hide the overlay,
                    // so the overlay and ObjRotate are switched off here directly.
                    if (secondLevelSpaceMessage.Count > 0)
                    {
                        CreateSecondLevelAllUIItems(secondLevelSpaceMessage);
                    }
                    else
                    {
                        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
                        btnRefresh.GetComponent<ObjRotate>().enabled = false;
                        refreshObj.SetActive(false);
                        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
                        btnRefresh.GetComponent<ObjRotate>().enabled = false;
                    }
                }
            }
        });

        btnCloseMessageBoardWin.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            // Reply state, texts and both lists are cleared before Close, so reopening starts with
            // no old target, text or items.
            SetCommentId("0");
            SetApelyTargetMessageBoardItem(null);
            secondLevelMessBoardObj.SetActive(false);
            txtTargetMessage.text = "";
            txtCopyTargetMessage.text = "";
            if (firstLevelMessBoardContentTf.childCount > 0)
            {
                for (int i = 0; i < firstLevelMessBoardContentTf.childCount; i++)
                {
                    Destroy(firstLevelMessBoardContentTf.GetChild(i).gameObject);
                }
            }

            if (secondLevelMessBoardContentTf.childCount > 0)
            {
                for (int i = 0; i < secondLevelMessBoardContentTf.childCount; i++)
                {
                    Destroy(secondLevelMessBoardContentTf.GetChild(i).gameObject);
                }
            }
            Close();
        });

        // Leaves the top-level list intact and clears only the reply target and id; with the panel
        // inactive, later posts go to the top level.
        btnCloseSecondLevelWin.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            SetCommentId("0");
            SetApelyTargetMessageBoardItem(null);
            secondLevelMessBoardObj.SetActive(false);
        });

        btnSendMessage.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Disabled to block repeated sends until the request ends. It is enabled again on
            // empty input, in AddSpaceMessageErrorCallBack, or at the end of
            // IECreateMessageBoardItem.
            btnSendMessage.enabled = false;
            if (string.IsNullOrEmpty(inputFieldSpaceMessage.text))
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The message input field is empty, please re-enter");
                btnSendMessage.enabled = true;
                return;
            }

            // The text is not cleared here, because IECreateMessageBoardItem reads the field again
            // for the new item's content and clears it afterwards.
            ToolMgr.Ins.AddSpaceMessage(spaceId, inputFieldSpaceMessage.text, currCommentId, AddSpaceMessageCallBack, AddSpaceMessageErrorCallBack);
        });

        btnEmoji.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (!emojiWinObj.activeSelf)
            {
                emojiWinObj.SetActive(true);
            }
            else
            {
                emojiWinObj.SetActive(false);
            }
        });
        // Emoji buttons are built here. A later run adds only sprites not already in
        // emojiItemsDict.
        CreateEmojiItemsUI();
    }

    /// <summary>
    /// args[0] must be present; its ToString becomes spaceId. Open resets the reply state, clears
    /// the top-level list and fetches messages, and the overlay stays up until a callback hides it.
    /// </summary>
    public override void Open(params object[] args)
    {
        base.Open(args);
        spaceId = args[0].ToString();

        refreshObj.SetActive(true);
        refreshObj.transform.SetAsLastSibling();
        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;

        if (firstLevelMessBoardContentTf.childCount > 0)
        {
            for (int i = 0; i < firstLevelMessBoardContentTf.childCount; i++)
            {
                Destroy(firstLevelMessBoardContentTf.GetChild(i).gameObject);
            }
        }

        SetCommentId("0");
        SetApelyTargetMessageBoardItem(null);
        firstLevelContentRect.sizeDelta = new Vector2(0, 0);
        firstLevelScrollbar.value = 1;

        ToolMgr.Ins.CheckSpaceMessages(spaceId, CheckSpaceMessageCallBack, CheckSpaceMessagesErrorCallBack);
    }

    /// <summary>
    /// Only logs the outcome; no UI changes.
    /// </summary>
    private void DeleteSpaceMessageCallBack()
    {
        Debugger.Log("Delete success");
    }

    private void DeleteSpaceMessageErrorCallBack()
    {
        Debugger.Log("Delete error");
    }

    void CreateEmojiItemsUI()
    {
        // With no sprites, the coroutine is not started at all.
        if (GameMgr.Ins.emojiSpritesList.Count == 0) return;
        StartCoroutine("IECreateEmojiItemsUI");
    }

    /// <summary>
    /// After a short wait, instantiates the EmojiItem prefab under emojiContent for each sprite not
    /// yet in emojiItemsDict. Each item gets the sprite, its name, its configured text from
    /// emojiConfigDict (empty when absent) and the input field.
    /// </summary>
    System.Collections.IEnumerator IECreateEmojiItemsUI()
    {
        yield return new WaitForSeconds(0.01f);
        var emojiSpritesList = GameMgr.Ins.emojiSpritesList;
        var assetName = "EmojiItem";
        var dict = AssetMgr.Ins.assetObjsDict;
        for (int i = 0; i < emojiSpritesList.Count; i++)
        {
            if (!emojiItemsDict.ContainsKey(emojiSpritesList[i].name))
            {
                GameObject emojiItem = null;
                // Uses the cached prefab when present. Otherwise it loads the prefab
                // asynchronously, suspending this coroutine until the handle completes.
                if (dict.ContainsKey(assetName))
                {
                    emojiItem = Instantiate(dict[assetName] as GameObject);
                    emojiItem.name = assetName;
                }
                else
                {
                    AssetHandle objHandleItem = YooAssets.LoadAssetAsync<GameObject>(assetName);
                    yield return objHandleItem;

                    // Checked again after the wait because another coroutine may have cached the
                    // same asset meanwhile, and Dictionary.Add throws on a duplicate key.
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(assetName, objHandleItem.AssetObject);
                    }
                    emojiItem = Instantiate(objHandleItem.AssetObject as GameObject);
                    emojiItem.name = objHandleItem.AssetObject.name;
                }

                emojiItem.transform.SetParent(emojiContent.transform, false);
                emojiItem.transform.localScale = Vector3.one;
                EmojiItem cs = emojiItem.GetComponent<EmojiItem>();

                string msg = "";
                if (GameMgr.Ins.emojiConfigDict.ContainsKey(emojiSpritesList[i].name))
                {
                    msg = GameMgr.Ins.emojiConfigDict[emojiSpritesList[i].name];
                }

                cs.SetEmojiItemInfo(emojiSpritesList[i], emojiSpritesList[i].name, msg, inputFieldSpaceMessage);
                // Recorded by name, so a repeated sprite name later in the list is skipped by the
                // check above.
                emojiItemsDict.Add(emojiSpritesList[i].name, emojiItem);
            }
        }
    }

    /// <summary>
    /// The stored target is read by refresh and by the reply bookkeeping methods below; pass null
    /// to clear it.
    /// </summary>
    public void SetApelyTargetMessageBoardItem(MessageBoardItem messageBoardItem)
    {
        currApelyTargetMessageBoardItem = messageBoardItem;
    }

    public void SetCommentId(string commentId)
    {
        currCommentId = commentId;
    }

    /// <summary>
    /// Null data or an empty list ends loading by hiding the overlay. Otherwise items are built
    /// over later frames by the coroutine.
    /// </summary>
    void CheckSpaceMessageCallBack(SpaceMessageData spaceMessageData)
    {
        if (spaceMessageData == null || spaceMessageData.data.Count == 0)
        {
            btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
            btnRefresh.GetComponent<ObjRotate>().enabled = false;
            refreshObj.SetActive(false);
            return;
        }

        StartCoroutine(IECreateFirstLevelAllUIItems(spaceMessageData));
    }

    /// <summary>
    /// 添加留言板留言失败时的回调
    /// </summary>
    void AddSpaceMessageErrorCallBack()
    {
        // Re-enables sending so the user can retry; the input text is kept.
        btnSendMessage.enabled = true;
    }

    /// <summary>
    /// Shows a retry tip, re-enables the refresh and close buttons and stops the loading display.
    /// </summary>
    void CheckSpaceMessagesErrorCallBack()
    {
        UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Network data transmission error, Please click refresh to try again.");
        btnRefresh.enabled = true;
        btnCloseMessageBoardWin.enabled = true;
        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;
        refreshObj.SetActive(false);
    }

    /// <summary>
    /// Builds one item per top-level message, passing each message its reply list, in whichever
    /// panel is active when the coroutine runs.
    /// </summary>
    System.Collections.IEnumerator IECreateFirstLevelAllUIItems(SpaceMessageData spaceMessageData)
    {
        // Yields at least one frame, so children passed to Destroy in the same frame are removed
        // before new ones are parented.
        yield return new WaitForSeconds(0);

        var assetName = "MessageBoardItem";
        var dict = AssetMgr.Ins.assetObjsDict;
        MessageBoardLevelType messageBoardLevelType = MessageBoardLevelType.FirstLevel;
        RectTransform currContentRect;
        Scrollbar currScrollbar;
        // The panel is chosen once, before the loop, so switching panels while the loop runs does
        // not move later items.
        if (!secondLevelMessBoardObj.activeSelf)
        {
            messageBoardLevelType = MessageBoardLevelType.FirstLevel;
            currContentRect = firstLevelContentRect;
            currScrollbar = firstLevelScrollbar;
        }
        else
        {
            messageBoardLevelType = MessageBoardLevelType.SecondLevel;
            currContentRect = secondLevelContentRect;
            currScrollbar = secondLevelScrollbar;
        }

        for (int i = 0; i < spaceMessageData.data.Count; i++)
        {
            GameObject messageBoardItem = null;
            if (dict.ContainsKey(assetName))
            {
                messageBoardItem = Instantiate(dict[assetName] as GameObject);
                messageBoardItem.name = dict[assetName].name;
            }
            else
            {
                AssetHandle objHandleItem = YooAssets.LoadAssetAsync<GameObject>(assetName);
                yield return objHandleItem;

                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(assetName, objHandleItem.AssetObject);
                }
                messageBoardItem = Instantiate(objHandleItem.AssetObject as GameObject);
                messageBoardItem.name = objHandleItem.AssetObject.name;
            }

            messageBoardItem.transform.SetParent(currContentRect, false);
            messageBoardItem.transform.localScale = Vector3.one;

            var localPosition = currContentRect.localPosition;
            var sizeDelta = currContentRect.sizeDelta;
            var height = sizeDelta.y;
            var rectY = currContentRect.rect.y;

            // Places the item at the current stacked height, measured downward from the content
            // origin.
            messageBoardItem.GetComponent<RectTransform>().localPosition = new Vector2(0, -height);
            MessageBoardItem cs = messageBoardItem.GetComponent<MessageBoardItem>();

            var firstLevelSpaceMessage = spaceMessageData.data[i];
            var secondLevelSpaceMessages = spaceMessageData.data[i].gameSpaceSubCommentList;
            cs.SetFirstLevelMessageBoardItemInfo(messageBoardLevelType, firstLevelSpaceMessage, secondLevelSpaceMessages, currContentRect);

            // Heights are read after the item is filled in. For example, content 122 plus item 80
            // plus interval 2 gives 204, and the next item goes at y = -204. This relies on
            // rect.height matching sizeDelta.y, which holds when the content's vertical anchors
            // coincide.
            var currContentRectHeight = currContentRect.rect.height;
            var itemHeight = messageBoardItem.GetComponent<RectTransform>().rect.height;

            currContentRect.sizeDelta = new Vector2(0, currContentRectHeight + itemHeight + interval);
            currScrollbar.value = 0;

            inputFieldSpaceMessage.text = "";
        }

        // Loading is finished: rotation is reset, ObjRotate is turned off, the buttons are enabled
        // again and the overlay is hidden.
        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;
        btnRefresh.enabled = true;
        btnCloseMessageBoardWin.enabled = true;
        refreshObj.SetActive(false);
    }

    /// <summary>
    /// Used by refresh to rebuild the reply panel from the given list.
    /// </summary>
    public void CreateSecondLevelAllUIItems(List<SubSpaceMessage> secondLevelSpacMess)
    {
        StartCoroutine(IECreateSecondLevelAllUIItems(secondLevelSpacMess));
    }

    /// <summary>
    /// Uses the same stacking as the top-level builder, but always targets the reply panel and uses
    /// SubSpaceMessage data with no nested reply list.
    /// </summary>
    System.Collections.IEnumerator IECreateSecondLevelAllUIItems(List<SubSpaceMessage> secondLevelSpacMess)
    {
        yield return new WaitForSeconds(0);

        var assetName = "MessageBoardItem";
        var dict = AssetMgr.Ins.assetObjsDict;
        MessageBoardLevelType messageBoardLevelType = MessageBoardLevelType.SecondLevel;

        var currContentRect = secondLevelContentRect;
        var currScrollbar = secondLevelScrollbar;
        for (int i = 0; i < secondLevelSpacMess.Count; i++)
        {
            GameObject messageBoardItem = null;
            if (dict.ContainsKey(assetName))
            {
                messageBoardItem = Instantiate(dict[assetName] as GameObject);
                messageBoardItem.name = dict[assetName].name;
            }
            else
            {
                AssetHandle objHandleItem = YooAssets.LoadAssetAsync<GameObject>(assetName);
                yield return objHandleItem;

                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(assetName, objHandleItem.AssetObject);
                }
                messageBoardItem = Instantiate(objHandleItem.AssetObject as GameObject);
                messageBoardItem.name = objHandleItem.AssetObject.name;
            }

            messageBoardItem.transform.SetParent(currContentRect, false);
            messageBoardItem.transform.localScale = Vector3.one;

            var localPosition = currContentRect.localPosition;
            var sizeDelta = currContentRect.sizeDelta;
            var height = sizeDelta.y;
            var rectY = currContentRect.rect.y;

            messageBoardItem.GetComponent<RectTransform>().localPosition = new Vector2(0, -height);
            MessageBoardItem cs = messageBoardItem.GetComponent<MessageBoardItem>();

            var secondLevelSpaceMessage = secondLevelSpacMess[i];
            cs.SetSecondLevelMessageBoardItemInfo(messageBoardLevelType, secondLevelSpaceMessage, currContentRect);

            var currContentRectHeight = currContentRect.rect.height;
            var itemHeight = messageBoardItem.GetComponent<RectTransform>().rect.height;

            currContentRect.sizeDelta = new Vector2(0, currContentRectHeight + itemHeight + interval);
            currScrollbar.value = 0;

            inputFieldSpaceMessage.text = "";

        }

        btnRefresh.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
        btnRefresh.GetComponent<ObjRotate>().enabled = false;
        btnRefresh.enabled = true;
        btnCloseMessageBoardWin.enabled = true;
        refreshObj.SetActive(false);
    }

    /// <summary>
    /// 切换到一级留言板时销毁二级留言板的所有子项
    /// </summary>
    public void DestroySecondLevelAllUIItems()
    {
        // Empties the reply panel, then resets its height to 0 and its scrollbar to 1, so a later
        // rebuild starts at y = 0.
        if (secondLevelMessBoardContentTf.childCount > 0)
        {
            for (int i = 0; i < secondLevelMessBoardContentTf.childCount; i++)
            {
                Destroy(secondLevelMessBoardContentTf.GetChild(i).gameObject);
            }
        }

        secondLevelContentRect.sizeDelta = new Vector2(0, 0);
        secondLevelScrollbar.value = 1;
    }

    public void SetTargetMessageInfo(Sprite sprite, string playerName, string message, string commentTime)
    {
        // Both texts are reset to y = 0, width 820 and zero height, and cleared before the new
        // message is assigned, so a previous long message leaves no offset or size behind. Both
        // text components receive the same message.
        targetMessageRect.localPosition = new Vector2(targetMessageRect.localPosition.x, 0);
        copyTargetMessageRect.localPosition = new Vector2(copyTargetMessageRect.localPosition.x, 0);


        txtTargetMessage.text = "";
        txtCopyTargetMessage.text = "";
        targetMessageRect.sizeDelta = new Vector2(820, 0);
        copyTargetMessageRect.sizeDelta = new Vector2(820, 0);

        imgTargetMessagePlayerIcon.sprite = sprite;
        // Opaque white shows the sprite in its own colours, at a fixed size of 40 by 40.
        imgTargetMessagePlayerIcon.color = new Color(1, 1, 1, 1);
        imgTargetMessagePlayerIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
        txtTargetMessagePlayerName.text = playerName;
        txtTargetMessage.text = message;
        txtCopyTargetMessage.text = message;
        txtTargetMessageCommentTime.text = commentTime;
    }

    /// <summary>
    /// Receives the server id and time of the posted message; the item is built from these plus the
    /// current input text.
    /// </summary>
    private void AddSpaceMessageCallBack(string id, string commentTime)
    {
        StartCoroutine(IECreateMessageBoardItem(id, commentTime));
    }

    /// <summary>
    /// Builds one item for the message just sent in the active panel, below the existing items.
    /// </summary>
    System.Collections.IEnumerator IECreateMessageBoardItem(string id, string commentTime)
    {
        var assetName = "MessageBoardItem";
        var dict = AssetMgr.Ins.assetObjsDict;
        GameObject messageBoardItem = null;
        if (dict.ContainsKey(assetName))
        {
            messageBoardItem = Instantiate(dict[assetName] as GameObject);
            messageBoardItem.name = dict[assetName].name;
        }
        else
        {
            AssetHandle objHandleItem = YooAssets.LoadAssetAsync<GameObject>(assetName);
            yield return objHandleItem;

            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(assetName, objHandleItem.AssetObject);
            }
            messageBoardItem = Instantiate(objHandleItem.AssetObject as GameObject);
            messageBoardItem.name = objHandleItem.AssetObject.name;
        }

        // The level is chosen after any wait for the prefab load, so it follows the panel that is
        // active at that moment.
        MessageBoardLevelType messageBoardLevelType = MessageBoardLevelType.FirstLevel;
        RectTransform currContentRect = null;
        Scrollbar currScrollbar;
        if (!secondLevelMessBoardObj.activeSelf)
        {
            messageBoardLevelType = MessageBoardLevelType.FirstLevel;
            currContentRect = firstLevelContentRect;
            currScrollbar = firstLevelScrollbar;
        }
        else
        {
            messageBoardLevelType = MessageBoardLevelType.SecondLevel;
            currContentRect = secondLevelContentRect;
            currScrollbar = secondLevelScrollbar;
        }

        messageBoardItem.transform.SetParent(currContentRect, false);
        messageBoardItem.transform.localScale = Vector3.one;

        var localPosition = currContentRect.localPosition;
        var sizeDelta = currContentRect.sizeDelta;
        var height = sizeDelta.y;
        var rectY = currContentRect.rect.y;

        messageBoardItem.GetComponent<RectTransform>().localPosition = new Vector2(0, -height);
        MessageBoardItem cs = messageBoardItem.GetComponent<MessageBoardItem>();
        if (messageBoardLevelType == MessageBoardLevelType.FirstLevel)
        {
            // A new message starts with its counts and like status at "0"; user, skin and name
            // come from GameStart.
            SpaceMessage spaceMessage = new SpaceMessage();
            spaceMessage.id = id;
            spaceMessage.userId = GameStart.CurrentUserId;
            spaceMessage.spaceId = spaceId;
            spaceMessage.content = inputFieldSpaceMessage.text;
            spaceMessage.skinCode = GameStart.skin;
            spaceMessage.playerName = GameStart.username;
            spaceMessage.commentTime = commentTime;
            spaceMessage.likeCount = "0";
            spaceMessage.notLikeCount = "0";
            spaceMessage.likeStatus = "0";

            // A new top-level message passes null for its reply list.
            cs.SetFirstLevelMessageBoardItemInfo(messageBoardLevelType, spaceMessage, null, currContentRect);
        }

        if (messageBoardLevelType == MessageBoardLevelType.SecondLevel)
        {
            SubSpaceMessage subSpaceMessage = new SubSpaceMessage();
            subSpaceMessage.id = id;
            subSpaceMessage.userId = GameStart.CurrentUserId;
            subSpaceMessage.spaceId = spaceId;
            subSpaceMessage.content = inputFieldSpaceMessage.text;
            subSpaceMessage.skinCode = GameStart.skin;
            subSpaceMessage.playerName = GameStart.username;
            subSpaceMessage.commentTime = commentTime;
            subSpaceMessage.likeCount = "0";
            subSpaceMessage.notLikeCount = "0";
            subSpaceMessage.likeStatus = "0";

            cs.SetSecondLevelMessageBoardItemInfo(messageBoardLevelType, subSpaceMessage, currContentRect);

            // Keeps the target item's reply count and cached list in step with the panel, so a
            // later refresh of the reply panel includes this reply.
            UpdateTargetMessageRepliesCount(1);
            AddTargetMessageSubSpaceMessage(subSpaceMessage);
        }

        var currContentRectHeight = currContentRect.rect.height;
        var itemHeight = messageBoardItem.GetComponent<RectTransform>().rect.height;

        currContentRect.sizeDelta = new Vector2(0, currContentRectHeight + itemHeight + interval);
        currScrollbar.value = 0;

        // Cleared only after the content was copied into the message above. Enabling send again
        // ends the lock set on click.
        inputFieldSpaceMessage.text = "";
        btnSendMessage.enabled = true;
    }

    /// <summary>
    /// Forwards num to the target item; nothing happens when no reply target is set.
    /// </summary>
    public void UpdateTargetMessageRepliesCount(int num)
    {
        if (currApelyTargetMessageBoardItem == null)
        {
            return;
        }
        currApelyTargetMessageBoardItem.UpdateRepliesCount(num);
    }

    public void AddTargetMessageSubSpaceMessage(SubSpaceMessage subSpaceMessage)
    {
        if (currApelyTargetMessageBoardItem == null)
        {
            return;
        }
        currApelyTargetMessageBoardItem.AddSubSpaceMessage(subSpaceMessage);
    }

    /// <summary>
    /// Removes the message from the target item's cached reply list; nothing happens when no target
    /// is set.
    /// </summary>
    public void RemoveTargetMessageSubSpaceMessage(SubSpaceMessage subSpaceMessage)
    {
        if (currApelyTargetMessageBoardItem == null)
        {
            return;
        }
        currApelyTargetMessageBoardItem.RemoveSubSpaceMessage(subSpaceMessage);
    }
}
