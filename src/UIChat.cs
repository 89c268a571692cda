/*
 * Runs the chat panel: it sends a message on button press, or when the input field finishes
 * editing by Enter or Submit, toggles the emoji and file-send windows, and slides the chat window.
 * On Awake a coroutine builds one emoji button per sprite in the game manager's list. It
 * instantiates the item prefab from the asset manager's cache or, when the prefab is missing
 * there, loads it asynchronously and caches it. emojiItemsDict, keyed by sprite name, keeps a
 * sprite from getting a second button. SwitchChatWin flips isOpenChatWin and tells the main UI
 * whether to show its top-right buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AYellowpaper.SerializedCollections;
using DG.Tweening;
using MS;
using NWH.Common.SceneManagement;
using TriLibCore.General;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class UIChat : UIBase
{
    public Text chatHistory;
    public Scrollbar scrollbar;
    public InputField chatMessage;
    public Button btnSendMessage;
    public Button btnSendEmoji;
    public Button btnSendFile;
    public Transform container;
    public Transform chatWinTf;
    /// <summary>
    /// True when SwitchChatWin last moved the window to local x 500 (or before any move); when
    /// true, the next call moves it to x 0.
    /// </summary>
    public bool isOpenChatWin = true;

    /// <summary>
    /// Current slide tween, killed before a new one starts so two moves never fight over the
    /// position.
    /// </summary>
    Tween tweenChatWin;

    public GameObject emojiWinObj;
    public Transform emojiContent;
    /// <summary>
    /// Emoji button objects keyed by sprite name; filled by IECreateEmojiItemsUI and checked so a
    /// sprite is not built twice.
    /// </summary>
    public SerializedDictionary<string, GameObject> emojiItemsDict = new SerializedDictionary<string, GameObject>();


    public GameObject sendFileWinObj;

    protected override void Awake()
    {
        base.Awake();

        chatMessage.onEndEdit.AddListener(OnEndEdit);
        btnSendMessage.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            SendChatMessage.Ins.SendMessage();
        });

        btnSendEmoji.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // Opening also makes the window the last sibling so it draws on top of the other
            // children of its parent.
            if (!emojiWinObj.activeSelf)
            {
                emojiWinObj.SetActive(true);
                emojiWinObj.transform.SetAsLastSibling();
            }
            else
            {
                emojiWinObj.SetActive(false);
            }
        });

        btnSendFile.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            if (!sendFileWinObj.activeSelf)
            {
                sendFileWinObj.SetActive(true);
                sendFileWinObj.transform.SetAsLastSibling();
            }
            else
            {
                sendFileWinObj.SetActive(false);
            }

        });

        CreateEmojiItemsUI();
    }

    void CreateEmojiItemsUI()
    {
        if (GameMgr.Ins.emojiSpritesList.Count == 0)
        {
            return;
        }
        // The coroutine is started by method name, so renaming IECreateEmojiItemsUI requires
        // changing this string.
        StartCoroutine("IECreateEmojiItemsUI");
    }

    IEnumerator IECreateEmojiItemsUI()
    {
        // Waits 0.01 s so the items are built after Awake has returned.
        yield return new WaitForSeconds(0.01f);

        var spriteList = GameMgr.Ins.emojiSpritesList;
        string assetName = "EmojiItem";
        Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;

        for (int i = 0; i < spriteList.Count; i++)
        {
            // A sprite whose name is already a key is skipped, so duplicate names in the list
            // yield one button.
            if (!emojiItemsDict.ContainsKey(spriteList[i].name))
            {
                GameObject emojiItemsObj = null;
                if (dict.ContainsKey(assetName))
                {
                    emojiItemsObj = Instantiate(dict[assetName] as GameObject);
                    emojiItemsObj.name = assetName;
                }
                else
                {
                    //资源正在加载或者没有准备好时，异步加载依赖资源
                    AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(assetName);
                    // Waits for the async load; the prefab is then cached unless another loader
                    // added it meanwhile, so later iterations take the cache path.
                    yield return handle;

                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(assetName, handle.AssetObject);
                    }
                    emojiItemsObj = Instantiate(handle.AssetObject as GameObject);
                    emojiItemsObj.name = handle.AssetObject.name;
                }

                // Passing false keeps the item's local placement instead of its world placement;
                // scale is then forced to one.
                emojiItemsObj.transform.SetParent(emojiContent.transform, false);
                emojiItemsObj.transform.localScale = Vector3.one;

                EmojiItem emojiItem = emojiItemsObj.GetComponent<EmojiItem>();
                // The display name stays empty when the emoji config has no entry for the sprite.
                string emojiName = "";
                if (GameMgr.Ins.emojiConfigDict.ContainsKey(spriteList[i].name))
                {
                    emojiName = GameMgr.Ins.emojiConfigDict[spriteList[i].name];
                }
                emojiItem.SetEmojiItemInfo(spriteList[i], spriteList[i].name, emojiName, chatMessage);

                emojiItemsDict.Add(spriteList[i].name, emojiItemsObj);
            }
        }
    }




    public override void FocusIn()
    {
        base.FocusIn();
    }

    public void OnEndEdit(string input)
    {
        // onEndEdit also fires when focus is lost, so the key checks send only when editing ended
        // with Enter, keypad Enter or Submit in this frame.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetButtonDown("Submit"))
        {
            SendChatMessage.Ins.SendMessage();
        }
    }

    public void SwitchChatWin()
    {
        if (tweenChatWin != null)
        {
            // Passing false kills without completing, so the new slide starts from wherever the
            // old one stopped.
            tweenChatWin.Kill(false);
        }
        if (isOpenChatWin)
        {
            // Slides to local x 0 over 0.3 s with an overshooting ease and hides the main UI's
            // message reminder if it is showing.
            tweenChatWin = chatWinTf.transform.DOLocalMoveX(0, 0.3f, false).SetEase(Ease.OutBack);
            if (MS.SingletonMono<UIMgr>.Ins.GetUI<UIMain>().imgMessageReminder.gameObject.activeSelf)
            {
                MS.SingletonMono<UIMgr>.Ins.GetUI<UIMain>().imgMessageReminder.gameObject.SetActive(false);
            }
            isOpenChatWin = false;
        }
        else
        {
            // The emoji window is closed before the panel slides to x 500.
            emojiWinObj.SetActive(false);
            tweenChatWin = chatWinTf.transform.DOLocalMoveX(500, 0.3f, false).SetEase(Ease.OutBack);
            isOpenChatWin = true;
        }

        MS.SingletonMono<UIMgr>.Ins.GetUI<UIMain>().ShowOrHideRightTopBtns(isOpenChatWin);
    }
}
