/*
 * Measures frames per second over short real-time windows and exposes the reading as a label
 * string and a traffic-light color. Start applies the frame-rate cap. Update counts frames and
 * refreshes the reading each time a window of updateInterval seconds has passed.
 */
using UnityEngine;

namespace MS
{
    public class FPSCom : SingletonMono<FPSCom>
    {
        public bool isOpen = true;

        /// <summary>
        /// 限制最大帧率
        /// </summary>
        public int targetFrameRate = 60;

        /// <summary>
        /// 更新FPS的时间间隔
        /// </summary>
        public float updateInterval = 0.2f;

        /// <summary>
        /// 当前帧数
        /// </summary>
        private int frames = 0;

        /// <summary>
        /// 最后时刻
        /// </summary>
        private float lastInterval;

        /// <summary>
        /// FPS值
        /// </summary>
        private float fps;

        /// <summary>
        /// 用来显示的FPS字符串
        /// </summary>
        public string FPSString
        {
            // Shows the cap actually in force from Application, which can differ from the
            // targetFrameRate field if something else changes it.
            get { return "FPS=" + fps.ToString("f1") + " / " + Application.targetFrameRate.ToString(); }
        }

        /// <summary>
        /// 根据帧率变换字体颜色
        /// </summary>
        public Color FPSColor
        {
            get
            {
                if (fps < 20)
                {
                    return Color.red;
                }
                else if (fps >= 20 && fps < 40)
                {
                    return Color.yellow;
                }
                else
                {
                    return Color.green;
                }
            }
        }

        protected override void Start()
        {
            base.Start();
            // 重置最后时刻和帧数
            frames = 0;
            lastInterval = Time.realtimeSinceStartup;
            // The cap is applied before the isOpen check, so it still takes effect when the
            // component removes itself; Destroy(this) drops only this component, not its
            // GameObject.
            Application.targetFrameRate = targetFrameRate;
            if (!isOpen) Destroy(this);
        }
        void Update()
        {
            ++frames;
            // 获取当前时刻
            float timeNow = Time.realtimeSinceStartup;
            // 是否到达更新时间
            if (timeNow >= lastInterval + updateInterval)
            {
                // Uses realtimeSinceStartup, so time scale has no effect on the reading; for
                // example, 12 frames counted over 0.2 s gives 60.
                fps = frames / (timeNow - lastInterval);

                // 重置最后时刻和帧数
                frames = 0;
                lastInterval = timeNow;
            }
        }
    }
}
