/*
 * Text-editing panel for a selected scene object: Open takes a title, the starting text and the
 * target, and confirm writes the input either into a TextCtrl slot or into an ObjectCtrl of type
 * Text. For a TextCtrl with non-empty input, the old TextPrefab child is destroyed and a new one
 * is loaded, then placed under the art root in LoadArtAssetCompletedCallBack; empty input clears
 * the slot instead. UpdateTextContent copies the selected object's 3D text into the field, and
 * OnDisable drops the target and gives control back to the local player.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MText;
using YooAsset;
using MS;

public class UISetObjTextContent : UIBase
{
    public Text txtTitle;
    public InputField inputTextContent;
    public Button btnConfirm;
    public Button btnRefresh;

    private GameObject textObj;
    /// <summary>
    /// Text from the last Open, which the refresh button puts back into the field.
    /// </summary>
    public string content;

    public GameObject currSelectedObj;

    private GameObject currSelectObj;
    private GameObject lastSelectObj;
    /// <summary>
    /// Counts how many consecutive UpdateTextContent calls for the same object have copied text.
    /// </summary>
    private int UpdateIndex;

    public override void Open(params object[] args)
    {
        base.Open(args);

        // args holds title, content and target in that order; the first two are read with
        // ToString, so they must not be null.
        UpdateCurrSelectedObj(args[0].ToString(), args[1].ToString(), args[2] as GameObject);
    }

    public void UpdateCurrSelectedObj(string title, string content, GameObject currSelectedObj)
    {
        txtTitle.text = title;
        inputTextContent.text = content;
        this.content = content;
        this.currSelectedObj = currSelectedObj;
    }

    protected override void Awake()
    {
        base.Awake();

        btnConfirm.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (currSelectedObj != null)
            {
                if (currSelectedObj.GetComponent<TextCtrl>() != null)
                {
                    // Empty input clears the slot: it hides every art child, unlinks the target,
                    // shows the add-text placeholder and stores the empty text.
                    if (string.IsNullOrEmpty(inputTextContent.text))
                    {
                        TextCtrl textCtrl = currSelectedObj.GetComponent<TextCtrl>();
                        if (textCtrl.artRootObj != null && textCtrl.artRootObj.transform.childCount > 0)
                        {
                            for (int i = 0; i < textCtrl.artRootObj.transform.childCount; i++)
                            {
                                textCtrl.artRootObj.transform.GetChild(i).gameObject.SetActive(false);
                            }
                        }
                        textCtrl.targetObj = null;
                        if (textCtrl.addTextObj != null)
                        {
                            textCtrl.addTextObj.SetActive(true);
                        }
                        textCtrl.describe = inputTextContent.text;
                    }
                    else
                    {
                        string removeChildName = "TextPrefab";
                        if (currSelectedObj.transform.Find("ArtRoot/AddArt") != null)
                        {
                            currSelectedObj.transform.Find("ArtRoot/AddArt").gameObject.SetActive(false);
                        }
                        if (currSelectedObj.transform.Find("Art") != null)
                        {
                            currSelectedObj.transform.Find("Art").gameObject.SetActive(false);
                        }

                        // The old text child is removed now, and its replacement exists only once
                        // the load callback runs.
                        if (currSelectedObj.transform.Find(removeChildName) != null)
                        {
                            Destroy(currSelectedObj.transform.Find(removeChildName).gameObject);
                        }

                        GameObject textTargetObj = currSelectedObj;
                        AssetMgr.Ins.LoadAsset<GameObject>(removeChildName, assetObj => LoadArtAssetCompletedCallBack(assetObj, textTargetObj));
                    }
                }
                // Checked after the TextCtrl branch, so an object with both components is updated
                // by both.
                if (currSelectedObj.GetComponent<ObjectCtrl>() != null)
                {
                    ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();
                    if (objectCtrl.objectType == ObjectType.Text)
                    {
                        objectCtrl.describe = inputTextContent.text;
                        objectCtrl.GetComponentInChildren<Modular3DText>().Text = inputTextContent.text;
                    }
                }
            }
        });

        btnRefresh.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            inputTextContent.text = "";
            inputTextContent.text = content;
        });
    }

    /// <summary>
    /// currSelectedObj is the object the text was confirmed for, so closing the panel during the
    /// load (OnDisable nulls the field) still places the text; a target destroyed meanwhile gets none.
    /// </summary>
    private void LoadArtAssetCompletedCallBack(UnityEngine.Object assetObj, GameObject currSelectedObj)
    {
        if (currSelectedObj == null)
        {
            return;
        }
        // textObj holds only the newest instance, and the input text is read at callback time, so
        // edits made during the load are the ones applied.
        textObj = Instantiate(assetObj as GameObject);
        textObj.name = assetObj.name;
        if (currSelectedObj.GetComponent<TextCtrl>() != null)
        {
            if (currSelectedObj.GetComponent<MeshRenderer>() != null)
            {
                currSelectedObj.GetComponent<MeshRenderer>().enabled = false;
            }
            TextCtrl textCtrl = currSelectedObj.GetComponent<TextCtrl>();
            if (textCtrl.artRootObj != null && textCtrl.artRootObj.transform.childCount > 0)
            {
                for (int i = 0; i < textCtrl.artRootObj.transform.childCount; i++)
                {
                    textCtrl.artRootObj.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            textObj.transform.parent = textCtrl.artRootObj.transform;
            textObj.transform.localPosition = Vector3.zero;
            textObj.transform.localEulerAngles = Vector3.zero;
            // Placed at the art root's origin with no rotation and scaled evenly by artScale; an
            // artScale of 2 gives a scale of (2, 2, 2).
            textObj.transform.localScale = Vector3.one * textCtrl.artScale;

            // The prefab must carry an ObjectCtrl and a Modular3DText child; it is marked as Text
            // so ObjectCtrl checks treat it as editable text.
            ObjectCtrl textObjCtrl = textObj.GetComponent<ObjectCtrl>();
            textObjCtrl.objectType = ObjectType.Text;
            textObjCtrl.describe = inputTextContent.text;
            textObj.GetComponentInChildren<Modular3DText>().Text = inputTextContent.text;
        }
        if (currSelectedObj.GetComponent<ObjectCtrl>() != null)
        {
            ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();
            if (objectCtrl.objectType == ObjectType.Text)
            {
                objectCtrl.describe = inputTextContent.text;
                objectCtrl.GetComponentInChildren<Modular3DText>().Text = inputTextContent.text;
            }
        }

        if (currSelectedObj.GetComponent<TextCtrl>() != null)
        {
            TextCtrl textCtrl = currSelectedObj.GetComponent<TextCtrl>();

            // Only a TextCtrl whose artType is Text keeps the new instance as its target.
            if (textCtrl.artType == ArtType.Text)
            {
                textCtrl.targetObj = textObj;
                textCtrl.describe = inputTextContent.text;
            }
        }
        if (currSelectedObj.GetComponent<ObjectCtrl>() != null)
        {
            ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();
            if (objectCtrl.objectType == ObjectType.Text)
            {
                objectCtrl.describe = inputTextContent.text;
            }
        }
    }

    /// <summary>
    /// Copies the object's 3D text into the field at most twice in a row for the same object:
    /// UpdateIndex goes 0 to 1 to 2, and then copying stops until a null call or a different object
    /// resets it to 0. Text is not overwritten while the field has focus, and selectObj must carry
    /// an ObjectCtrl.
    /// </summary>
    public void UpdateTextContent(GameObject selectObj)
    {
        if (selectObj == null)
        {
            UpdateIndex = 0;
            return;
        }
        currSelectObj = selectObj;
        if (lastSelectObj != null && lastSelectObj != currSelectObj)
        {
            UpdateIndex = 0;
        }
        if (UpdateIndex <= 1)
        {
            UpdateIndex += 1;
            if (selectObj.GetComponent<ObjectCtrl>().objectType == ObjectType.Text)
            {
                Modular3DText modular3DText = selectObj.GetComponentInChildren<Modular3DText>();

                if (!inputTextContent.isFocused)
                {
                    inputTextContent.text = modular3DText.Text;
                }
            }
        }
        lastSelectObj = selectObj;
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        currSelectedObj = null;

        // Ends the other-interaction state and gives the local player control again, both locally
        // and through the networked commands.
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        Transform localPlayerTrans = PlayerRolesMaster.Ins.localPlayer;
        if (localPlayerTrans != null
            && localPlayerTrans.GetComponent<MirrorPlayer>() != null)
        {
            MirrorPlayer localPlayer = localPlayerTrans.GetComponent<MirrorPlayer>();
            localPlayer.CmdSetOtherInteracBool(false);
            localPlayer.CmdSetCanCtrlUserBool(true);
        }
    }
}
