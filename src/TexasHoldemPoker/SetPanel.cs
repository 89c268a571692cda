/*
 * Drives the settings panel: toggles for vibration, always-visible chips, music, sound and voice,
 * plus three volume sliders. Each control edits the local Backgroud copy mSet and sends the whole
 * object through RequestUpdateSet. The toggle indicators are redrawn only when InitSet is
 * assigned, and they read GameInfoManager.SetResp rather than mSet. OnEnable loads the sliders
 * from SetResp without firing their change callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    public class SetPanel : MonoBehaviour
    {
        [SerializeField]private RectTransform mSetPanel;
        [SerializeField]private Button mClosePanel;
        [SerializeField]private Button mVibrate;
        [SerializeField]private Button mChipsAlwaysApera;
        [SerializeField]private Button mMusic;
        [SerializeField]private Button mSound;
        [SerializeField]private Button mVoice;
        [SerializeField] private Slider mMusicSlider;
        [SerializeField] private Slider mSoundSlider;
        [SerializeField] private Slider mVoiceSlider;

        public static SetPanel instance;
        /// <summary>
        /// The settings object that is sent on every change; each toggle flips one field of it, so
        /// until InitSet supplies a value the flips start from a default-constructed object.
        /// </summary>
        private Backgroud mSet = new Backgroud();
        public Backgroud InitSet { 
            set 
            {
                mSet = value;
                // Child 0 of each button is its on-indicator, shown from the stored SetResp value
                // rather than from the assigned value.
                mVibrate.transform.GetChild(0).gameObject.SetActive(GameInfoConfig.GetBool(GameInfoManager.SetResp.Backgroud.Vibrate));
                mChipsAlwaysApera.transform.GetChild(0).gameObject.SetActive(GameInfoConfig.GetBool(GameInfoManager.SetResp.Backgroud.ChipsAlwaysApera));
                mMusic.transform.GetChild(0).gameObject.SetActive(GameInfoConfig.GetBool(GameInfoManager.SetResp.Backgroud.Music));
                mSound.transform.GetChild(0).gameObject.SetActive(GameInfoConfig.GetBool(GameInfoManager.SetResp.Backgroud.Sound));
                mVoice.transform.GetChild(0).gameObject.SetActive(GameInfoConfig.GetBool(GameInfoManager.SetResp.Backgroud.Voice));
            }
        }
        private void OnEnable()
        {
            // SetValueWithoutNotify restores the saved levels without invoking the sliders' change
            // callbacks.
            mMusicSlider.SetValueWithoutNotify(GameInfoManager.SetResp.Backgroud.MusicNumber);
            mSoundSlider.SetValueWithoutNotify(GameInfoManager.SetResp.Backgroud.SoundNumber);
            mVoiceSlider.SetValueWithoutNotify(GameInfoManager.SetResp.Backgroud.VoiceNumber);
            GameMusicSystem.instance.UpdateAllAudioSourceVolume();
        }
        private void Awake()
        {
            instance = this;
        }
        private void Start()
        {
            mClosePanel.onClick.AddListener(()=>
            {
                GameUIManage.DisPanel(PanelName.Set);
            });
            mVibrate.onClick.AddListener(()=>
            {
                // The toggle turns the stored string into a bool, negates it and turns it back
                // into a string, then sends the full settings; the indicator itself is not changed
                // here.
                mSet.Vibrate = GameInfoConfig.GetBoolString(!GameInfoConfig.GetBool(mSet.Vibrate));
                MessageSendScript.RequestUpdateSet(mSet);
            });
            mChipsAlwaysApera.onClick.AddListener(()=>
            {
                mSet.ChipsAlwaysApera = GameInfoConfig.GetBoolString(!GameInfoConfig.GetBool(mSet.ChipsAlwaysApera));
                MessageSendScript.RequestUpdateSet(mSet);
            });
            mMusic.onClick.AddListener(() =>
            {
                mSet.Music = GameInfoConfig.GetBoolString(!GameInfoConfig.GetBool(mSet.Music));
                MessageSendScript.RequestUpdateSet(mSet);
            });
            mSound.onClick.AddListener(() =>
            {
                mSet.Sound = GameInfoConfig.GetBoolString(!GameInfoConfig.GetBool(mSet.Sound));
                MessageSendScript.RequestUpdateSet(mSet);
            });
            mVoice.onClick.AddListener(()=>
            {
                mSet.Voice = GameInfoConfig.GetBoolString(!GameInfoConfig.GetBool(mSet.Voice));
                MessageSendScript.RequestUpdateSet(mSet);
            });
        }

        public void UpdateMusicSlider(Slider _slider)
        {
            // The slider value is truncated toward zero, so 42.9 becomes 42, and the full settings
            // are sent on each call.
            mSet.MusicNumber = (int)_slider.value;
            MessageSendScript.RequestUpdateSet(mSet);
        }

        public void UpdateSoundSlider(Slider _slider)
        {
            mSet.SoundNumber = (int)_slider.value;
            MessageSendScript.RequestUpdateSet(mSet);
        }

        public void UpdateVoiceSlider(Slider _slider)
        {
            mSet.VoiceNumber = (int)_slider.value;
            MessageSendScript.RequestUpdateSet(mSet);
        }
    }
}
