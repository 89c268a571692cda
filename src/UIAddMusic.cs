/*
 * Declares a plain address record of string fields and a music panel whose Awake wires its
 * buttons: close plays the Close sound and shuts the panel, while add plays only the Click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class AddressModel
{
    public string guid;
    public string country;
    public string city;
    public string street;
    public string mobilePhone;
    public string name;
    public string postcode;
    public string state;
}

public class UIAddMusic : UIBase
{
    public Button btnClose;

    public Button btnAddMusic;

    public MusicsListContent musicsListContent;

    public PlayListContent playListContent;

    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close", false);
            Close();
        });
        btnAddMusic.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
        });
    }
}
