/*
 * Shows the disconnection message passed to SetNetworkDisconnectionTips and offers one button that
 * quits the application; Application.Quit does nothing inside the Unity editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 网络断开连接面板
    /// </summary>
    public class NetworkDisconnectionPanel : MonoBehaviour
    {
        [SerializeField] Button mExitGame;
        [SerializeField] Text mTips;
        public static NetworkDisconnectionPanel instance;
        void Awake()
        {
            instance = this;
        }

        public void SetNetworkDisconnectionTips(string tips)
        {
            mTips.text = tips;
        }

        void Start()
        {
            mExitGame.onClick.AddListener(() =>
            {
                Application.Quit();
            });
        }
    }
}
