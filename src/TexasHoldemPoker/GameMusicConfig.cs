/*
 * Looks up audio clips for background music, player action voices, raise effects and the chip
 * sound from inspector lists on one ScriptableObject asset. Each getter fetches the asset through
 * LoadGameMusicConfig, scans its list in order and returns the clip of the first matching entry.
 * It returns null when nothing matches or the asset cannot be loaded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 游戏音乐配置
    /// </summary>
    [CreateAssetMenu]
    public class GameMusicConfig : ScriptableObject
    {
        /// <summary>
        /// mConfig数据
        /// </summary>
        public static GameMusicConfig mConfig;

        /// <summary>
        /// 背景音乐
        /// </summary>
        [Header("背景音乐")]
        [SerializeField]
        private List<BGMuice> mBGMuiceList;

        /// <summary>
        /// 下注音效
        /// </summary>
        [Header("下注音效")]
        [SerializeField]
        private List<PlayerBotMusic> mPlayerBotMusicList;

        /// <summary>
        /// 加注音效
        /// </summary>
        [Header("加注音效")]
        [SerializeField]
        private List<RaiseSoundEffect> mRaiseSoundEffectList;

        /// <summary>
        /// 筹码音效
        /// </summary>
        [Header("筹码音效")]
        [SerializeField]
        private AudioClip mChipAudioClip;

        //数据初始化
        public static GameMusicConfig LoadGameMusicConfig()
        {
            // Returns mConfig when it is set. Otherwise it returns the asset loaded from Resources
            // at Config/GameMusicConfig, which is not stored back into mConfig.
            if (mConfig == null)
            {
                return Resources.Load<GameMusicConfig>(@"Config/GameMusicConfig");
            }
            else
            {
                return mConfig;
            }
        }

        /// <summary>
        /// 获取筹码音乐
        /// </summary>
        /// <returns></returns>
        public static AudioClip GetChipMusic()
        {
            GameMusicConfig config = LoadGameMusicConfig();
            if (config != null)
            {
                // Returns one clip that serves every chip sound, with no key to match.
                return config.mChipAudioClip;
            }

            return null;
        }

        /// <summary>
        /// 获取游戏背景音乐
        /// </summary>
        /// <param name="_panelName"></param>
        /// <returns></returns>
        public static AudioClip GetGameBGMusic(PanelName _panelName)
        {
            GameMusicConfig config = LoadGameMusicConfig();
            if (config != null)
            {
                // Matches by panel alone, so when two entries name the same panel only the earlier
                // one is ever returned.
                for (int i = 0; i < config.mBGMuiceList.Count; i++)
                {
                    if (_panelName == config.mBGMuiceList[i].mPanelName)
                    {
                        return config.mBGMuiceList[i].mAudioClip;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 获取游戏人物下注音乐
        /// </summary>
        /// <param name="_playerAction"></param>
        /// <returns></returns>
        public static AudioClip GetGamePlayerMusic(PlayerAction _playerAction, OutfitGender _outfitGender)
        {
            GameMusicConfig config = LoadGameMusicConfig();
            if (config != null)
            {
                for (int i = 0; i < config.mPlayerBotMusicList.Count; i++)
                {
                    // Both the action and the outfit gender must match, so each action needs an
                    // entry for every gender, or that gender gets null.
                    if (_playerAction == config.mPlayerBotMusicList[i].mPlayerAction
                        && _outfitGender == config.mPlayerBotMusicList[i].mOutfitGender)
                    {
                        return config.mPlayerBotMusicList[i].mAudioClip;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 获取角色加注一瞬间的音效
        /// </summary>
        /// <param name="_raiseSoundEffectAction"></param>
        /// <returns></returns>
        public static AudioClip GetRaiseSoundEffectList(RaiseSoundEffectAction _raiseSoundEffectAction, OutfitGender _outfitGender)
        {
            GameMusicConfig config = LoadGameMusicConfig();
            if (config != null)
            {
                for (int i = 0; i < config.mRaiseSoundEffectList.Count; i++)
                {
                    // Uses the same pair match as GetGamePlayerMusic but is keyed by
                    // RaiseSoundEffectAction, and it returns a single clip.
                    if (_raiseSoundEffectAction == config.mRaiseSoundEffectList[i].mRaiseSoundEffectAction
                        && _outfitGender == config.mRaiseSoundEffectList[i].mOutfitGender)
                    {
                        return config.mRaiseSoundEffectList[i].mAudioClip;
                    }
                }
            }

            return null;
        }
    }
}
