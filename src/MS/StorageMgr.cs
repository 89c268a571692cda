/*
 * Keeps the game's StorageData in memory and stores it in a file at the path built from "DataFile"
 * and "game.json". Init loads the file and refreshes the settings. Load falls back to a fresh
 * StorageData when reading fails or returns null. Save and InputSave write the data back, and the
 * test-value methods read and write through Data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
namespace MS
{
    /// <summary>
    /// @Function       存储管理器
    /// </summary>
    public class StorageMgr : Entity
    {
        public static StorageMgr Ins => Singleton<StorageMgr>.Ins;

        // 数据缓存
        private StorageData data;
        public StorageData Data => data;

        // 数据存储路径
        private string dataPath;
        /// <summary>
        /// The path is built on first access and then cached.
        /// </summary>
        public string DataPath => dataPath ?? (dataPath = Tool.ToPath("DataFile", "game.json"));

        // 音频
        private AudioMixer audioMixer;
        public AudioMixer AudioMixer { get { return audioMixer; } }
        public void LoadAudioMixer()
        {
            // AudioMixer stays null until this is called.
            audioMixer = AssetMgr.Ins.LoadAssetAsync<AudioMixer>("AudioMixer");
        }

        // 初始化
        public void Init()
        {
            Load();
            // This relies on Load always leaving data non-null.
            data.settingData.Refresh();
        }

        // 清理
        public void Clear()
        {
            data = new StorageData();
            Save();
        }

        // 载入
        public void Load()
        {
            try
            {
                // If reading throws, fresh data is created and written to disk; if it returns
                // null, fresh data is created but not saved.
                data = Tool.LoadFile<StorageData>(DataPath);
            }
            catch (System.Exception e)
            {
                Log.Error($"Load storage file err：{e}", false);
                data = new StorageData();
                Save();
            }

            if (data == null)
            {
                data = new StorageData();
            }
        }

        // 保存
        public void Save()
        {
            Tool.SaveFile(data, DataPath);
        }

        // 保存输入
        public void InputSave(StorageData d)
        {
            data = d;
            Tool.SaveFile(data, DataPath);
        }

        // 保存输出
        public void OutputSave(StorageData data, string path)
        {
            Tool.SaveFile(data, path);
        }

        // 获取开发者测试页面的测试参数
        public float GetTestValue(TestType testType)
        {
            // Data is null until Load or Init has run.
            return Data.testData.GetValue(testType);
        }

        //设置开发者测试页面的测试参数
        public void SetTestValue(TestType testType, float testValue)
        {
            Data.testData.SetValue(new TestData(testType, testValue));
        }

        // 保存账号
        public void SaveAccount(string email, string token)
        {
            Save();
        }
    }
}
