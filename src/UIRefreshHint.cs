/*
 * Displays a hint: Open takes the text from args[0] and SetContent writes it to the label.
 */
using MS;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIRefreshHint : UIBase
{
    public Text textContent;
    string content;
    public override void Open(params object[] args)
    {
        base.Open(args);
        // args needs at least one non-null element, otherwise this line throws.
        content = args[0].ToString();
        SetContent(content);
    }
    public void SetContent(string content = "", Action clickEvent = null)
    {
        textContent.text = content;
    }
}
