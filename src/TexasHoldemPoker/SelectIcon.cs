/*
 * Shows an occupied seat's nickname, chip count and avatar in seat selection. OnEnable resets the
 * texts to blank white each time the icon is activated. SelectChip fills the texts only while the
 * object is active. UpdateTextColor turns them yellow for the local player.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class SelectIcon : MonoBehaviour
    {
        [SerializeField] private Text mNikeName;
        [SerializeField] private Text mChipNumber;
        [SerializeField] private GameObject mChipinfo;
        [SerializeField] private Image mPlayerAvatar;

        private void OnEnable()
        {
            mNikeName.text = string.Empty;
            mChipNumber.text = string.Empty;
            mNikeName.color = Color.white;
            mChipNumber.color = Color.white;
        }

        public void UpdateTextColor(string id)
        {
            // Colours only ever turn yellow here. They go back to white only through OnEnable.
            if (id == GameInfoManager.PlayerId)
            {
                mNikeName.color = Color.yellow;
                mChipNumber.color = Color.yellow;
            }
        }

        public void SelectChip(string _nikename, string _chipNumber, string _Avatar)
        {
            // An inactive icon ignores the update, so callers must activate it before calling.
            if (!gameObject.activeSelf)
            {
                return;
            }
            mNikeName.text = _nikename;
            mChipNumber.text = _chipNumber;
            // A chip text of exactly "0" hides the chip block. An empty string still shows it.
            if (_chipNumber == "0")
            {
                mChipinfo.SetActive(false);
            }
            else
            {
                mChipinfo.SetActive(true);
            }

            // An empty avatar URL leaves the previous avatar image in place.
            if (_Avatar != string.Empty)
            {
                LoadGameObjectManager.LoadImageFromUrl(mPlayerAvatar, _Avatar);
            }
        }
    }
}
