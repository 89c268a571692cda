using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyUnitTools
{
    /// <summary>
    /// 游戏音效库：每种 SoundAssetsType 对应一个 AudioClip。
    /// </summary>
    [CreateAssetMenu(fileName = "GameSoundAssets", menuName = "MyUnitTools/GameSoundAssets")]
    public class GameSoundAssetsSO : ScriptableObject
    {
        [Serializable]
        public class SoundAssets
        {
            public SoundAssetsType soundAssetsType;
            public AudioClip audioClip;
        }

        [SerializeField]
        private List<SoundAssets> soundAssetsList = new List<SoundAssets>();

        private Dictionary<SoundAssetsType, AudioClip> soundAssetsDict = new Dictionary<SoundAssetsType, AudioClip>();

        /// <summary>
        /// 初始化资源：builds the lookup from the list; a type listed twice keeps its last clip.
        /// </summary>
        public void InitAssets()
        {
            soundAssetsDict.Clear();
            foreach (var item in soundAssetsList)
            {
                soundAssetsDict[item.soundAssetsType] = item.audioClip;
            }
        }

        /// <summary>
        /// The clip of the type, or null when the library has none.
        /// </summary>
        public AudioClip GetClipAssets(SoundAssetsType soundAssetsType)
        {
            soundAssetsDict.TryGetValue(soundAssetsType, out AudioClip clip);
            return clip;
        }
    }
}
