/*
 * Dialog for a photo booth's description. Open takes the ObjectCtrl and a PlayMapsMode, then shows
 * either an editable input or read-only text, filled from photoBoothDescribe or, when that is
 * empty, from the object's describe. Confirming copies the input text back into the ObjectCtrl's
 * photoBoothDescribe and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class UIPhotoBoothDescribe : UIBase
{
    public Button btnClose;
    public InputField inputPhotoBoothDescribe;
    public Button btnConform;
    public ObjectCtrl objectCtrl;
    public GameObject setDescribeObj;
    public GameObject browseDescribeObj;
    public Text txtBrowseDescribe;

    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() => {
            AudioMgr.Ins.PlayClickAudio("Close", false);
            Close();
        });
        btnConform.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            // The typed text is stored as is, including an empty string.
            objectCtrl.photoBoothDescribe = inputPhotoBoothDescribe.text;
            Close();
        });
    }

    public override void Open(params object[] args)
    {
        base.Open(args);

        // Registers this dialog's input fields in UIMgr's shared list and skips any already there,
        // so reopening the dialog adds no duplicates.
        InputField[] inputFields = GetComponentsInChildren<InputField>();
        if(inputFields.Length>0)
        {
            for(int i = 0; i < inputFields.Length; i++)
            {
                if (!UIMgr.Ins.inputFieldsList.Contains(inputFields[i]))
                {
                    UIMgr.Ins.inputFieldsList.Add(inputFields[i]);
                }
            }
        }

        // args must hold the ObjectCtrl at index 0 and a PlayMapsMode at index 1.
        objectCtrl = args[0] as ObjectCtrl;
        PlayMapsMode playMapsMode = (PlayMapsMode)args[1];

        // Run mode always shows the read-only view.
        if(playMapsMode == PlayMapsMode.Run)
        {
            setDescribeObj.SetActive(false);
            browseDescribeObj.SetActive(true);

            if (!string.IsNullOrEmpty(objectCtrl.photoBoothDescribe))
            {
                txtBrowseDescribe.text = objectCtrl.photoBoothDescribe;
            }
            else
            {
                txtBrowseDescribe.text = objectCtrl.describe;
            }
        }

        // Modes other than Run and Edit change neither panel, so the visibility from the previous
        // opening stays.
        if (playMapsMode == PlayMapsMode.Edit)
        {
            // In Edit mode the text is editable when the current user owns the object or, failing
            // that, when the object has any non-empty authorID. Otherwise it falls back to the
            // read-only view.
            if(!string.IsNullOrEmpty(objectCtrl.userID) && objectCtrl.userID.Equals(GameStart.CurrentUserId))
            {
                setDescribeObj.SetActive(true);
                browseDescribeObj.SetActive(false);
                if (!string.IsNullOrEmpty(objectCtrl.photoBoothDescribe))
                {
                    inputPhotoBoothDescribe.text = objectCtrl.photoBoothDescribe;
                }
                else
                {
                    inputPhotoBoothDescribe.text = objectCtrl.describe;
                }
            }
            else if(!string.IsNullOrEmpty(objectCtrl.authorID))
            {
                setDescribeObj.SetActive(true);
                browseDescribeObj.SetActive(false);
                if (!string.IsNullOrEmpty(objectCtrl.photoBoothDescribe))
                {
                    inputPhotoBoothDescribe.text = objectCtrl.photoBoothDescribe;
                }
                else
                {
                    inputPhotoBoothDescribe.text = objectCtrl.describe;
                }
            }
            else
            {
                setDescribeObj.SetActive(false);
                browseDescribeObj.SetActive(true);
                if (!string.IsNullOrEmpty(objectCtrl.photoBoothDescribe))
                {
                    txtBrowseDescribe.text = objectCtrl.photoBoothDescribe;
                }
                else
                {
                    txtBrowseDescribe.text = objectCtrl.describe;
                }
            }
        }
    }
}
