/*
 * Shows a paged picture book. Open takes a key from its first argument, resets to the first page
 * and calls setEBookInfo. setEBookInfo looks the key up in BookConstants.eBookDictionary, reads
 * each listed image file from disk, turns it into a sprite in bookPages, and displays the first
 * one. The left and right buttons wired in Awake move indexCount within bookPages, swap the
 * displayed sprite and update the one-based page label. bookPages must be filled by setEBookInfo
 * before paging means anything.
 */
using MS;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIEBookControl : UIBase, IPointerClickHandler
{
    public Button btnClose;
    public Sprite[] bookPages;
    /// <summary>
    /// Lookup key into BookConstants.eBookDictionary, set from the first Open argument.
    /// </summary>
    private string fileID = "";
    /// <summary>
    /// Zero-based index of the page on screen; the label shows indexCount + 1, and the hotspot
    /// methods keep it within 0 to bookPages.Length - 1.
    /// </summary>
    private int indexCount = 0;
    public Image spritePPTImage;
    public Button btnLift;
    public Button btnRight;
    public Text txtPageNumber;

    public override void Open(params object[] args)
    {
        base.Open(args);


        // Open needs at least one argument; its ToString value becomes the lookup key.
        fileID = args[0].ToString();
        Debugger.Log("UIEBookControl  Open  !fileID :" + fileID);
        // Reset before loading so the label reads "1" even when the key is empty or unknown.
        indexCount = 0;
        txtPageNumber.text = (indexCount + 1).ToString();
        setEBookInfo();
    }

    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() =>
        {
            Debugger.Log("UIEBookControl  Awake  !");
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });

        btnLift.onClick.AddListener(() =>
        {
            Debugger.Log("UIEBookControl  Awake  !");
            AudioMgr.Ins.PlayClickAudio("Click");
            LeftHotSpot();
        });

        btnRight.onClick.AddListener(() =>
        {
            Debugger.Log("UIEBookControl  Awake  !");
            AudioMgr.Ins.PlayClickAudio("Click");
            RightHotSpot();
        });


    }

    private void setEBookInfo()
    {
        // Logs every entry's page count and paths for diagnostics only; nothing here affects the
        // result.
        foreach (var item in BookConstants.eBookDictionary)
        {
            Debugger.Log(string.Format("Key: {0}, Count: {1}", item.Key, item.Value.Count));
            foreach (var book in item.Value)
            {
                Debugger.Log("    " + book);
            }
        }

        // Cleared first so an empty or unknown key leaves zero pages, and both hotspot guards then
        // return at once.
        bookPages = new Sprite[] { };
        if (string.IsNullOrEmpty(fileID))
        {
            Debugger.Log("BookConstants get image  is null ");
            return;
        }

        if (BookConstants.eBookDictionary.ContainsKey(fileID))
        {
            Debugger.Log("setEBookInfo    ! BookConstants.eBookDictionary.Count:" + BookConstants.eBookDictionary.Count.ToString());
            List<string> arrayListTemp = BookConstants.eBookDictionary[fileID];
            bookPages = new Sprite[arrayListTemp.Count];
            Debugger.Log("setEBookInfo    !fileID:" + fileID + " bookPages:"+ arrayListTemp.Count.ToString());
            for (int i = 0; i < arrayListTemp.Count; i++)
            {
                string imagePath = arrayListTemp[i];
                Debugger.Log("setEBookInfo    !fileID:" + fileID + "  imagePaht:" + imagePath);
                // Each listed path is opened as given and read whole into memory before decoding.
                FileStream fileStream = new FileStream(imagePath, FileMode.Open, FileAccess.Read);
                byte[] fileBytes = new byte[fileStream.Length];
                fileStream.Read(fileBytes, 0, (int)fileStream.Length);
                fileStream.Close();
                fileStream.Dispose();
                fileStream = null;
                // LoadImage resizes the texture to the decoded image, so the sprite rect below
                // uses texture2d.width and height rather than these starting values.
                int width = 300;
                int height = 372;
                Texture2D texture2d = new Texture2D(width, height);
                texture2d.LoadImage(fileBytes);
                Debugger.Log("setEBookInfo 2.1.2");
                Sprite newsprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f));
                // Only the first page is shown now, matching indexCount 0 set in Open.
                if (i == 0)
                {
                    spritePPTImage.sprite = newsprite;
                }
                bookPages[i] = newsprite;
                Debugger.Log("setEBookInfo 2.1.3");
            }
        }
        else
        {

            // For an unknown key bookPages stays empty and the image keeps whatever sprite it
            // already had.
            System.Console.WriteLine("未找 '" + fileID + "' image !");
        }
    }

    /// <summary>
    /// 点击事件处理函数
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            Debugger.Log("左键点击触发！");
        }
    }

    /// <summary>
    /// Steps back one page, for example from indexCount 2 it shows bookPages[1], sets indexCount to
    /// 1 and the label to "2"; at 0 it does nothing.
    /// </summary>
    public void LeftHotSpot()
    {
        Debugger.Log("左键点击触发！indexCount：" + indexCount.ToString());
        if (indexCount <= 0)
        {
            return;
        }
        spritePPTImage.sprite = bookPages[indexCount-1];
        indexCount--;

        txtPageNumber.text = (indexCount + 1).ToString();
    }

    /// <summary>
    /// Steps forward one page; with 5 pages, indexCount 3 shows bookPages[4] and label "5", while 4
    /// stops; with no pages Length - 1 is -1, so 0 &gt;= -1 returns.
    /// </summary>
    public void RightHotSpot()
    {
        Debugger.Log("键点击触发！indexCount：" + indexCount.ToString());
        if (indexCount >= bookPages.Length - 1)
        {
            return;
        }
        spritePPTImage.sprite = bookPages[indexCount + 1];
        indexCount++;
        txtPageNumber.text = (indexCount + 1).ToString();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    void Update()
    {

    }
}
