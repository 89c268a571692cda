/*
 * Plays a sprite sequence on this GameObject's SpriteRenderer, or on its UI Image when there is no
 * SpriteRenderer. Update adds the frame time to a timer and advances one frame each time the timer
 * reaches 1/frameRate. Start shows the inspector frames and plays them if autoPlay is set. It then
 * loads the "Frame" asset asynchronously through YooAssets; if that asset is a SpriteAtlas, its
 * sprites replace the frames and autoPlay decides again between Play and Pause. The public control
 * methods only change the shared index, timer, interval and playing flag that Update reads.
 */
using System.Collections.Generic;
using UnityEngine;
using YooAsset;

/// <summary>
/// 帧动画播放器（支持循环/暂停/重启等控制）
/// </summary>
public class FrameAnimationPlayer : MonoBehaviour
{
    [Header("动画配置")]
    [Tooltip("帧动画序列（按播放顺序排列）")]
    public List<Sprite> frames;
    [Tooltip("播放速度（每秒播放的帧数）")]
    public float frameRate = 10f;
    [Tooltip("是否循环播放")]
    public bool isLoop = true;
    [Tooltip("是否自动播放")]
    public bool autoPlay = true;

    [Header("组件引用（自动获取，无需手动赋值）")]
    [SerializeField] private SpriteRenderer spriteRenderer; // 若用2D渲染组件
    [SerializeField] private UnityEngine.UI.Image image;    // 若用UI组件

    // 私有计时变量
    private float frameInterval;      // 单帧播放间隔
    private int currentFrameIndex;    // 当前帧索引
    private float timer;              // 计时器
    private bool isPlaying;           // 是否正在播放

    /// <summary>
    /// Both serialized renderer references are overwritten here from components on this GameObject.
    /// image is looked up only when no SpriteRenderer exists, so SetFrame drives one of them.
    /// frameInterval is fixed from frameRate here, so 10 fps gives 0.1 s, and later edits to
    /// frameRate take effect only through SetFrameRate.
    /// </summary>
    private void Awake()
    {
        // 自动获取渲染组件（优先SpriteRenderer，无则找Image）
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer == null)
            image = GetComponent<UnityEngine.UI.Image>();

        // 计算单帧播放间隔
        frameInterval = 1f / frameRate;
    }

    private void Start()
    {
        if (frames != null && frames.Count > 0)
        {
            SetFrame(0);
            if (autoPlay)
                Play();
        }
        // The atlas's sprites replace the inspector list, in the order GetSprites fills the array.
        YooAssets.LoadAssetAsync("Frame").Completed += (result) =>
        {
            Debugger.Log(result.Status);
            if (result.AssetObject is  UnityEngine.U2D.SpriteAtlas sa)
            {
                Sprite[] s = new Sprite[sa.spriteCount];
                Debugger.LogError("加载成功 = "+s.Length);
                sa.GetSprites(s);
                frames = new List<Sprite>(s);
                // 初始化第一帧（避免空引用）
                if (frames != null && frames.Count > 0)
                    SetFrame(0);

                // 自动播放（如果配置开启）
                if (autoPlay)
                    Play();
                else
                    Pause();
            }
        };
    }

    private void Update()
    {
        // Lists with fewer than two frames never advance, so a single sprite stays static even
        // while playing.
        if (!isPlaying || frames == null || frames.Count <= 1) return;

        // 累加计时器
        timer += Time.deltaTime;

        // 达到播放间隔时切换下一帧
        if (timer >= frameInterval)
        {
            currentFrameIndex++;
            // The timer is reset to 0 rather than reduced by the interval, so time past the
            // interval is dropped and at most one frame advances per Update. At 10 fps with 0.15 s
            // between Updates, one frame advances per Update, which is about 6.7 frames per second
            // instead of 10.
            timer = 0f;

            // 处理循环/结束逻辑
            if (currentFrameIndex >= frames.Count)
            {
                if (isLoop)
                {
                    currentFrameIndex = 0; // 循环回到第一帧
                }
                else
                {
                    // A non-looping run stops on the last frame and pauses. Calling Play
                    // afterwards only reaches the end again on the next tick, so Restart or Stop
                    // is needed to replay from frame 0.
                    currentFrameIndex = frames.Count - 1; // 停在最后一帧
                    Pause(); // 自动暂停
                }
            }

            // 渲染当前帧
            SetFrame(currentFrameIndex);
        }
    }

    /// <summary>
    /// 渲染指定帧
    /// </summary>
    private void SetFrame(int index)
    {
        // An index outside the list is ignored, and the sprite already shown stays.
        if (index < 0 || index >= frames.Count) return;

        // 支持2D SpriteRenderer和UI Image
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = frames[index];
        }
        else if (image != null)
        {
            image.sprite = frames[index];
        }
    }

    #region 公开控制方法（供外部调用）
    /// <summary>
    /// 开始/继续播放
    /// </summary>
    public void Play()
    {
        if (frames == null || frames.Count == 0)
        {
            Debugger.LogWarning("帧动画序列为空，无法播放！");
            return;
        }
        // Play only sets the flag and keeps currentFrameIndex and timer, so playback resumes where
        // Pause left it.
        isPlaying = true;
    }

    /// <summary>
    /// 暂停播放（保留当前帧）
    /// </summary>
    public void Pause()
    {
        isPlaying = false;
    }

    /// <summary>
    /// 停止播放（重置到第一帧）
    /// </summary>
    public void Stop()
    {
        // Stop resets the index and timer and shows frame 0 but, unlike Restart, does not start
        // playback.
        isPlaying = false;
        currentFrameIndex = 0;
        timer = 0f;
        SetFrame(currentFrameIndex);
    }

    /// <summary>
    /// 重新播放（从第一帧开始）
    /// </summary>
    public void Restart()
    {
        currentFrameIndex = 0;
        timer = 0f;
        SetFrame(currentFrameIndex);
        Play();
    }

    /// <summary>
    /// 切换是否循环播放
    /// </summary>
    public void ToggleLoop()
    {
        isLoop = !isLoop;
    }

    /// <summary>
    /// 动态修改播放速度（立即生效）
    /// </summary>
    /// <param name="rate">新的帧率</param>
    public void SetFrameRate(float rate)
    {
        // A rate of 0 or below is rejected and the current rate is kept. A new rate such as 20
        // sets the interval to 0.05 s, which is used from the next Update.
        if (rate <= 0f)
        {
            Debugger.LogWarning("帧率必须大于0！");
            return;
        }
        frameRate = rate;
        frameInterval = 1f / frameRate;
    }
    #endregion
}
