/*
 * HUD for the jet the local player is driving. PlayCrossHairUIAnim pulses or fades the crosshair's
 * red channel and ShowOrHideLockedHint toggles the lock text. Awake routes the map camera into a
 * temporary render texture that is shown on a RawImage and released in OnDestroy. Update finds the
 * local player and then its jet over successive frames, and while the jet is active it prints the
 * speed as a percentage of the jet's maximum.
 */
using DG.Tweening;
using MS;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIWarjetController : UIBase
{
    public Text txtLockedHint;
    public Image imgCrossHair;
    public Text textSpeed;
    public RawImage rawImageMap;
    public GameObject mapObj;
    Tween tweenAnim;

    Transform player;

    /// <summary>
    /// Holds the pulse direction between calls, so each call moves the colour one step.
    /// </summary>
    bool isAddColorR;//true = r颜色叠加“红色”值,false =r颜色叠加“透明度”值

    RenderTexture renderTextureMap;

    DriveWarjet driveWarjet;
    GameObject driveWarjetObj;

    public float animTime = 10;

    /// <summary>
    /// The colour changes by Time.deltaTime * animTime per call, so the animation advances only
    /// when the method is called. With animTime 10 and a 0.016 s frame, red moves by 0.16 per call,
    /// so a 0-to-1 sweep takes about 0.1 s. Alpha stays at 150/255, which is about 0.59.
    /// </summary>
    public void PlayCrossHairUIAnim(bool isTwinkle)
    {
        float currentColor_r;

        if (isTwinkle)
        {
            currentColor_r = imgCrossHair.color.r;

            // Near either end, red snaps to exactly 1 or 0 and the direction flips, which keeps
            // the pulse inside the 0 to 1 range.
            if (currentColor_r >= 0.99f)
            {
                currentColor_r = 1;
                isAddColorR = false;
            }

            if(currentColor_r <= 0.01f)
            {
                currentColor_r = 0;
                isAddColorR = true;
            }

            if(isAddColorR)
            {
                currentColor_r += Time.deltaTime * animTime;
            }
            else
            {
                currentColor_r -= Time.deltaTime * animTime;
            }
            imgCrossHair.color = new Color(currentColor_r, 0, 0, 150 / 255f);//颜色暗：0，颜色亮1
        }
        else
        {
            // When the pulse stops, red fades toward 0 and is then held at 0. For example, 0.5
            // becomes 0.34 after one 0.016 s step.
            currentColor_r = imgCrossHair.color.r;

            if (currentColor_r <= 0.01f)
            {
                currentColor_r = 0;
                imgCrossHair.color = new Color(currentColor_r, 0, 0, 150 / 255f);//颜色暗：0，颜色亮1
                return;
            }

            currentColor_r -= Time.deltaTime * animTime;
            imgCrossHair.color = new Color(currentColor_r, 0, 0, 150 / 255f);//颜色暗：0，颜色亮1
        }
    }

    public void ShowOrHideLockedHint(bool isShow)
    {
        if(isShow)
        {
            // SetActive is called only when the state actually changes.
            if(!txtLockedHint.gameObject.activeSelf)
            {
                txtLockedHint.gameObject.SetActive(true);
            }
        }
        else
        {
            if (txtLockedHint.gameObject.activeSelf)
            {
                txtLockedHint.gameObject.SetActive(false);
            }
        }
    }

    //需要将主相机渲染的图片代替UI图片,必须等RT初始化再赋值，不然生成的图片是黑色的
    protected override void Awake()
    {
        base.Awake();
        // The texture is 1080x1080 with a 24-bit depth buffer. An antiAliasing value of 1 means no
        // multisampling.
        renderTextureMap = RenderTexture.GetTemporary(1080, 1080, 24);
        renderTextureMap.antiAliasing = 1;
        rawImageMap.texture = renderTextureMap;
        // The map camera renders into the same texture that the RawImage shows.
        CamMapMgr.Ins.SetMapCamTargetTexture(renderTextureMap);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // A texture taken with GetTemporary must be handed back with ReleaseTemporary, so these
        // two calls stay paired.
        RenderTexture.ReleaseTemporary(renderTextureMap);
    }

    protected override void Update()
    {
        base.Update();
        if(player == null)
        {
            // The local player may not exist yet, so the lookup is repeated every frame until it
            // succeeds. Finding the jet waits until a later frame.
            player = PlayerRolesMaster.Ins.localPlayer;
        }
        else
        {
            if(driveWarjetObj == null)
            {
                if(player.GetComponent<MirrorPlayer>() != null)
                {
                    driveWarjetObj = player.GetComponent<MirrorPlayer>().currentDriveWarjet;
                    driveWarjet = driveWarjetObj.GetComponent<DriveWarjet>();
                }
            }
            else
            {
                // For example, airplaneSpeed 250 with maxSpeed 400 gives a rate of 0.625, which is
                // shown as "Speed:62" because Math.Truncate drops the fraction.
                if(driveWarjetObj.activeSelf)
                {
                    float speedRate = driveWarjet.airplaneSpeed / driveWarjet.maxSpeed;
                    textSpeed.text = "Speed:" + Math.Truncate(speedRate * 100);
                }
               
            }
        }
    }
}
