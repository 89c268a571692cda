/*
 * Holds the saved game settings: a table of numeric test values keyed by an enum, and the player's
 * audio, resolution, quality, frame rate and language choices. Constructors fill in defaults.
 * Refresh applies the settings by setting the target frame rate, then the screen resolution,
 * quality and audio mixer volumes in that order. Volume is pushed only once a mixer loaded through
 * the storage manager is available.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class StorageData
{
    public TestValueData testData;// 数值测试面板相关数据
    public SettingData settingData; // 设置相关参数

    public StorageData()
    {
        testData = new TestValueData();
        settingData = new SettingData();
    }
}

/// <summary>
/// 存储数值测试面板数据
/// </summary>
public class TestValueData
{
    //参数枚举、值
    public Dictionary<TestType, TestData> testDict;
    /// <summary>
    /// 获取特定数值
    /// </summary>
    /// <param name="testValue"></param>
    /// <returns></returns>
    public float GetValue(TestType testValue)
    {
        // Missing types return -1 instead of throwing.
        if (testDict.ContainsKey(testValue))
        {
            return testDict[testValue].value;
        }
        else
        {
            return -1;
        }
    }
    /// <summary>
    /// 设置特定数值
    /// </summary>
    /// <param name="testData"></param>
    public void SetValue(TestData testData)
    {
        // Replaces the whole TestData object for an existing type, otherwise adds it.
        if (testDict.ContainsKey(testData.type))
        {
            testDict[testData.type] = testData;
        }
        else
        {
            testDict.Add(testData.type, testData);
        }
    }
    public TestValueData()
    {
        testDict = new Dictionary<TestType, TestData>();
        // Seeds two types with 1 so GetValue finds them from the start.
        SetValue(new TestData(TestType.HardwareMoveSpeed, 1));
        SetValue(new TestData(TestType.RotateSpeed, 1));
    }
}

/// <summary>
/// 存储设置相关参数
/// </summary>
public class SettingData
{
    public bool audioOpen;
    public float audioVolume;
    public float volumeMaster;
    public float volumeMusic;
    public float volumeSound;

    /// <summary>
    /// 获取分辨率选项中对应的分辨率
    /// </summary>
    public Vector2Int Resolution
    {
        get
        {
            Resolution[] allResolution = Screen.resolutions;
            // The last entry of Screen.resolutions gives the size used for the full screen option.
            Resolution resolution = allResolution[allResolution.Length - 1];


            switch (resolutionLevel)
            {
                case ResolutionLevel.L_Full_Screen:
                    return new Vector2Int(resolution.width, resolution.height);
                case ResolutionLevel.L_1280x720:
                    return new Vector2Int(1280, 720);
                case ResolutionLevel.L_1920x1080:
                    return new Vector2Int(1920, 1080);
                case ResolutionLevel.L_2560x1440:
                    return new Vector2Int(2560, 1440);
                case ResolutionLevel.L_3840x2160:
                    return new Vector2Int(3840, 2160);
            }

            // Any level not listed above falls back to 800 by 800.
            return new Vector2Int(800, 800);
        }
    }
    /// <summary>
    /// 分辨率
    /// </summary>
    public ResolutionLevel resolutionLevel;
    /// <summary>
    /// 画面质量选项
    /// </summary>
    public QualityLevel qualityLevel;
    /// <summary>
    /// 帧率选项
    /// </summary>
    public FrameLevel frameLevel;
    /// <summary>
    /// 语言选项
    /// </summary>
    public LanguageType language;

    //创建游戏数据时初始屏幕默认情况,底线
    public SettingData()
    {
        audioOpen = true;
        audioVolume = 1;

        volumeMaster = 0.8f;
        volumeMusic = 0.8f;
        volumeSound = 0.8f;

        resolutionLevel = ResolutionLevel.L_Full_Screen;
        qualityLevel = QualityLevel.Middle;
        frameLevel = FrameLevel.L60;
        language = LanguageType.English;
    }

    //刷新整个游戏的设置,最外层
    public void Refresh()
    {
        // The enum's numeric value picks a multiple of 30: value 0 gives 30, value 1 gives 60,
        // value 3 gives 120.
        Application.targetFrameRate = ((int)frameLevel + 1) * 30;
        RefreshScreen();
        RefreshQuality();
        RefreshVolume();
    }

    //刷新屏幕分辨率
    public void RefreshScreen()
    {
        //刷新屏幕
        Vector2Int resolution = Resolution;
        //设置屏幕分辨率(横向分辨率，纵向分辨率，是否使用全屏显示)
        //控制分辨率
        Screen.SetResolution(resolution.x, resolution.y, resolutionLevel == ResolutionLevel.L_Full_Screen);
    }

    /// <summary>
    /// 刷新各种画面质量
    /// </summary>
    public void RefreshQuality()
    {
    }

    /// <summary>
    /// 声音设置
    /// </summary>
    public async void RefreshVolume()
    {
        // Being async void, this cannot be awaited, so Refresh returns before the volumes are
        // applied.
        MS.StorageMgr.Ins.LoadAudioMixer();
        // Polls every millisecond until the mixer is set; the mixer values are only written after
        // that.
        while (MS.StorageMgr.Ins.AudioMixer == null)
        {
            await System.Threading.Tasks.Task.Delay(1);
        }
        AudioMixer audioMixer = MS.StorageMgr.Ins.AudioMixer;
        audioMixer.SetFloat("MasterVolume", ConvertVolume(volumeMaster));
        audioMixer.SetFloat("MusicVolume", ConvertVolume(volumeMusic));
        audioMixer.SetFloat("SoundVolume", ConvertVolume(volumeSound));

        MS.AudioMgr.Ins.Open = audioOpen;

    }
    float ConvertVolume(float volume)
    {
        // Linear map from 0..1 onto -40..0: 1 gives 0, the default 0.8 gives -8, and 0 gives -40.
        return (volume * 40 - 40);
    }
}
