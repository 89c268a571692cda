/*
 * Loading panel with a timeout. OnEnable reads the limit from config.txt, FixedUpdate counts
 * elapsed time, and Init, OnDisable and the timeout share two flags that decide what a timeout
 * does. After Init the first timeout resets the player run info and restarts the count; a loading
 * opened after an earlier close shows a network tip and closes instead.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UILoading : UIBase
{
    public Image imgBG;

    private string content;
    bool isFirstLoading = true;

    private float currLoadingTime;
    private float maxLoadingTime;

    private bool isOtherLoading;

    public override void Open(params object[] args)
    {
        base.Open(args);

        // args[0] is required; its text picks the background through SetBGColor.
        content = args[0].ToString();

        SetBGColor(content);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        currLoadingTime = 0f;
        INIParser iniParser = new INIParser();
        iniParser.Open(Application.streamingAssetsPath + "/config.txt");
        // The limit is in seconds, with "60" passed as the fallback; the text must parse as a
        // float.
        string maxLoadingTimeStr = iniParser.ReadValue("LoadingTimer", "MaxLoadingTime", "60");
        maxLoadingTime = float.Parse(maxLoadingTimeStr);

        Debugger.Log("maxLoadingTime======" + maxLoadingTime.ToString());
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        currLoadingTime = 0f;
        // Once a loading has closed, later ones are other loadings, also when its first timeout
        // already cleared isFirstLoading.
        if (!isOtherLoading)
        {
            isOtherLoading = true;
        }
        isFirstLoading = false;
    }

    public void Init()
    {
        currLoadingTime = 0f;
        isFirstLoading = true;
        isOtherLoading = false;
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // Inside FixedUpdate, Time.deltaTime gives the fixed step, so with a 0.02 s step the 60 s
        // limit is passed after 3000 steps.
        currLoadingTime += Time.deltaTime;

        if (currLoadingTime > maxLoadingTime)
        {
            if (isFirstLoading)
            {
                PlayerRolesMaster.Ins.ResetPlayerRunInfo();
                var lp = PlayerRolesMaster.Ins.localPlayer;
                currLoadingTime = 0f;
                isFirstLoading = false;
            }

            // When neither flag is set, as after a first timeout has cleared isFirstLoading,
            // nothing happens and the panel stays open.
            if (isOtherLoading)
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, new object[]
                {
                    "Due to unstable network, players are unable to teleport to destination. Please ensure that the network signal is functioning properly and try again.",
                    10
                });

                currLoadingTime = 0f;
                Close();
            }
        }

    }

    /// <summary>
    /// 设置背景底色
    /// </summary>
    /// <param name="content"></param>
    public void SetBGColor(string content = "")
    {
        // Any other value, including the default empty string, leaves the colour unchanged; HideBG
        // keeps the image white but fully transparent.
        switch (content)
        {
            case "DisplayBG":
                imgBG.color = new Color(1f, 1f, 1f, 1f);
                break;
            case "HideBG":
                imgBG.color = new Color(1f, 1f, 1f, 0f);
                break;
        }
    }

}
