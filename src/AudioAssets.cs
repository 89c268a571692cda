using MyUnitTools;
using UnityEngine;

/// <summary>
/// 音效资源管理器
/// </summary>
public class AudioAssets : SingletonBase<AudioAssets>
{
    //游戏音效库
    [SerializeField]
    [Header("资源")]
    private GameSoundAssetsSO soundAssets;

    /// <summary>
    /// The sound library is set up in Awake so it is ready before any Start calls PlaySoundEffect.
    /// </summary>
    void Awake()
    {
        //初始化资源
        soundAssets.InitAssets();
    }


    /// <summary>
	/// 播放音效（可穿插）
	/// </summary>
	/// <param name="audioSource"></param>
	/// <param name="soundAssetsType"></param>
	public void PlaySoundEffect(AudioSource audioSource, SoundAssetsType soundAssetsType)
    {
        // Swaps the clip and restarts the source, which cuts off any sound already playing on it.
        audioSource.clip = soundAssets.GetClipAssets(soundAssetsType);
        audioSource.Play();
    }
}
