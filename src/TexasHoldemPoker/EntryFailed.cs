/*
 * Popup shown when entering a room fails. Tips writes its message, and the confirm button tears
 * down the room screens, disposes the poker room, shows seat selection and switches to that
 * screen's background music.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class EntryFailed : MonoBehaviour
    {
        [SerializeField]
        private Button mEnsureBtn = null;

        [SerializeField]
        private Text mText = null;

        public static EntryFailed instance;

        public string Tips
        {
            set
            {
                mText.text = value;
            }
        }

        private void Awake()
        {
            instance = this;
        }
        // Start is called before the first frame update
        void Start()
        {
            mEnsureBtn.onClick.AddListener(() =>
            {
                // The room panels and this popup close first and the room is disposed. Only then
                // does seat selection open and its music start, so the new screen comes up after
                // the room is gone.
                GameUIManage.DisPanel(PanelName.LoadingPanel);
                GameUIManage.DisPanel(PanelName.GameBasePanel);
                GameUIManage.DisPanel(PanelName.EntryFailed);
                TexasPokerRoom.instance.DisTexasPokerRoom();
                GameUIManage.ShowUIPanel(PanelName.SelectChairPanel);
                GameMusicSystem.instance.PlayMusic(GameMusic.BGMuice, GameMusicConfig.GetGameBGMusic(PanelName.SelectChairPanel));

            });
        }
    }
}
