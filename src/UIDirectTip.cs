/*
 * Shows a tip text and an arrow pointing toward LocalData.currTargetObj when that target is off
 * screen. Each frame while the target exists, SetCam picks the camera, and SetGuid projects the
 * target to screen space. A visible target hides the arrow; otherwise the arrow is rotated from
 * the screen centre toward the target and placed near the screen edge that direction crosses.
 * GetNode handles the left and right edges and GetNode2 the top and bottom. UpdateTipDengAnim is a
 * separate public step that pulses a CanvasGroup's alpha between 0 and 1.
 */
using DG.Tweening;
using MS;
using NWH.Common.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using YooAsset;
using System;

public class UIDirectTip : UIBase
{
    public Text txtContent;
    public Image imgTipBG;
    public Image imgTipDeng;
    public Image ImgArrow;

    Tween tweenTipBG;
    float tipBGAnimTime = 0.2f;
    /// <summary>
    /// Speed factor for the pulse; UpdateTipDengAnim overwrites it on every call.
    /// </summary>
    float tipDengAnimTime = 1;
    /// <summary>
    /// Pulse direction: true fades in, false fades out; it flips at the 0 and 1 limits.
    /// </summary>
    bool isAddDengAnimTime = false;

    string content;

    /// <summary>
    /// Refreshed from LocalData.currTargetObj on each Update.
    /// </summary>
    Transform target;
    Camera cam;

    Vector3 prePos = Vector3.zero;

   
    private float currDriveTime = 0;

    public override void Open(params object[] args)
    {
        base.Open(args);
        // Requires at least one argument, whose ToString becomes the tip text.
        content = args[0].ToString();
        SetContent(content);
    }
    public void SetContent(string content = "")
    {
        txtContent.text = content;
    }


    protected override void Start()
    {
        base.Start();
    }

