/*
 * A text-input dialog. Open first clears all fields; when given exactly four arguments, it fills
 * the title, description, initial text and a callback. Confirm and Cancel both close the dialog
 * and pass true or false with the current input text to that callback.
 */
using System;
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UIInput : UIBase
{
    public Text textTitle;
    public Text textDesc;
    public InputField inputName;
    public Button buttonConfirm;
    public Button buttonCancel;

    private string title;
    private string desc;
    private string input;
    private Action<bool, string> clickEvent;

    protected override void Awake()
    {
        base.Awake();
        Trigger.Get(buttonConfirm.gameObject).onClick += ClickConfirm;
        Trigger.Get(buttonCancel.gameObject).onClick += ClickCancel;
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        // Calling with defaults blanks the texts and drops any earlier callback, so a reopen with
        // another argument count shows nothing left over and fires no old callback.
        SetContent();
        if (args.Length == 4)
        {
            title = args[0].ToString();
            desc = args[1].ToString();
            input = args[2].ToString();
            // The as cast gives null if the fourth argument is not an Action<bool, string>, and
            // then the buttons only close the dialog.
            clickEvent = args[3] as Action<bool, string>;
            SetContent(title, desc, input, clickEvent);
        }
    }

    void ClickConfirm(GameObject button)
    {
        // The callback runs after Close and still reads inputName.text, so the text typed is
        // passed on.
        Close();
        clickEvent?.Invoke(true, inputName.text);
    }

    void ClickCancel(GameObject button)
    {
        Close();
        clickEvent?.Invoke(false, inputName.text);
    }

    public void SetContent(string title = "", string desc = "", string input = "", Action<bool, string> clickEvent = null)
    {
        this.title = title;
        this.desc = desc;
        this.input = input;
        this.clickEvent = clickEvent;
        textTitle.text = title;
        textDesc.text = desc;
        inputName.text = input;
    }

    public void SetInputLimit(int limit)
    {
        inputName.characterLimit = limit;
    }
}
