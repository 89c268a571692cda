/*
 * Drives one comment or reply row on a space message board. SetFirstLevelMessageBoardItemInfo and
 * SetSecondLevelMessageBoardItemInfo fill the row from a SpaceMessage or SubSpaceMessage: they set
 * the like markers from the stored status, show delete only on the current user's own rows, and
 * size the row to its wrapped text. The like, no-like and delete buttons call ToolMgr with success
 * and error callbacks. The buttons stay disabled until a callback answers. Reply opens the
 * second-level board with this row's reply list and registers this row as the board's target.
 * UpdateRepliesCount, AddSubSpaceMessage and RemoveSubSpaceMessage keep the reply count and list.
 */
using System.Collections.Generic;
using MS;
using UnityEngine;
using UnityEngine.UI;

//消息版Item
public class MessageBoardItem : MonoBehaviour
{
    public MessageBoardLevelType messageBoardLevelType;//消息板等级类型
    public string id;//消息Id
    public string userId;//发表评论人id
    public string spaceId;//场景Id
    /// <summary>
    /// Both setters fill this with the same id as the id field; the reply button passes it to the
    /// board.
    /// </summary>
    public string commentId;

    public RectTransform selfRect;
    public Transform playerIconBGTf;
    public Image imgPlayerIcon;
    public Text txtPlayerName;
    public Text txtMessage;
    public Text txtCopyMessage;

    public Transform bottomTf;
    public Text txtCommentTime;
    public Button btnReply;

    public Text txtLikeCount;
    public Button btnLike;
    /// <summary>
    /// Kept in step with whether btnLike's first child is at full scale; the setters and callbacks
    /// set both, and the error callback rebuilds the flag from the scale.
    /// </summary>
    bool isLike = false;
    public Button btnNoLike;
    bool isNoLike = false;
    /// <summary>
    /// Subtracted from the parent width to give maxWidth, the widest the message text may grow
    /// before it is forced to wrap.
    /// </summary>
    public float offsetWidth = 10f;

    public Button btnDelete;

    /// <summary>
    /// Found on the reply button itself in Awake, so Awake must run before UpdateRepliesCount or
    /// either setter writes to it.
    /// </summary>
    Text txtRepliesCount;
    public int repliesCount;

    public string likeStatus;//点赞状态

    /// <summary>
    /// Example: a 400-wide parent with offsetWidth 10 gives 390.
    /// </summary>
    float maxWidth;
    SpaceMessage firstLevelSpaceMessage = new SpaceMessage();
    /// <summary>
    /// SetFirstLevelMessageBoardItemInfo replaces this with the caller's own list object, so
    /// changes here and in the caller's list are the same changes.
    /// </summary>
    public List<SubSpaceMessage> secondLevelSpaceMessageList = new List<SubSpaceMessage>();
    /// <summary>
    /// The reply this row shows; the delete callback asks the board to remove exactly this object
    /// from the parent comment's list.
    /// </summary>
    SubSpaceMessage secondLevelSpaceMessage = new SubSpaceMessage();