    void SetCam()
    {
        if (target == null)
        {
            return;
        }

        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (player == null)
        {
            return;
        }

        if (player.GetComponent<MirrorPlayer>() == null)
        {
            return;
        }

        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();

        // The vehicle camera is used only when the vehicle changer singleton exists and the player
        // has a car controller; the other paths use Camera.main.
        if (CharacterVehicleChanger.Instance != null)
        {
            if (mirrorPlayer.rCCP_CarController != null)
            {
                // Uses the Camera on the first child of the CameraChanger found under the nearest
                // vehicle.
                Camera newCam = CharacterVehicleChanger.Instance._nearestVehicle.GetComponentInChildren<NWH.Common.Cameras.CameraChanger>().transform.GetChild(0).GetComponent<Camera>();
                if (cam != newCam)
                {
                    cam = newCam;
                }
            }
            else
            {
                if (cam != Camera.main)
                {
                    cam = Camera.main;
                }
            }
        }
        else
        {
            if (cam != Camera.main)
            {
                cam = Camera.main;
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // Nothing updates while there is no target, so the arrow keeps its last state.
        if (LocalData.currTargetObj != null)
        {
            target = LocalData.currTargetObj.transform;
            SetCam();
            SetGuid();
        }
    }

    #region 控制UI界面的方法

    public void UpdateTipDengAnim(float time)
    {
        tipDengAnimTime = time;

        // The given time is scaled by 0.02, so time 50 gives a rate of 1 alpha per second and a
        // full fade takes about 1 s.
        tipDengAnimTime *= 0.02f;

        float animAlphaValue = imgTipDeng.GetComponent<CanvasGroup>().alpha;
        // At a limit, the value is clamped and the direction reversed before the step, so alpha
        // swings between 0 and 1.
        if (animAlphaValue >= 1)
        {
            animAlphaValue = 1;
            isAddDengAnimTime = false;
        }
        if (animAlphaValue <= 0)
        {
            animAlphaValue = 0;
            isAddDengAnimTime = true;
        }

        if (isAddDengAnimTime)
        {
            animAlphaValue += Time.deltaTime * tipDengAnimTime;
        }
        else
        {
            animAlphaValue -= Time.deltaTime * tipDengAnimTime;
        }

        imgTipDeng.GetComponent<CanvasGroup>().alpha = animAlphaValue;
    }

    #endregion


    /// <summary>  
    /// 屏幕坐标箭头指引  
    /// </summary>
    void SetGuid()
    {
        // Unity's implicit bool check on target is false for destroyed objects as well as null.
        if (target && cam != null)
        {
            Vector3 targetScreenPoint = cam.WorldToScreenPoint(target.transform.position);
            // On screen means x and y inside the screen and z greater than 0, that is, in front of
            // the camera.
            if (0 < targetScreenPoint.x && targetScreenPoint.x < Screen.width && targetScreenPoint.y > 0 && targetScreenPoint.y < Screen.height && targetScreenPoint.z > 0)
            {
                ImgArrow.gameObject.SetActive(false);
            }
            else
            {
                ImgArrow.gameObject.SetActive(true);
                // A point behind the camera projects mirrored, so it is mirrored about the screen
                // centre to point the right way.
                if (targetScreenPoint.z < 0)
                {
                    targetScreenPoint.x = Screen.width - targetScreenPoint.x;
                    targetScreenPoint.y = Screen.height - targetScreenPoint.y;
                }

                Vector3 centerScreenPoint = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                Vector3 direction = targetScreenPoint - centerScreenPoint;
                // Angle from the centre to the target in degrees, counter-clockwise from the
                // right; a target straight above gives 90.
                float rotateAngle = (Mathf.Atan2(direction.y, direction.x)) * Mathf.Rad2Deg;
                ImgArrow.transform.localEulerAngles = new Vector3(0, 0, rotateAngle);

                // k is the slope of the screen diagonal: when |dy/dx| is at most k, the ray leaves
                // through the left or right edge, otherwise through the top or bottom. At
                // 1920x1080, k is 0.5625, so direction (100, 50) exits a side edge.
                float k = (float)Screen.height / (float)Screen.width;
                // The arrow's sizeDelta.x is read here, and 14% of it is kept as the inset from
                // the edge.
                float guideHeight = ImgArrow.GetComponent<RectTransform>().sizeDelta.x;
                if (System.Math.Abs(direction.y / direction.x) <= k)
                {
                    // A target left of the screen puts the arrow at x equal to the inset;
                    // otherwise at the screen width minus the inset.
                    if (targetScreenPoint.x < 0)
                    {
                        ImgArrow.transform.position = GetNode(targetScreenPoint, centerScreenPoint, guideHeight * 0.14f);
                    }
                    else
                    {
                        ImgArrow.transform.position = GetNode(targetScreenPoint, centerScreenPoint, Screen.width - guideHeight * 0.14f);
                    }
                }
                else
                {
                    if (targetScreenPoint.y < 0)
                    {
                        ImgArrow.transform.position = GetNode2(targetScreenPoint, centerScreenPoint, guideHeight * 0.14f);
                    }
                    else
                    {
                        ImgArrow.transform.position = GetNode2(targetScreenPoint, centerScreenPoint, Screen.height - guideHeight * 0.14f);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Scales the centre-to-point vector so its end lands at y = v, by the factor |startpos.y − v|
    /// / |pos.y − startpos.y|. With centre (960,540), point (1200,1500) and v 1060, the direction
    /// (240,960) is scaled by 520/960, giving (1090,1060).
    /// </summary>
    Vector3 GetNode2(Vector3 pos, Vector3 startpos, float v)
    {
        // 当前点坐标
        pos = new Vector3(pos.x, pos.y, 0);
        // 当前点与起点坐标差
        Vector3 direction = pos - startpos;
        Vector3 posHave = direction * (Mathf.Abs(startpos.y - v) / Mathf.Abs(pos.y - startpos.y));
        return startpos + posHave;
    }
    /// <summary>
    /// Same as GetNode2 but along x: the result lies on the line from startpos toward pos where x
    /// equals v.
    /// </summary>
    Vector3 GetNode(Vector3 pos, Vector3 startpos, float v)
    {
        // 当前点坐标
        pos = new Vector3(pos.x, pos.y, 0);
        // 当前点与起点坐标差
        Vector3 direction = pos - startpos;
        Vector3 posHave = direction * (Mathf.Abs(startpos.x - v) / Mathf.Abs(pos.x - startpos.x));
        return startpos + posHave;
    }
}
