/*
 * Keeps one AudioSource per GameMusic channel on this object, each created on first use. PlayMusic
 * swaps in the channel's clip, applies the stored volume and plays it, looping only the BGMuice
 * channel. UpdateAllAudioSourceVolume reapplies the stored volumes to every channel built so far.
 */
using System.Collections.Generic;
using UnityEngine;
namespace TexasHoldemPoker
{
    public class GameMusicSystem : MonoBehaviour
    {
        Dictionary<GameMusic, AudioSource> mGameMusicDic = new Dictionary<GameMusic, AudioSource>();
        public static GameMusicSystem instance;
        void Awake()
        {
            instance = this;
        }
        /// <summary>
        /// Builds a fresh list of keys on every access, so the loop below rebuilds it for each
        /// Count check and each index read.
        /// </summary>
        List<GameMusic> mGameMusicList => new List<GameMusic>(mGameMusicDic.Keys);
        public void BuildAudioSource(GameMusic _gameMusic)
        {
            // Dictionary.Add throws if the channel already exists. PlayMusic calls this only for
            // channels it does not have yet.
            mGameMusicDic.Add(_gameMusic, gameObject.AddComponent<AudioSource>()) ;
        }
        public void PlayMusic(GameMusic _gameMusic, AudioClip _audioClip)
        {
            if (mGameMusicDic.ContainsKey(_gameMusic))
            {
                mGameMusicDic[_gameMusic].clip = _audioClip;
                UpdateAudioSource(_gameMusic);   
                mGameMusicDic[_gameMusic].Play();
                // Loop is set after Play(). Other channels keep the default of not looping.
                if(_gameMusic == GameMusic.BGMuice)
                {
                    mGameMusicDic[GameMusic.BGMuice].loop = true;
                }
            }
            else
            {
                BuildAudioSource(_gameMusic);
                mGameMusicDic[_gameMusic].clip = _audioClip;
                UpdateAudioSource(_gameMusic);
                mGameMusicDic[_gameMusic].Play();
                if (_gameMusic == GameMusic.BGMuice)
                {
                    mGameMusicDic[GameMusic.BGMuice].loop = true;
                }
            }
        }
        public void UpdateAudioSource(GameMusic _gameMusic)
        {
            // The stored value is divided by 100, so a stored 75 gives a volume of 0.75.
            mGameMusicDic[_gameMusic].volume = GameInfoManager.GetAudioSourceVolume(_gameMusic) / 100f;
        }
        public void UpdateAllAudioSourceVolume()
        {
            for (int i = 0; i < mGameMusicList.Count; i++)
            {
                mGameMusicDic[mGameMusicList[i]].volume = GameInfoManager.GetAudioSourceVolume(mGameMusicList[i]) / 100f;
            }
        }
    }
}
