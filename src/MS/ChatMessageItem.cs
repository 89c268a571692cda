/*
 * Sizes one chat row for a text, picture or video message, sets the sender icon, then places the
 * row at the bottom of the chat list. Each Set…MessageInfo method sizes its content, sets the row
 * height to the content height plus 10, and starts IEDelaySetItemPos. After a short wait, that
 * coroutine grows the chat container by the row's height plus interval and moves the row to the
 * new bottom slot. The two Text components carry the same content, and txtMessageBottom's
 * RectTransform drives the measured size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MS
{
    public class ChatMessageItem : MonoBehaviour
    {
        public Image imgPlayerIcon;
        public Image imgMessageBG;

        public Text txtMessageBottom,txtMessageTop;

        public InputField inputTest;

        /// <summary>
        /// Width cap for text bubbles, also used as the container's width when it grows.
        /// </summary>
        private float maxTxtWidth = 380;
        /// <summary>
        /// Picture or video content this wide or wider gets scaled down.
        /// </summary>
        private float maxPictureWidth = 300;
        /// <summary>
        /// Vertical gap added to the container's height for each new row.
        /// </summary>
        public float interval = 10;
        private void Awake()
        {

        }

        public void SetPlayerIcon(string skinName)
        {
            // The lookup is synchronous, so the icon is applied right away.
            Sprite sprite = ToolMgr.Ins.GetPlayerIcon(skinName);
            SetIcon(sprite);
        }

        private void GetPlayerIconCallBack(Sprite sprite)
        {

        }

        private void SetIcon(Sprite sprite)
        {
            imgPlayerIcon.sprite = sprite;
            // SetNativeSize runs first, but the 40x40 sizeDelta below replaces its size, so every
            // icon ends up 40x40. The colour is reset to opaque white.
            imgPlayerIcon.SetNativeSize();
            imgPlayerIcon.color = new Color(1, 1, 1, 1);
            imgPlayerIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
        }

        private void Update()
        {

        }

        /// <summary>
        /// 设置聊天文字信息
        /// </summary>
        public void SetTxtMessageInfo(string message,string skinCode)
        {
            // Preferred-size fitting is restored first because a previous long message may have
            // left both fitters Unconstrained.
            txtMessageBottom.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            txtMessageTop.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;

            txtMessageBottom.text = message;
            SetPlayerIcon(skinCode);

            txtMessageTop.text = txtMessageBottom.text;

            RectTransform rect_txtMessageBottom = txtMessageBottom.GetComponent<RectTransform>();
            // Forces the fitter to apply now, so sizeDelta.x holds the text's unwrapped preferred
            // width.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect_txtMessageBottom);

            // Example: a message measured at 500 wide gets fixed at 380. With the fitters
            // Unconstrained the text wraps, and preferredHeight below returns the wrapped height.
            if (rect_txtMessageBottom.sizeDelta.x > maxTxtWidth)
            {
                txtMessageBottom.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                txtMessageTop.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

                Vector2 size = txtMessageBottom.GetComponent<RectTransform>().sizeDelta;
                txtMessageBottom.GetComponent<RectTransform>().sizeDelta = new Vector2(maxTxtWidth, size.y);
                txtMessageTop.GetComponent<RectTransform>().sizeDelta = new Vector2(maxTxtWidth, size.y);
            }

            float txtW =  txtMessageBottom.GetComponent<RectTransform>().rect.width;

            float txtH = txtMessageBottom.preferredHeight;

            // The row is always 300 wide. Its height is the text height plus 10 for padding.
            GetComponent<RectTransform>().sizeDelta = new Vector2(300,txtH + 10);

            // Started by string name, so renaming IEDelaySetItemPos makes this call fail at run
            // time with no compile error.
            StartCoroutine("IEDelaySetItemPos");
        }

        /// <summary>
        /// 设置图片聊天信息
        /// </summary>
        public void SetPictureMessageInfo(string skinCode, string fullPath,Transform pictureMessageTf,Texture2D texture2D)
        { 
            SetPlayerIcon(skinCode);

            txtMessageBottom.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            txtMessageTop.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;

            RectTransform rect_pictureMessageTf = pictureMessageTf.GetComponent<RectTransform>();

            // Scaled content takes its width and height from the two values
            // ToolMgr.Ins.SetRelativeLength returns for the 300 limit and the image's sprite
            // texture.
            if (rect_pictureMessageTf.sizeDelta.x >= maxPictureWidth)
            {
                Image imgPicture = pictureMessageTf.GetComponent<Image>();
                int[] relativeLength = ToolMgr.Ins.SetRelativeLength(maxPictureWidth, imgPicture.sprite.texture);
                rect_pictureMessageTf.sizeDelta = new Vector2(relativeLength[0], relativeLength[1]);
            }
            
            // Setting Transform.parent keeps the world scale, so localScale is reset to one under
            // the new parent.
            pictureMessageTf.parent = txtMessageTop.transform;
            pictureMessageTf.localScale = Vector3.one;

            RectTransform rect_txtMessageBottom = txtMessageBottom.GetComponent<RectTransform>();
            RectTransform rect_txtMessageTop = txtMessageTop.GetComponent<RectTransform>();

            LayoutRebuilder.ForceRebuildLayoutImmediate(rect_pictureMessageTf);

            Vector2 size = rect_pictureMessageTf.sizeDelta;

            // The bottom fitter is turned off so it can't overwrite the media size copied into it
            // on the next line.
            txtMessageBottom.GetComponent<ContentSizeFitter>().enabled = false;

            rect_txtMessageBottom.sizeDelta = rect_pictureMessageTf.sizeDelta;

            float txtW = rect_txtMessageTop.rect.width;

            float txtH = rect_txtMessageBottom.sizeDelta.y;

            // Row height is the media height plus 10.
            GetComponent<RectTransform>().sizeDelta = new Vector2(300, txtH + 10);

            StartCoroutine("IEDelaySetItemPos");
        }

        public void SetVideoMessageInfo(string skinCode, string fullPath, Transform videoMessageTf, Texture2D texture2D)
        {
            SetPlayerIcon(skinCode);

            txtMessageBottom.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            txtMessageTop.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;

            RectTransform rect_videoMessageTf = videoMessageTf.GetComponent<RectTransform>();

            if (rect_videoMessageTf.sizeDelta.x >= maxPictureWidth)
            {
                Image imgPicture = videoMessageTf.GetComponent<Image>();
                int[] relativeLength = ToolMgr.Ins.SetRelativeLength(maxPictureWidth, imgPicture.sprite.texture);
                rect_videoMessageTf.sizeDelta = new Vector2(relativeLength[0], relativeLength[1]);
            }

            videoMessageTf.parent = txtMessageTop.transform;
            videoMessageTf.localScale = Vector3.one;

            // Find returns null if the video object has no child named ImgPlayVideo, and this line
            // then throws.
            videoMessageTf.transform.Find("ImgPlayVideo").localScale = Vector3.one;

            RectTransform rect_txtMessageBottom = txtMessageBottom.GetComponent<RectTransform>();
            RectTransform rect_txtMessageTop = txtMessageTop.GetComponent<RectTransform>();

            LayoutRebuilder.ForceRebuildLayoutImmediate(rect_videoMessageTf);

            Vector2 size = rect_videoMessageTf.sizeDelta;

            txtMessageBottom.GetComponent<ContentSizeFitter>().enabled = false;

            rect_txtMessageBottom.sizeDelta = rect_videoMessageTf.sizeDelta;

            float txtW = rect_txtMessageTop.rect.width;

            float txtH = rect_txtMessageBottom.sizeDelta.y;

            GetComponent<RectTransform>().sizeDelta = new Vector2(300, txtH + 10);



            StartCoroutine("IEDelaySetItemPos");
        }


        IEnumerator IEDelaySetItemPos()
        {
            yield return new WaitForSeconds(0.01f);

            // If no UIChat is open, the row keeps its position and the scrollbar is left alone.
            if (SingletonMono<UIMgr>.Ins.GetUI<UIChat>() != null)
            {
                RectTransform container = SingletonMono<UIMgr>.Ins.GetUI<UIChat>().container.GetComponent<RectTransform>();

                // cntH is the container height before this row is added. A height of 0 means this
                // is the first row, which goes at offset 0.
                float cntH = container.rect.height;
                float itemH = GetComponent<RectTransform>().rect.height;
                container.sizeDelta = new Vector2(maxTxtWidth, cntH + itemH + interval);
                float offset = 0;

                if (cntH == 0)
                {
                    offset = 0;
                }
                else
                {
                    cntH = container.rect.height;
                    // Assuming rect height follows sizeDelta, a 100-high container with a 50-high
                    // row and interval 10 grows to 160. The offset is then -(160-50)+10 = -100,
                    // which is minus the previous height.
                    offset = -(cntH - itemH) + interval;
                }

                Debugger.Log("itemPosY=======" + offset.ToString());
                GetComponent<RectTransform>().localPosition = new Vector3(150, offset, 0);

                yield return new WaitForSeconds(0.01f);
                // The second wait gives the grown container a frame to lay out before the
                // scrollbar is moved to 0.
                SingletonMono<UIMgr>.Ins.GetUI<UIChat>().scrollbar.value = 0;
            }
        }

    }
}
