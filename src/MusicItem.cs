/*
 * Drives one selectable row in a music list. It shows the name and length from a MusicModel, and
 * its isSelected field mirrors the toggle for whoever reads the rows.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class MusicItem : MonoBehaviour
{
    public MusicModel musicModel = new MusicModel();
    public string musicId;
    public Toggle toggleSelect;
    public Text txtMusicName;
    public Text txtMusicLength;
    public bool isSelected;

    private void Awake()
    {
        // Each change plays the click sound, and isSelected simply copies the new toggle value.
        toggleSelect.onValueChanged.AddListener((isOn) =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            if (isOn)
            {
                isSelected = true;
            }
            else
            {
                isSelected = false;
            }
        });
    }
    
    public void SetMusicItemInfo(MusicModel musicModel)
    {
        this.musicModel = musicModel;
        musicId = musicModel.MusicId;
        txtMusicName.text = musicModel.MusicName;
        txtMusicLength.text = musicModel.MusicLength;
    }
}
