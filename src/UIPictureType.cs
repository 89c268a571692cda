/*
 * Picture type picker: when a toggle switches on, its name is parsed into pictureTyp, and confirm
 * writes the matching string into LocalData.currSelectedArtPictType and closes.
 */
using UnityEngine;
using UnityEngine.UI;

using MS;

public class UIPictureType : UIBase
{
    public Toggle[] toggles;
    public Button btnConfirm;

    public PictureType pictureTyp;

    protected override void Awake()
    {
        base.Awake();


        for (int i = 0; i < toggles.Length; i++)
        {
            int temp = i;
            toggles[i].onValueChanged.AddListener((isOn) =>
            {
                // The sound plays on every change, including a toggle being switched off by its
                // group.
                AudioMgr.Ins.PlayClickAudio("Click");

                if (isOn && toggles[temp].isOn)
                {
                    // Toggle names must look like "X_<PictureType name>". The part after the first
                    // underscore is parsed as the enum value.
                    var tempSplit = toggles[temp].name.Split('_');
                    // For example a toggle named "Tog_NFTPicture" gives PictureType.NFTPicture; a
                    // name part that matches no member makes Enum.Parse throw.
                    pictureTyp = (PictureType)System.Enum.Parse(typeof(PictureType), tempSplit[1]);
                }

            });
        }

        btnConfirm.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            // Until a toggle is switched on, pictureTyp holds the enum's default value 0, and any
            // member not listed here leaves the LocalData field unchanged.
            switch (pictureTyp)
            {
                case PictureType.LocalPicture:
                    LocalData.currSelectedArtPictType = "LocalPicture";
                    break;
                case PictureType.NFTPicture:
                    LocalData.currSelectedArtPictType = "NFTPicture";
                    break;
            }

            Close();
        });


    }
}