    private void Awake()
    {
        txtRepliesCount = btnReply.GetComponent<Text>();

        // The board is opened and rebuilt first, and only then given the comment id and this row
        // as reply target.
        btnReply.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            OpenSecondLevelMessageBoard();
            SingletonMono<UIMgr>.Ins.GetUI<UISpaceMessageBoard>().SetCommentId(commentId);
            SingletonMono<UIMgr>.Ins.GetUI<UISpaceMessageBoard>().SetApelyTargetMessageBoardItem(this);
        });

        btnLike.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Both buttons stay off until a like, no-like or error callback turns them back on, so
            // only one request is pending at a time.
            btnLike.enabled = false;
            btnNoLike.enabled = false;
            // Like flips between status "2" (marker shown) and "1" (both cleared), and always
            // clears isNoLike. Example: not liked gives "2", and the next press gives "1".
            if (isLike == false)
            {
                likeStatus = "2";
                isLike = true;
            }
            else
            {
                likeStatus = "1";
                isLike = false;
            }
            isNoLike = false;
            ToolMgr.Ins.LikeOrNoLikeSpaceMessage(spaceId, id, likeStatus, LikeSpaceMessageCallBack, LikeOrNoLikeSpaceMessageErrorCallBack);
        });

        btnNoLike.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            btnLike.enabled = false;
            btnNoLike.enabled = false;
            // No-like flips between "3" (marker shown) and "4" (both cleared), and always clears
            // isLike.
            if (isNoLike == false)
            {
                likeStatus = "3";
                isNoLike = true;
            }
            else
            {
                likeStatus = "4";
                isNoLike = false;
            }
            isLike = false;
            ToolMgr.Ins.LikeOrNoLikeSpaceMessage(spaceId, id, likeStatus, NoLikeSpaceMessageCallBack, LikeOrNoLikeSpaceMessageErrorCallBack);
        });

        btnDelete.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Only the error callback turns this back on; on success the row is destroyed.
            btnDelete.enabled = false;
            ToolMgr.Ins.DeleteSpaceMessage(spaceId, id, DeleteSpaceMessageCallBack, DeleteSpaceMessageErrorCallBack);
        });
    }

    public void UpdateRepliesCount(int num)
    {
        // num is a delta; pass -1 to remove a reply. The count is clamped at zero. Example: 2 plus
        // 1 shows "3 replies >" with 3 in cyan; 1 minus 1 shows "Reply".
        repliesCount += num;
        if (repliesCount <= 0)
        {
            repliesCount = 0;
            txtRepliesCount.text = "Reply";
        }
        else
        {
            txtRepliesCount.text = "<color=cyan>" + repliesCount + "</color> replies >";
        }
    }

    public void AddSubSpaceMessage(SubSpaceMessage subSpaceMessage)
    {
        // Skipped when already in the list, so one reply is never stored twice.
        if (secondLevelSpaceMessageList.Contains(subSpaceMessage) == false)
        {
            secondLevelSpaceMessageList.Add(subSpaceMessage);
        }
    }

    public void RemoveSubSpaceMessage(SubSpaceMessage subSpaceMessage)
    {
        // Nothing happens when the reply is not in the list.
        if (secondLevelSpaceMessageList.Contains(subSpaceMessage))
        {
            secondLevelSpaceMessageList.Remove(subSpaceMessage);
        }
    }

    /// <summary>
    /// The like count comes from the server. The like marker follows isLike as set at click time,
    /// and the no-like marker is hidden because a like click clears isNoLike.
    /// </summary>
    private void LikeSpaceMessageCallBack(string likeCount, string noLikeCount)
    {
        txtLikeCount.text = likeCount;
        if (isLike)
        {
            btnLike.transform.GetChild(0).localScale = Vector3.one;
        }
        else
        {
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        btnNoLike.transform.GetChild(0).localScale = Vector3.zero;

        btnLike.enabled = true;
        btnNoLike.enabled = true;
    }

    /// <summary>
    /// Mirror of the like callback: the no-like marker follows isNoLike, and the like marker is
    /// hidden.
    /// </summary>
    private void NoLikeSpaceMessageCallBack(string likeCount, string noLikeCount)
    {
        txtLikeCount.text = likeCount;
        if (isNoLike)
        {
            btnNoLike.transform.GetChild(0).localScale = Vector3.one;
        }
        else
        {
            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        btnLike.transform.GetChild(0).localScale = Vector3.zero;

        btnLike.enabled = true;
        btnNoLike.enabled = true;
    }

    private void LikeOrNoLikeSpaceMessageErrorCallBack()
    {
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Network data transmission error, please try again.");
        // The markers only change on success, so reading them back undoes the flag flip made at
        // click time.
        isLike = btnLike.transform.GetChild(0).localScale == Vector3.one;
        isNoLike = btnNoLike.transform.GetChild(0).localScale == Vector3.one;
        btnLike.enabled = true;
        btnNoLike.enabled = true;
    }

    private void DeleteSpaceMessageCallBack()
    {
        Transform parentTf = transform.parent;
        RectTransform imgParentRect = parentTf.GetComponent<RectTransform>();
        float parentHeight = imgParentRect.rect.height;
        float selfHeight = GetComponent<RectTransform>().rect.height;
        // The parent shrinks by this row's height. Example: a 300-high parent and a 60-high row
        // leave 240.
        imgParentRect.sizeDelta = new Vector2(0, parentHeight - selfHeight);
        float index = transform.GetSiblingIndex();
        // Only rows below this one are moved, each up by this row's height, closing the gap it
        // leaves.
        if (parentTf.childCount > index + 1)
        {
            for (int i = 0; i < parentTf.childCount; i++)
            {
                if (i > index)
                {
                    RectTransform otherRect = parentTf.transform.GetChild(i).GetComponent<RectTransform>();
                    otherRect.localPosition = new Vector3(otherRect.localPosition.x, otherRect.localPosition.y + selfHeight);
                }
            }
        }

        // For a reply, the parent comment's reply count drops by one and the reply is removed
        // from its list before this object goes.
        if (messageBoardLevelType == MessageBoardLevelType.SecondLevel)
        {
            SingletonMono<UIMgr>.Ins.GetUI<UISpaceMessageBoard>().UpdateTargetMessageRepliesCount(-1);
            SingletonMono<UIMgr>.Ins.GetUI<UISpaceMessageBoard>().RemoveTargetMessageSubSpaceMessage(secondLevelSpaceMessage);
        }
        // Destroyed only after the parent comment's count and list are updated.
        Destroy(gameObject);
    }

    private void DeleteSpaceMessageErrorCallBack()
    {
        SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Failed to delete message, please try again.");
        btnDelete.enabled = true;
    }

    private void OpenSecondLevelMessageBoard()
    {
        UISpaceMessageBoard spaceMessageBoard = SingletonMono<UIMgr>.Ins.GetUI<UISpaceMessageBoard>();
        spaceMessageBoard.secondLevelMessBoardObj.SetActive(true);
        // Old reply rows are cleared and the target header is set before anything else, so an
        // empty reply list still shows a clean board.
        spaceMessageBoard.DestroySecondLevelAllUIItems();
        spaceMessageBoard.SetTargetMessageInfo(imgPlayerIcon.sprite, txtPlayerName.text, txtMessage.text, txtCommentTime.text);
        if (secondLevelSpaceMessageList == null || secondLevelSpaceMessageList.Count == 0)
        {
            // With no replies the refresh indicator stays hidden and no rows are built.
            return;
        }
        spaceMessageBoard.refreshObj.SetActive(true);
        spaceMessageBoard.CreateSecondLevelAllUIItems(secondLevelSpaceMessageList);
    }

    public void SetFirstLevelMessageBoardItemInfo(MessageBoardLevelType messageBoardLevelType, SpaceMessage firstLevelSpaceMessage,
                                                  List<SubSpaceMessage> secondLevelSpaceMessages, RectTransform parentRect)
    {
        if (firstLevelSpaceMessage == null)
        {
            // A null message leaves the row with whatever it showed before.
            return;
        }
        float offsetY = 0;
        switch (messageBoardLevelType)
        {
            case MessageBoardLevelType.FirstLevel:
                btnReply.gameObject.SetActive(true);
                offsetY = 0f;
                break;
            case MessageBoardLevelType.SecondLevel:
                btnReply.gameObject.SetActive(false);
                // Replies hide the reply button and lose 10 units of row height.
                offsetY = -10f;
                break;
        }
        maxWidth = parentRect.rect.width - offsetWidth;
        Vector3 noLikeTf = btnNoLike.transform.localPosition;
        this.messageBoardLevelType = messageBoardLevelType;
        id = firstLevelSpaceMessage.id;
        userId = firstLevelSpaceMessage.userId;
        spaceId = firstLevelSpaceMessage.spaceId;
        commentId = firstLevelSpaceMessage.id;
        string text = firstLevelSpaceMessage.content;
        // Square brackets arrive spelled as these placeholder words and are turned back into
        // characters before display.
        if (text.Contains("LeftSquareBracket"))
        {
            text = text.Replace("LeftSquareBracket", "[");
        }
        if (text.Contains("RightSquareBracket"))
        {
            text = text.Replace("RightSquareBracket", "]");
        }
        txtMessage.text = text;
        txtCopyMessage.text = text;
        Sprite iconSprite = null;
        if (userId.Equals(GameStart.CurrentUserId))
        {
            // The current user's own rows use the local skin instead of the skin code stored with
            // the message.
            iconSprite = ToolMgr.Ins.GetPlayerIcon(GameStart.skin);
        }
        else
        {
            iconSprite = ToolMgr.Ins.GetPlayerIcon(firstLevelSpaceMessage.skinCode);
        }
        imgPlayerIcon.sprite = iconSprite;
        imgPlayerIcon.SetNativeSize();
        imgPlayerIcon.color = new Color(1, 1, 1, 1);
        imgPlayerIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
        txtPlayerName.text = firstLevelSpaceMessage.playerName;
        txtCommentTime.text = firstLevelSpaceMessage.commentTime;
        txtLikeCount.text = firstLevelSpaceMessage.likeCount;
        likeStatus = firstLevelSpaceMessage.likeStatus;
        // Status "2" shows the like marker, "3" shows the no-like marker, and "1" or "4" hide
        // both. Any other value leaves the flags and markers as they were.
        if (likeStatus == "1")
        {
            isLike = false;
            isNoLike = false;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "2")
        {
            isLike = true;
            isNoLike = false;
            btnLike.transform.GetChild(0).localScale = Vector3.one;
            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "3")
        {
            isNoLike = true;
            isLike = false;
            btnNoLike.transform.GetChild(0).localScale = Vector3.one;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "4")
        {
            isNoLike = false;
            isLike = false;
            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }

        if (userId.Equals(GameStart.CurrentUserId))
        {
            btnDelete.gameObject.SetActive(true);
        }
        else
        {
            btnDelete.gameObject.SetActive(false);
        }

        if (string.IsNullOrEmpty(firstLevelSpaceMessage.subCommentCount) == false)
        {
            // subCommentCount must be numeric text; int.Parse throws a FormatException otherwise.
            // An empty or null value counts as zero.
            repliesCount = int.Parse(firstLevelSpaceMessage.subCommentCount);
        }
        else
        {
            repliesCount = 0;
        }
        if (repliesCount <= 0)
        {
            txtRepliesCount.text = "Reply";
        }
        else
        {
            txtRepliesCount.text = "<color=cyan>" + repliesCount + "</color> replies >";
        }
        
        RectTransform txtMessageRect = txtMessage.GetComponent<RectTransform>();
        // Rebuilding now makes the content size fitters size the texts immediately, so the width
        // check reads this message's width and not the last one's.
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtMessageRect);
        RectTransform txtCopyMessageRect = txtCopyMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtCopyMessageRect);
        // Text wider than maxWidth stops auto-fitting horizontally and is clamped to maxWidth, so
        // it wraps onto more lines.
        if (txtMessageRect.sizeDelta.x > maxWidth)
        {
            txtMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            txtMessageRect.sizeDelta = new Vector2(maxWidth, txtMessageRect.sizeDelta.y);
            txtCopyMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            txtCopyMessageRect.sizeDelta = new Vector2(maxWidth, txtCopyMessageRect.sizeDelta.y);
        }
        float height1 = txtPlayerName.GetComponent<RectTransform>().rect.height / 2;
        float height2 = txtMessage.preferredHeight;
        float height3 = bottomTf.GetComponent<RectTransform>().rect.height;
        float width = parentRect.rect.width;
        // Height is half the name height, plus the wrapped message height, plus the bottom bar,
        // plus offsetY. Example: 15 + 40 + 20 - 10 = 65 for a reply.
        selfRect.sizeDelta = new Vector2(width, height1 + height2 + height3 + offsetY);
        RectTransform bottomRect = bottomTf.GetComponent<RectTransform>();
        // The bottom bar is kept 55 narrower than maxWidth.
        bottomRect.sizeDelta = new Vector2(maxWidth - 55, bottomRect.sizeDelta.y);
        this.firstLevelSpaceMessage = firstLevelSpaceMessage;
        secondLevelSpaceMessageList = secondLevelSpaceMessages;
    }

    /// <summary>
    /// Runs the same steps as the first-level setter, except for reply counting, and keeps the
    /// SubSpaceMessage for the delete callback.
    /// </summary>
    public void SetSecondLevelMessageBoardItemInfo(MessageBoardLevelType messageBoardLevelType, SubSpaceMessage secondLevelSpaceMessage, RectTransform parentRect)
    {
        if (secondLevelSpaceMessage == null)
        {
            return;
        }
        float offsetY = 0;
        switch (messageBoardLevelType)
        {
            case MessageBoardLevelType.FirstLevel:
                btnReply.gameObject.SetActive(true);
                offsetY = 0f;
                break;
            case MessageBoardLevelType.SecondLevel:
                btnReply.gameObject.SetActive(false);
                offsetY = -10f;
                break;
        }
        maxWidth = parentRect.rect.width - offsetWidth;
        Vector3 noLikeTf = btnNoLike.transform.localPosition;
        this.messageBoardLevelType = messageBoardLevelType;
        id = secondLevelSpaceMessage.id;
        userId = secondLevelSpaceMessage.userId;
        spaceId = secondLevelSpaceMessage.spaceId;
        commentId = secondLevelSpaceMessage.id;
        string text = secondLevelSpaceMessage.content;
        if (text.Contains("LeftSquareBracket"))
        {
            text = text.Replace("LeftSquareBracket", "[");
        }
        if (text.Contains("RightSquareBracket"))
        {
            text = text.Replace("RightSquareBracket", "]");
        }
        txtMessage.text = text;
        txtCopyMessage.text = text;
        Sprite iconSprite = null;
        if (userId.Equals(GameStart.CurrentUserId))
        {
            iconSprite = ToolMgr.Ins.GetPlayerIcon(GameStart.skin);
        }
        else
        {
            iconSprite = ToolMgr.Ins.GetPlayerIcon(secondLevelSpaceMessage.skinCode);
        }
        imgPlayerIcon.sprite = iconSprite;
        imgPlayerIcon.SetNativeSize();
        imgPlayerIcon.color = new Color(1, 1, 1, 1);
        imgPlayerIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
        txtPlayerName.text = secondLevelSpaceMessage.playerName;
        txtCommentTime.text = secondLevelSpaceMessage.commentTime;
        txtLikeCount.text = secondLevelSpaceMessage.likeCount;
        likeStatus = secondLevelSpaceMessage.likeStatus;
        if (likeStatus == "1")
        {
            isLike = false;
            isNoLike = false;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "2")
        {
            isLike = true;
            isNoLike = false;
            btnLike.transform.GetChild(0).localScale = Vector3.one;
            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "3")
        {
            isNoLike = true;
            isLike = false;
            btnNoLike.transform.GetChild(0).localScale = Vector3.one;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }
        if (likeStatus == "4")
        {
            isNoLike = false;
            isLike = false;
            btnNoLike.transform.GetChild(0).localScale = Vector3.zero;
            btnLike.transform.GetChild(0).localScale = Vector3.zero;
        }

        if (userId.Equals(GameStart.CurrentUserId))
        {
            btnDelete.gameObject.SetActive(true);
        }
        else
        {
            btnDelete.gameObject.SetActive(false);
        }
        
        RectTransform txtMessageRect = txtMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtMessageRect);
        RectTransform txtCopyMessageRect = txtCopyMessage.GetComponent<RectTransform>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(txtCopyMessageRect);
        if (txtMessageRect.sizeDelta.x > maxWidth)
        {
            txtMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            txtMessageRect.sizeDelta = new Vector2(maxWidth, txtMessageRect.sizeDelta.y);
            txtCopyMessage.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            txtCopyMessageRect.sizeDelta = new Vector2(maxWidth, txtCopyMessageRect.sizeDelta.y);
        }
        float height1 = txtPlayerName.GetComponent<RectTransform>().rect.height / 2;
        float height2 = txtMessage.preferredHeight;
        float height3 = bottomTf.GetComponent<RectTransform>().rect.height;
        float width = parentRect.rect.width;
        selfRect.sizeDelta = new Vector2(width, height1 + height2 + height3 + offsetY);
        RectTransform bottomRect = bottomTf.GetComponent<RectTransform>();
        bottomRect.sizeDelta = new Vector2(maxWidth - 55, bottomRect.sizeDelta.y);
        this.secondLevelSpaceMessage = secondLevelSpaceMessage;
    }

    private void GetPlayerIconCallBack(Sprite sprite)
    {
        if (imgPlayerIcon != null)
        {
        }
    }
}
