/*
 * Edits the stored settings. Open copies settingData into the toggle, slider and three dropdowns.
 * Update then copies the controls back into the same object and calls Refresh on it at most every
 * 0.2 s of real time. Close saves storage, and the volume slider is interactable only while the
 * audio toggle is on.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UIConfig : UIBase
{
    public Toggle audioOpen;
    public Slider audioVolume;
    public Dropdown screenLevel;
    public Dropdown frameLevel;
    public Dropdown qualityLevel;
    /// <summary>
    /// Null until Open, so Update writes nothing before the window is opened.
    /// </summary>
    private SettingData data;
    private float tempTime;

    protected override void Awake()
    {
        base.Awake();
        //添加监听处理
        audioOpen.onValueChanged.AddListener(RefreshByToggle);
    }

    private void Update()
    {
        // Uses real time, so the throttle works even with a time scale of 0; after a write at 3.0
        // s, the next one happens on the first frame past 3.2 s.
        if (tempTime + 0.2f < Time.realtimeSinceStartup)
        {
            tempTime = Time.realtimeSinceStartup;
            if (data != null)
            {
                //数据双向绑定赋值
                data.audioOpen = audioOpen.isOn;
                data.audioVolume = audioVolume.value;
                // Dropdown indices are cast straight to the enums, so option order must match enum
                // value order.
                data.resolutionLevel = (ResolutionLevel)screenLevel.value;
                data.frameLevel = (FrameLevel)frameLevel.value;
                data.qualityLevel = (QualityLevel)qualityLevel.value;
                data.Refresh();
            }
        }
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        //获取数据
        data = StorageMgr.Ins.Data.settingData;
        //赋值
        audioOpen.isOn = data.audioOpen;
        audioVolume.value = data.audioVolume;
        screenLevel.value = (int)data.resolutionLevel;
        frameLevel.value = (int)data.frameLevel;
        qualityLevel.value = (int)data.qualityLevel;
        // Called directly because setting isOn to its current value does not raise onValueChanged.
        RefreshByToggle(false);
    }

    public override void Close()
    {
        base.Close();
        //保存
        StorageMgr.Ins.Save();
    }
    
    private void RefreshByToggle(bool test = false)
    {
        audioVolume.interactable = audioOpen.isOn;
    }
}
