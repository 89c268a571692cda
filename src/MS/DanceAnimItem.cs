/*
 * Makes one dance toggle in the list play that dance on the local player. Turning the toggle on
 * plays the click sound and shows a tip if the player is flying or seated. It then silently does
 * nothing if the player isn't grounded. Otherwise it locks the toggle group on and plays the
 * dance, passing the previously played dance's name. Turning the toggle off only plays the sound.
 */
using UnityEngine;
using UnityEngine.UI;
using YooAsset;


namespace MS
{
    public class DanceAnimItem : MonoBehaviour
    {
        private Toggle togglePlayDanceAnim;
        private Text textDanceName;
        private void Awake()
        {
            togglePlayDanceAnim =  GetComponent<Toggle>();
            // The dance name is read from the second child, which must carry a Text.
            textDanceName = transform.GetChild(1).GetComponent<Text>();

            togglePlayDanceAnim.onValueChanged.AddListener((bool isOn) =>
            {
                AudioMgr.Ins.PlayClickAudio("Click", false);

                MirrorPlayer mirrorPlayer = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();

                //如果是飞行模式
                if (mirrorPlayer.currPlayerState=="Fly")
                {
                    //UI文字提示
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "Fly mode cannot dance, please switch to walking mode and try again.");
                    return;
                }
                else if (mirrorPlayer.isSitDown)
                {
                    //坐姿时不能跳舞
                    SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "You are currently in a seated state. Please switch to a standing state and try again.");
                    return;
                }

                if (!PlayerRolesMaster.Ins.localPlayer.GetComponent<NetPlayerControl>().m_isGrounded)
                {
                     return;
                }

                if (isOn)
                {

                    string lastDanceAnim = "";
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIPlayDanceAnim>() != null)
                    {
                        //锁定Toggle开关
                        SingletonMono<UIMgr>.Ins.GetUI<UIPlayDanceAnim>().toggleGroup.allowSwitchOff = false;
                        lastDanceAnim = SingletonMono<UIMgr>.Ins.GetUI<UIPlayDanceAnim>().lastDanceAnimName;
                    }

                    // lastDanceAnim stays empty when UIPlayDanceAnim isn't open. This toggle's
                    // label is then stored as the previous dance for the next call.
                    PlayerRolesMaster.Ins.localPlayer.GetComponent<NetPlayerControl>().PlayDanceAnim(lastDanceAnim, textDanceName.text);
                    SingletonMono<UIMgr>.Ins.GetUI<UIPlayDanceAnim>().lastDanceAnimName = textDanceName.text;
                }
            });
        }
    }
}
