/*
 * Plays a loading animation while the Texas Hold'em room loads, then joins it. Each enable
 * restarts the LoadTexasPoker clip, hides seat selection and starts LoadRoom without awaiting it.
 * Update freezes the clip on its last frame, and a join error freezes it early and shows
 * EntryFailed with the message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Threading.Tasks;
namespace TexasHoldemPoker
{
    public class LoadingPanel : MonoBehaviour
    {
        /// <summary>
        /// 加载让动画
        /// </summary>
        [SerializeField] Animator mAnimator;
        public static LoadingPanel instance;
        void Awake()
        {
            instance = this;
        }

        private void OnEnable()
        {
            mAnimator.Play("LoadTexasPoker");
            mAnimator.speed = 1;

            GameUIManage.DisPanel(PanelName.SelectChairPanel);
            
            // The task is discarded, so any exception from LoadRoom stays inside the task and does
            // not reach OnEnable.
            _ = LoadRoom();
        }

        /// <summary>
        /// 更新加载让动画
        /// </summary>
        public void Update()
        {
            // normalizedTime reaches 1 at the end of one play of the clip; speed 0 then holds the
            // final frame.
            if (mAnimator.GetCurrentAnimatorStateInfo(0).IsName("LoadTexasPoker") && mAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                mAnimator.speed = 0;
            }
        }

        /// <summary>
        /// 加入德州房间失败
        /// </summary>
        public void JoinTexasPokerRoomError(string _tips)
        {
            mAnimator.speed = 0;

            GameUIManage.ShowUIPanel(PanelName.EntryFailed);
            EntryFailed.instance.Tips = _tips;
        }

        public async Task LoadRoom()
        {
            Debugger.Log("加载房间");
            await TexasPokerRoom.instance.LoadTexasPokerRoom();
            GameInfoManager.JoinTexasPokerRoomID = App.instance.mRoomId;
            MessageSendScript.SendData(GameInfoConfig.PlayerInfo);
        }
    }
}
