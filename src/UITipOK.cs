/*
 * Shows a message with an OK button that runs an optional callback given to Open or SetContent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MS;

public class UITipOK : UIBase
{
    public Text textTip;
    public Button buttonOK;
    private Action eventOk;

    protected override void Awake()
    {
        base.Awake();
        Trigger.Get(buttonOK.gameObject).onClick += ClickOK;
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        // With no arguments, the previous text and callback stay.
        if (args.Length < 1)
        {
            return;
        }

        var title = args[0].ToString();
        // A second argument that is not an Action means no callback.
        var okEvent = args.Length > 1 ? args[1] as Action : null;
        SetContent(title, okEvent);
    }

    public void SetContent(string title, System.Action eventOk = null)
    {
        textTip.text = title;
        this.eventOk = eventOk;
    }

    private void ClickOK(GameObject sender)
    {
        // Clicking OK only runs the callback; nothing here closes the panel.
        if (eventOk != null)
        {
            eventOk();
        }
    }
}
