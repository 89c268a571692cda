/*
 * A music row in a space's playlist that shows the index, name and length. When its toggle in the
 * shared group is switched on, it stores the space's chosen background music in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class SpacePlayItem : MonoBehaviour
{
    public string musicId;
    public string spaceId;

    public Toggle toggleSelect1;
    public Toggle toggleSelect2;
    public Text textMusicIndex;
    public Text textMusicName;
    public Text textMusicLength;

    public MusicModel musicModel;
    public void SetSpacePlayItemInfo(int musicIndex, string spaceId, MusicModel musicModel, ToggleGroup toggleGroup)
    {
        // A null model leaves the row unfilled, and its toggle gets no listener.
        if (musicModel == null)
        {
            return;
        }
        textMusicIndex.text = musicIndex.ToString();
        this.spaceId = spaceId;
        musicId = musicModel.MusicId;
        textMusicName.text = musicModel.MusicName;
        textMusicLength.text = musicModel.MusicLength;
        toggleSelect1.group = toggleGroup;

        toggleSelect1.onValueChanged.AddListener((isOn) =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            if (isOn)
            {
                string musicExtensionsStr = musicModel.MusicExtensions;
                // For spaceId "s1", musicId "m2" and extension "mp3", the stored value is
                // "s1_m2_mp3". Switching the toggle off restores startBGMInfo, and the second
                // toggle mirrors the first in both cases.
                string currSpaceBGMInfoStr = this.spaceId + "_" + musicId + "_" + musicExtensionsStr;
                PlayerPrefs.SetString(LocalData.currSpaceBGMInfoPre, currSpaceBGMInfoStr);
            }
            else
            {
                PlayerPrefs.SetString(LocalData.currSpaceBGMInfoPre, LocalData.startBGMInfo);
            }
            toggleSelect2.isOn = isOn;
        });
    }
}
