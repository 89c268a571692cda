/*
 * A spectator confirmation panel. On confirm it writes the local PlayerInfo with chair 0 and
 * WatchCardGame "yes", opens the loading panel and closes itself. It mirrors the seated join in
 * SelectChairPanel, which uses the chosen chair and "no".
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class WatchGamePanel : MonoBehaviour
    {
        [SerializeField] private Button mEnsureBtn;
        public static WatchGamePanel instance;
        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            mEnsureBtn.onClick.AddListener(() => {
                GameInfoConfig.PlayerInfo = new PlayerInfo()
                {
                    UserId = App.instance.UserId,
                    NikeName = App.instance.NikeName,
                    PlayerModel = GameInfoManager.PlayerModel,
                    PlayerAvatar = GameInfoManager.PlayerAvatar,
                    PlayerJson = GameInfoManager.PlayerJsonInfo,
                    PlayerChair = 0,
                    PlayerAction = 1,
                    WatchCardGame = "yes"
                };
                // PlayerInfo is written before loading opens, so anything that reads it during
                // loading sees the spectator entry.
                GameUIManage.ShowUIPanel(PanelName.LoadingPanel);
                GameUIManage.DisPanel(PanelName.WatchGamePanel);
            });
        }
    }
}
