using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wait hint: with no args it shows an empty panel with no icon and no auto-close; with a message
/// it closes itself after 10 s.
/// </summary>
public class UIOperateWaitHint : UIBase
{
    public Image imgLoadingIcon;
    public Text textHintContent;

    private float time = 10f;

    public override void Open(params object[] args)
    {
        base.Open(args);
        if (args == null || args.Length == 0)
        {
            textHintContent.text = "";
            imgLoadingIcon.gameObject.SetActive(false);
        }
        else
        {
            imgLoadingIcon.gameObject.SetActive(true);
            textHintContent.text = args[0].ToString();
            Invoke("DelayCloseUIOperateWaitHint", time);
        }
    }

    void DelayCloseUIOperateWaitHint()
    {
        Close();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Cancelling here keeps a timer from an earlier Open from closing a later one early.
        CancelInvoke("DelayCloseUIOperateWaitHint");
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Update()
    {
        base.Update();
    }

}
