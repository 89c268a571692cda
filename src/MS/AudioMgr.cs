/*
 * Plays game audio through four AudioSource components on this object: background music, click
 * sounds, specific effects and uploaded or space music, plus sources passed in by callers for
 * shooting sounds. Clips requested by name are loaded through YooAssets on first use and kept in
 * one shared dictionary, so later requests for the same name play at once. Nearly every public
 * call first checks that its source is active and enabled and returns without effect if it is not.
 * Coroutines schedule the next BGM track, or fire a callback when uploaded or space music should
 * end, and starting one of the latter stops every coroutine running on this component.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using YooAsset;

namespace MS
{
    /// <summary>
    /// <para>0.BGM广泛用于游戏的标题、菜单、人物对话等画面  循环即时读取</para>
    /// <para>1.SE是用于游戏中战斗、爆炸、行动等效果音  循环预读</para>
    /// </summary>
    public class AudioMgr : Entity
    {
        private AudioListener listener;
        /// <summary>
        /// The four sources are filled in Awake from this object's AudioSource components by
        /// position; Awake defines which index feeds which channel.
        /// </summary>
        [HideInInspector]
        public AudioSource sourceBGM;
        private AudioSource sourceClickAudio;
        private AudioSource sourceSpecificAudio;
        [NonSerialized]
        public AudioSource sourceUploadedAudio;

        /// <summary>
        /// Stored channel levels are seeded from each source's volume in Awake and updated by the
        /// matching Set...Volume method, so a later play call can copy them back onto the source.
        /// </summary>
        [HideInInspector]
        public float bGMCurrVolume;
        [HideInInspector]
        public float speciAudioCurrVolume;
        [HideInInspector]
        public float uploadedAudioCurrVolume;

        /// <summary>
        /// Tween handles are null-checked and killed before their channel is stopped, paused or
        /// restarted, so no running tween keeps changing the volume afterwards.
        /// </summary>
        private Tween tweenBGM;
        private Tween tweenSpecificAudio;
        private Tween tweenUploadedAudio;
        private Tween tweenShootBulletAudio;

        /// <summary>
        /// 当前AudioClip的时间
        /// </summary>
        private float currAudioClipTime;

        /// <summary>
        /// 当前场景的BGM名字列表
        /// </summary>
        private string[] currSceneBGMsName;

        /// <summary>
        /// Loop condition for IEEndBGM; PauseBGM clears it, so the playlist loop ends at its next
        /// check.
        /// </summary>
        private bool isStartPlayBGM;

        /// <summary>
        /// PlayUploadedAudio and PlayBGMAudio both write these two fields just before starting
        /// IEPlayUploadedAudio, which reads them to size its wait.
        /// </summary>
        private float musicLength;// 定义音乐的长度
        private float currPlayTime;// 定义当前播放的时间

        /// <summary>
        /// Clip cache shared by every channel, keyed by the name passed to YooAssets. An entry is
        /// written only when a load completes, so two requests for the same uncached name made
        /// before the first finishes both start a load, and the later result overwrites the entry.
        /// </summary>
        private Dictionary<string, AudioClip> audioDict = new Dictionary<string, AudioClip>();

        public static AudioMgr Ins
        {
            get { return Singleton<AudioMgr>.Ins; }
        }

        /// <summary>
        /// Reads true only when the BGM, click and specific sources are all enabled; the setter
        /// switches those three together. The uploaded-audio source is outside this switch. A
        /// disabled source makes the guarded calls on its channel return early.
        /// </summary>
        public bool Open
        {
            get { return sourceBGM.enabled && sourceClickAudio.enabled && sourceSpecificAudio.enabled; }
            set { sourceBGM.enabled = sourceClickAudio.enabled = sourceSpecificAudio.enabled = value; }
        }

        protected override void Awake()
        {
            base.Awake();

            // Camera.main is dereferenced directly, so a camera tagged MainCamera must exist when
            // Awake runs.
            listener = Camera.main.GetComponent<AudioListener>();
            // Channel roles come from component order on this object: index 0 BGM, 1 click, 2
            // specific, 3 uploaded. With fewer than four AudioSources, indexing throws here.
            sourceBGM = gameObject.GetComponents<AudioSource>()[0];
            sourceClickAudio = gameObject.GetComponents<AudioSource>()[1];
            sourceSpecificAudio = gameObject.GetComponents<AudioSource>()[2];
            sourceUploadedAudio = gameObject.GetComponents<AudioSource>()[3];

            // Inspector volumes become the starting stored levels, so the first plays use the
            // values set on the components.
            bGMCurrVolume = sourceBGM.volume;
            speciAudioCurrVolume = sourceSpecificAudio.volume;
            uploadedAudioCurrVolume = sourceUploadedAudio.volume;
        }

        /// <summary>
        /// Only the AudioListener component is destroyed; the camera stays in place.
        /// </summary>
        public void DestroyListener()
        {
            GameObject.Destroy(listener);
        }

        #region BGM 播放背景音乐（单一音乐）
        public void PlayBGM()
        {
        }
        /// <summary>
        /// Plays a clip the caller already holds, without reading or writing the name cache, and
        /// applies the stored BGM level first.
        /// </summary>
        public void PlayBGM(AudioClip audioClip, bool isLoop)
        {
            if (sourceBGM.isActiveAndEnabled == false)
            {
                return;
            }

            sourceBGM.clip = audioClip;
            // The stored level is reapplied here.
            sourceBGM.volume = bGMCurrVolume;// 正在播放中的BGM音量也会改变
            sourceBGM.loop = isLoop;
            sourceBGM.Play();
        }
        /// <summary>
        /// A cached clip starts at once. Otherwise playback begins in the load callback, so the
        /// first call for a name is delayed by the load. Null or empty names are ignored.
        /// </summary>
        public void PlayBGM(string audioName, bool isloop = false)
        {
            if (sourceBGM.isActiveAndEnabled == false)
            {
                return;
            }

            if (string.IsNullOrEmpty(audioName))
            {
                return;
            }

            if (audioDict.ContainsKey(audioName))
            {
                AudioClip audioClip = audioDict[audioName];
                sourceBGM.clip = audioClip;
                sourceBGM.loop = isloop;
                sourceBGM.Play();
            }
            else
            {
                // The lambda captures audioName and isloop, so the values from this call are used
                // when the load finishes. If other BGM calls ran in the meantime, this completion
                // replaces whatever clip they started.
                YooAssets.LoadAssetAsync<AudioClip>(audioName).Completed += value =>
                {
                    AudioClip audioClip = value.AssetObject as AudioClip;

                    audioDict[audioName] = audioClip;

                    sourceBGM.clip = audioClip;
                    sourceBGM.loop = isloop;
                    sourceBGM.Play();
                };
            }
        }
        #endregion

        #region BGM 播放背景音乐（协程）
        /// <summary>
        /// 播放背景音乐（协程）
        /// </summary>
        private IEnumerator IEEndBGM()
        {
            // Each pass picks the scene's list, plays the track at LocalData.currBGMsIndex, waits
            // for it to end and then 15 s more before advancing. Example: a 120 s track waits 119
            // s, stops, then waits 1 s and 15 s, so the next track starts 135 s after this one
            // began, plus any load time.
            while (isStartPlayBGM)
            {
                // Scene names not listed keep the list chosen on an earlier pass; EDITORSPACE
                // reuses the ground list.
                switch (LocalData.currSceneName)
                {
                    case "GROUND":
                        currSceneBGMsName = LocalData.groundBGMsName;
                        break;
                    case "EDITORSPACE":
                        currSceneBGMsName = LocalData.groundBGMsName;
                        break;
                    case "WATER":
                        currSceneBGMsName = LocalData.underwaterBGMsName;
                        break;
                }

                // currBGMsIndex lives in LocalData and is shared across scenes, so it must be
                // below the length of the list just chosen.
                var audioName = currSceneBGMsName[LocalData.currBGMsIndex];
                // Volume is set to the stored BGM level before each track starts.
                sourceBGM.volume = bGMCurrVolume;

                if (tweenBGM != null)
                {
                    tweenBGM.Kill();
                }

                if (audioDict.ContainsKey(audioName))
                {
                    AudioClip audioClip = audioDict[audioName];
                    sourceBGM.clip = audioClip;
                    currAudioClipTime = audioClip.length;
                    sourceBGM.Play();
                }
                else
                {
                    // Yielding the handle suspends the coroutine until the load finishes, so the
                    // clip length is known before the wait below is computed.
                    var handle = YooAssets.LoadAssetAsync<AudioClip>(audioName);
                    yield return handle;

                    AudioClip audioClip = handle.AssetObject as AudioClip;
                    audioDict[audioName] = audioClip;

                    sourceBGM.clip = audioClip;
                    currAudioClipTime = audioClip.length;
                    sourceBGM.Play();
                }

                // Waits until one second before the clip's end and then stops the track; the
                // following 1 s wait makes up the full clip length.
                yield return new WaitForSeconds(currAudioClipTime - 1f);

                if (tweenBGM != null)
                {
                    tweenBGM.Kill();
                }

                sourceBGM.Stop();

                yield return new WaitForSeconds(1f);

                yield return new WaitForSeconds(15f);

                // Wraps to the first track after the last one: with three names, index 2 becomes 3
                // and is reset to 0.
                LocalData.currBGMsIndex += 1;

                if (LocalData.currBGMsIndex >= currSceneBGMsName.Length)
                {
                    LocalData.currBGMsIndex = 0;
                }
            }
        }
        #endregion

        /// <summary>
        /// Unlike the other BGM calls, this has no active-and-enabled check and leaves the playlist
        /// coroutine alone.
        /// </summary>
        public void SetActiveBGM(bool isActive)
        {
            if (isActive)
            {
                sourceBGM.Play();
            }
            else
            {
                sourceBGM.Pause();
            }
        }

        /// <summary>
        /// 暂停背景音乐（协程）
        /// </summary>
        public void PauseBGM()
        {
            if (sourceBGM.isActiveAndEnabled == false)
            {
                return;
            }

            // Stopping a coroutine by string affects only coroutines started with that same name;
            // the cleared flag also ends the loop at its next check.
            isStartPlayBGM = false;
            StopCoroutine("IEEndBGM");

            if (tweenBGM != null)
            {
                tweenBGM.Kill();
            }

            sourceBGM.Pause();
        }

        public void StopBGM()
        {
            if (sourceBGM.isActiveAndEnabled == false)
            {
                return;
            }

            if (tweenBGM != null)
            {
                tweenBGM.Kill();
            }

            sourceBGM.Stop();
        }

        /// <summary>
        /// While the source is inactive or disabled the new level is discarded, including the
        /// stored bGMCurrVolume, so later plays keep the old level.
        /// </summary>
        public void SetBGMVolume(float volume)
        {
            if (sourceBGM.isActiveAndEnabled == false)
            {
                return;
            }

            sourceBGM.volume = volume;
            bGMCurrVolume = volume;
        }

        #region Click 播放点击音乐（单一音乐）
        /// <summary>
        /// 播放点击
        /// </summary>
        /// <param name="audioName"></param>
        /// <param name="isloop"></param>
        public void PlayClickAudio(string audioName = "Click", bool isloop = false)
        {
            if (sourceClickAudio.isActiveAndEnabled == false)
            {
                return;
            }

            if (string.IsNullOrEmpty(audioName))
            {
                return;
            }

            // Click sounds share the name cache, so the default name "Click" is loaded once and
            // then reused. Each call restarts the single click source, so a new click cuts off one
            // still playing.
            if (audioDict.ContainsKey(audioName))
            {
                AudioClip audioClip = audioDict[audioName];
                sourceClickAudio.clip = audioClip;
                sourceClickAudio.loop = isloop;
                sourceClickAudio.Play();
            }
            else
            {
                YooAssets.LoadAssetAsync<AudioClip>(audioName).Completed += value =>
                {
                    AudioClip audioClip = value.AssetObject as AudioClip;

                    audioDict[audioName] = audioClip;

                    sourceClickAudio.clip = audioClip;
                    sourceClickAudio.loop = isloop;
                    sourceClickAudio.Play();
                };
            }
        }

        /// <summary>
        /// 设置活动状态
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveClickAudio(bool isActive)
        {
            // While disabled, the other click methods return early until the source is enabled
            // again.
            sourceClickAudio.enabled = isActive;
        }

        /// <summary>
        /// 暂停音乐
        /// </summary>
        public void PauseClickAudio()
        {
            if (sourceClickAudio.isActiveAndEnabled == false)
            {
                return;
            }

            sourceClickAudio.Pause();
        }

        public void StopClickAudio()
        {
            if (sourceClickAudio.isActiveAndEnabled == false)
            {
                return;
            }

            sourceClickAudio.Stop();
        }

        public void SetClickAudioVolume(float volume)
        {
            if (sourceClickAudio.isActiveAndEnabled == false)
            {
                return;
            }

            // Click volume has no stored copy; the value lives only on the source.
            sourceClickAudio.volume = volume;
        }
        #endregion

        #region SpecificAudio 播放特定音乐（单一音乐）
        /// <summary>
        /// Resets the source to the stored specific level and kills its tween before switching
        /// clip. Playback then restarts in both the cached and the loaded path, unlike
        /// PlaySpecificAudio, which calls Play only when the source is idle.
        /// </summary>
        public void PlaySpecificAudio_VolumeAnim(string audioName, bool isloop = false)
        {
            if (sourceSpecificAudio.isActiveAndEnabled == false)
            {
                return;
            }

            if (string.IsNullOrEmpty(audioName))
            {
                return;
            }

            // The volume is set to the stored specific-audio level and any running tween is killed.
            sourceSpecificAudio.volume = speciAudioCurrVolume;

            if (tweenSpecificAudio != null)
            {
                tweenSpecificAudio.Kill();
            }

            if (audioDict.ContainsKey(audioName))
            {
                AudioClip audioClip = audioDict[audioName];
                sourceSpecificAudio.clip = audioClip;
                sourceSpecificAudio.loop = isloop;
                sourceSpecificAudio.Play();
            }
            else
            {
                YooAssets.LoadAssetAsync<AudioClip>(audioName).Completed += value =>
                {
                    AudioClip audioClip = value.AssetObject as AudioClip;

                    audioDict[audioName] = audioClip;

                    sourceSpecificAudio.clip = audioClip;
                    sourceSpecificAudio.loop = isloop;
                    sourceSpecificAudio.Play();
                };
            }
        }

        /// <summary>
        /// 播放特定音效
        /// </summary>
        /// <param name="audioName"></param>
        /// <param name="isloop"></param>
        public void PlaySpecificAudio(string audioName, bool isloop = false)
        {
            if (sourceSpecificAudio.isActiveAndEnabled == false)
            {
                return;
            }

            if (string.IsNullOrEmpty(audioName))
            {
                return;
            }

            // Clip and loop flag are assigned even when a sound is already playing; Play is called
            // only when the source is idle.
            if (audioDict.ContainsKey(audioName))
            {
                AudioClip audioClip = audioDict[audioName];
                sourceSpecificAudio.clip = audioClip;
                sourceSpecificAudio.loop = isloop;

                if (sourceSpecificAudio.isPlaying == false)
                {
                    sourceSpecificAudio.Play();

                    return;
                }
            }
            else
            {
                YooAssets.LoadAssetAsync<AudioClip>(audioName).Completed += value =>
                 {
                     AudioClip audioClip = value.AssetObject as AudioClip;

                     audioDict[audioName] = audioClip;

                     sourceSpecificAudio.clip = audioClip;
                     sourceSpecificAudio.loop = isloop;

                     // This idle check runs when the load completes, not when the call was made.
                     if (sourceSpecificAudio.isPlaying == false)
                     {
                         sourceSpecificAudio.Play();
                     }
                 };
            }
        }

        /// <summary>
        /// 设置活动状态
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveSpecificAudio(bool isActive)
        {
            sourceSpecificAudio.enabled = isActive;
        }

        public void PauseSpecificAudio()
        {
            if (sourceSpecificAudio.isActiveAndEnabled == false)
            {
                return;
            }

            if (tweenSpecificAudio != null)
            {
                tweenSpecificAudio.Kill();
            }

            sourceSpecificAudio.Pause();
        }

        public void StopSpecificAudio()
        {
            if (sourceSpecificAudio.isActiveAndEnabled == false)
            {
                return;
            }

            if (tweenSpecificAudio != null)
            {
                tweenSpecificAudio.Kill();
            }

            sourceSpecificAudio.Stop();
        }

        public void SetSpecificAudioVolume(float volume)
        {
            if (sourceSpecificAudio.isActiveAndEnabled == false)
            {
                return;
            }

            sourceSpecificAudio.volume = volume;
            // PlaySpecificAudio_VolumeAnim reapplies this stored level on its next start.
            speciAudioCurrVolume = volume;
        }
        #endregion

        #region UploadedAudio 播放音乐（单一音乐）
        /// <summary>
        /// 播放音乐纯代码
        /// </summary>
        /// <param name="clip"></param>
        /// <param name="PlayUploadedAudioCallBack"></param>
        /// <param name="isloop"></param>
        public void PlayUploadedAudio(AudioClip clip, MusicModel musicModel, Action PlayUploadedAudioCallBack, bool isloop = false)
        {
            if (sourceUploadedAudio.isActiveAndEnabled == false)
            {
                return;
            }

            // While LocalData.isStopEditSpaceMusic is set, nothing plays and no end callback is
            // scheduled.
            if (LocalData.isStopEditSpaceMusic == true)
            {
                return;
            }

            sourceUploadedAudio.clip = clip;
            sourceUploadedAudio.loop = isloop;
            sourceUploadedAudio.Play();

            // Clip length and start position here set the wait in IEPlayUploadedAudio.
            musicLength = clip.length;// 定义音乐的长度
            currPlayTime = sourceUploadedAudio.time;// 定义当前播放的时间

            Debugger.Log("AudioClip============" + clip.length);
            Debugger.Log("currPlayTime============" + currPlayTime);

            // Stops every coroutine on this component, including a pending end timer and the BGM
            // playlist loop, so the timer started next is the only one left running here.
            StopAllCoroutines();
            StartCoroutine(IEPlayUploadedAudio(PlayUploadedAudioCallBack));
        }

        /// <summary>
        /// 播放背景音乐纯代码
        /// </summary>
        /// <param name="clip"></param>
        /// <param name="PlayUploadedAudioCallBack"></param>
        /// <param name="isloop"></param>
        public void PlayBGMAudio(AudioClip clip, MusicModel musicModel, Action PlayUploadedAudioCallBack, bool isloop = false)
        {
            if (sourceBGM.isActiveAndEnabled == false)
            {
                return;
            }

            // Follows the same timing path as PlayUploadedAudio but on the BGM source, with no
            // isStopEditSpaceMusic check, and writes the same musicLength and currPlayTime fields.
            sourceBGM.clip = clip;
            sourceBGM.loop = isloop;
            sourceBGM.Play();

            musicLength = clip.length;// 定义音乐的长度
            currPlayTime = sourceBGM.time;// 定义当前播放的时间

            Debugger.Log("AudioClip============" + clip.length);
            Debugger.Log("currPlayTime============" + currPlayTime);

            StopAllCoroutines();
            StartCoroutine(IEPlayUploadedAudio(PlayUploadedAudioCallBack));
        }

        /// <summary>
        /// 设置定时器
        /// </summary>
        /// <param name="PlayUploadedAudioCallBack"></param>
        private IEnumerator IEPlayUploadedAudio(Action PlayUploadedAudioCallBack)
        {
            // Waits for the remaining clip time plus one second; for example, a 200 s clip started
            // at 0 s fires the callback after 201 s. The wait is fixed when the coroutine starts,
            // so seeking or pausing the source later does not move it.
            yield return new WaitForSeconds(musicLength - currPlayTime + 1);

            // Invoked without a null check, so callers must supply a callback.
            PlayUploadedAudioCallBack();
        }

        /// <summary>
        /// 播放空间音乐
        /// </summary>
        /// <param name="clip"></param>
        /// <param name="playtime"></param>
        public void PlaySpaceAudio(AudioClip clip, ServerCurrPlayingMusicInfo ServerCurrPlayingMusicInfo, string spaceId, Action<string> PlaySpaceAudioCallBack, float playtime = 0)
        {
            if (sourceUploadedAudio.isActiveAndEnabled == false)
            {
                return;
            }

            sourceUploadedAudio.clip = clip;
            // Setting time before Play starts the clip at playtime seconds, so playback joins a
            // track already in progress.
            sourceUploadedAudio.time = playtime;
            sourceUploadedAudio.Play();
            sourceUploadedAudio.loop = false;

            // Replaces any pending end timer, so among coroutines started here only the latest
            // space track reports completion.
            StopAllCoroutines();
            StartCoroutine(IEPlaySpaceAudio(ServerCurrPlayingMusicInfo, spaceId, PlaySpaceAudioCallBack));
        }

        private IEnumerator IEPlaySpaceAudio(ServerCurrPlayingMusicInfo ServerCurrPlayingMusicInfo, string spaceId, Action<string> PlaySpaceAudioCallBack)
        {
            // duration is read as m:ss or h:mm:ss. For example, "3:25" gives 3*60+25 = 205 s and
            // "1:02:03" gives 3723 s; any other number of parts leaves currAudioTime at 0.
            var value = ServerCurrPlayingMusicInfo.data.duration.Split(':');
            float currAudioTime = 0;

            if (value.Length == 2)
            {
                currAudioTime = float.Parse(value[0]) * 60 + float.Parse(value[1]);
            }

            if (value.Length == 3)
            {
                currAudioTime = float.Parse(value[0]) * 3600 + float.Parse(value[1]) * 60 + float.Parse(value[2]);
            }

            // Waits for the server's remaining time rather than the clip length: with a duration
            // of 205 s and a playtime of "40", the callback fires 165 s later. playtime is parsed
            // with the invariant culture, while the duration parts use the current culture.
            yield return new WaitForSeconds(currAudioTime - float.Parse(ServerCurrPlayingMusicInfo.data.playtime, System.Globalization.CultureInfo.InvariantCulture));

            PlaySpaceAudioCallBack(spaceId);
        }

        /// <summary>
        /// Plays once with no end timer and leaves running coroutines untouched.
        /// </summary>
        public void PlaySpaceAudio(AudioClip clip)
        {
            if (sourceUploadedAudio.isActiveAndEnabled == false)
            {
                return;
            }

            sourceUploadedAudio.clip = clip;
            sourceUploadedAudio.loop = false;
            sourceUploadedAudio.Play();
        }

        /// <summary>
        /// 设置活动状态
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveUploadedAudio(bool isActive)
        {
            sourceUploadedAudio.enabled = isActive;
        }

        /// <summary>
        /// 暂停音乐
        /// </summary>
        public void PauseUploadedAudio()
        {
            if (sourceUploadedAudio.isActiveAndEnabled == false)
            {
                return;
            }

            // 暂停
            sourceUploadedAudio.Pause();
        }

        /// <summary>
        /// 获取上传音频音量
        /// </summary>
        public float GetUploadedAudioVolume()
        {
            // Returns 0, not the stored level, while the source is inactive or disabled.
            float currVolume = 0;

            if (sourceUploadedAudio.isActiveAndEnabled == true)
            {
                currVolume = sourceUploadedAudio.volume;
            }

            return currVolume;
        }

        /// <summary>
        /// 停止音乐
        /// </summary>
        public void StopUploadedAudio()
        {
            if (sourceUploadedAudio.isActiveAndEnabled == false)
            {
                return;
            }

            sourceUploadedAudio.Stop();
        }

        /// <summary>
        /// Acts on the same source as PauseUploadedAudio; the space and uploaded calls both drive
        /// sourceUploadedAudio.
        /// </summary>
        public void PauseSpaceAudio()
        {
            if (sourceUploadedAudio.isActiveAndEnabled == false)
            {
                return;
            }

            // 暂停
            sourceUploadedAudio.Pause();
        }

        public void StopSpaceAudio()
        {
            if (sourceUploadedAudio.isActiveAndEnabled == false)
            {
                return;
            }

            sourceUploadedAudio.Stop();
        }

        public void SetUploadedAudioVolume(float volume)
        {
            if (sourceUploadedAudio.isActiveAndEnabled == false)
            {
                return;
            }

            sourceUploadedAudio.volume = volume;
            uploadedAudioCurrVolume = volume;
        }
        #endregion

        #region Shoot 播放武器音乐（单一音乐）
        /// <summary>
        /// Plays on a source supplied by the caller instead of one of this object's four, while
        /// still using the shared clip cache, so separate sources can play overlapping sounds.
        /// </summary>
        public void PlayShootAudio(AudioSource audioSource, string audioName, bool isloop = false)
        {
            if (audioSource.isActiveAndEnabled == false)
            {
                return;
            }

            if (string.IsNullOrEmpty(audioName))
            {
                return;
            }

            if (audioDict.ContainsKey(audioName))
            {
                AudioClip audioClip = audioDict[audioName];
                audioSource.volume = 1;// 必须每次设置一次
                audioSource.clip = audioClip;
                audioSource.loop = isloop;
                audioSource.Play();
            }
            else
            {
                YooAssets.LoadAssetAsync<AudioClip>(audioName).Completed += value =>
                {
                    AudioClip audioClip = value.AssetObject as AudioClip;

                    audioDict[audioName] = audioClip;

                    audioSource.volume = 1;// 必须每次设置一次
                    audioSource.clip = audioClip;
                    audioSource.loop = isloop;
                    audioSource.Play();
                };
            }
        }

        /// <summary>
        /// Pitch is not stored and no play call here resets it, so it carries over to later
        /// specific-audio clips until set again.
        /// </summary>
        public void SetSpecificAudioPitch(float pitch)
        {
            if (sourceSpecificAudio.isActiveAndEnabled == false)
            {
                return;
            }

            sourceSpecificAudio.pitch = pitch;
        }

        /// <summary>
        /// Stops only the given source; other sources playing the same clip continue.
        /// </summary>
        public void StopShootAudio(AudioSource audioSource)
        {
            if (audioSource.isActiveAndEnabled == false)
            {
                return;
            }

            if (tweenShootBulletAudio != null)
            {
                tweenShootBulletAudio.Kill();
            }

            audioSource.Stop();
        }
        #endregion
    }
}
