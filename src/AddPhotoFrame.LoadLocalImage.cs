/*
 * Loads an image file from disk into a new texture, scales the freshly placed frame so its
 * proportions match the image, puts the texture on the frame's material and records the file path
 * in ImageConstants.imageUrl. A failure at any step is logged and leaves the frame as it was.
 */
using System;
using System.IO;
using UnityEngine;

public partial class AddPhotoFrame
{
    /// <summary>
    /// 读取本地图片，按图片宽高比缩放刚实例化的相框（m_ObjPrefab）并贴上图片，
    /// 记下图片路径供 SavePhotoFrame 上传（同 DoPhotoFrame、DPFunction 的 LoadByIo）。
    /// The longer side becomes 1 unit; x stays 0.01 as the frame's thickness.
    /// </summary>
    private void LoadByIo(string url)
    {
        try
        {
            byte[] bytes = File.ReadAllBytes(url);

            // The 0×0 size is only a placeholder, because LoadImage resizes the texture to the
            // decoded image.
            Texture2D _2DTexture = new Texture2D(0, 0);
            _2DTexture.LoadImage(bytes);
            Debugger.Log("width=" + _2DTexture.width + "    height=" + _2DTexture.height);

            double maxWidth = 1;
            double maxheight = 1;
            // Both sides are divided by the same getMaxDate value, so only their ratio carries
            // into the scale. A square image matches neither branch and keeps 1 × 1.
            if (_2DTexture.width > _2DTexture.height)
            {
                maxWidth = _2DTexture.width / getMaxDate(Math.Ceiling(Math.Log10(_2DTexture.width)));
                maxheight = _2DTexture.height / getMaxDate(Math.Ceiling(Math.Log10(_2DTexture.width)));
                // For example, a 1920×1080 image gives a ratio near 0.5625, which rounds to two
                // places as 0.56.
                maxheight = Math.Round(maxheight / maxWidth, 2, MidpointRounding.AwayFromZero);
                maxWidth = 1;
            }
            else if (_2DTexture.width < _2DTexture.height)
            {
                maxWidth = _2DTexture.width / getMaxDate(Math.Ceiling(Math.Log10(_2DTexture.height)));
                maxheight = _2DTexture.height / getMaxDate(Math.Ceiling(Math.Log10(_2DTexture.height)));
                maxWidth = Math.Round(maxWidth / maxheight, 2, MidpointRounding.AwayFromZero);
                maxheight = 1;
            }

            // Y carries the height and Z the width, so the picture lies in the frame's local Y–Z
            // plane.
            m_ObjPrefab.transform.localScale = new Vector3(0.01f, (float)maxheight, (float)maxWidth);
            m_ObjPrefab.GetComponent<MeshRenderer>().material.mainTexture = _2DTexture;

            // This is set last, so an image that fails to load never replaces the recorded path.
            ImageConstants.imageUrl = url;
        }
        catch (Exception e)
        {
            Debugger.Log(" LoadByIo error ! error:" + e.ToString());
        }
    }
}
