/*
 * Progress dialog: Open takes the hint text, whether to show the cancel button, and the callback
 * that button runs before the dialog closes. Callers push progress through UpdateProgress as an
 * Image fill amount, which Image keeps within 0 to 1.
 */
using MS;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIOperateWaitHintWithProgress : UIBase
{
    public Image imgLoadingIcon;
    public Text textHintContent;
    public Image progressBar;
    public Button cancelBtn;

    public override void Open(params object[] args)
    {
        base.Open(args);
        textHintContent.text = args[0].ToString();
        BindEvent((bool)args[1], (UnityAction)args[2]);
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Update()
    {
        base.Update();
    }

    public void BindEvent(bool show, UnityAction unityAction)
    {
        if (show)
        {
            cancelBtn.gameObject.SetActive(true);
            cancelBtn.onClick.AddListener(unityAction);
            cancelBtn.onClick.AddListener(() => Close());
        }
        else
        {
            cancelBtn.gameObject.SetActive(false);
        }
    }

    public void UpdateProgress(float p)
    {
        progressBar.fillAmount = p; 
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        progressBar.fillAmount = 0;
        // Removing the listeners here keeps each later Open from stacking a second copy of the
        // callback and close action.
        cancelBtn.onClick.RemoveAllListeners();
    }
}
