/*
 * Two clickable areas drive the colour. A click on the hue bar moves its marker, recomputes the
 * hue from the click height and builds a new saturation/brightness texture for that hue. A click
 * on the panel only moves the panel marker. Both paths then recompute currentColor from the panel
 * marker's position and the current hue, push it to the selected light, copy the picker state onto
 * its SpaceLightCtrl and raise onColorChanged. The markers' positions are the shared state read
 * back by UpdateColor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 颜色选择器：竖直的色相条和饱和度/明度面板。Picking a hue redraws the panel for that hue;
/// picking on the panel gives the colour (x = saturation, y = brightness). The colour goes to the
/// selected light (ObjectCtrl.spaceLight), and the picker state is saved on its SpaceLightCtrl so
/// LightInfoBase can show it again.
/// </summary>
public class ColorPick : MonoBehaviour
{
    public ColorPickClick hueClick;          // 色相条
    public ColorPickClick staurationClick;   // 饱和度面板
    public Image Saturation;                 // 饱和度面板的图片
    public RectTransform Point_Hue;          // 色相标记
    public RectTransform Point_Stauration;   // 饱和度标记
    public Sprite spriteStartStaur;          // 红色色相的面板图

    public Color currentHue = Color.red;
    public Color currentColor = Color.white;
    public int saturationTextureSize = 64;

    public event Action<Color> onColorChanged;

    private void Awake()
    {
        // Missing click areas are skipped, and that part of the picker simply stays inactive.
        if (hueClick != null) hueClick.Click.AddListener(OnHueClick);
        if (staurationClick != null) staurationClick.Click.AddListener(OnSaturationClick);
    }

    private void OnHueClick()
    {
        RectTransform bar = hueClick.transform as RectTransform;
        Rect rect = bar.rect;
        // The click is clamped to the bar's rect, so a drag past either end pins the marker to
        // that end.
        float y = Mathf.Clamp(hueClick.ClickPoint.y, rect.yMin, rect.yMax);
        Point_Hue.anchoredPosition = new Vector2(Point_Hue.anchoredPosition.x, y);
        Point_Hue.GetComponent<Image>().color = Color.white;

        // For example, with yMin -100 and height 200, a click at y 50 gives hue 0.75. At the very
        // top the hue is 1, and % 1 turns it back to 0, so both ends are red.
        float hue = rect.height > 0 ? (y - rect.yMin) / rect.height : 0f;
        currentHue = Color.HSVToRGB(Mathf.Clamp01(hue) % 1f, 1f, 1f);
        // Each hue click builds a fresh texture and sprite for the panel.
        Saturation.sprite = CreateSaturationSprite(currentHue);
        UpdateColor();
    }

    private void OnSaturationClick()
    {
        RectTransform panel = staurationClick.transform as RectTransform;
        Rect rect = panel.rect;
        float x = Mathf.Clamp(staurationClick.ClickPoint.x, rect.xMin, rect.xMax);
        float y = Mathf.Clamp(staurationClick.ClickPoint.y, rect.yMin, rect.yMax);
        Point_Stauration.anchoredPosition = new Vector2(x, y);
        Point_Stauration.GetComponent<Image>().color = Color.white;
        UpdateColor();
    }

    /// <summary>
    /// The colour under the saturation marker for the current hue.
    /// </summary>
    private void UpdateColor()
    {
        RectTransform panel = staurationClick.transform as RectTransform;
        Rect rect = panel.rect;
        Vector2 p = Point_Stauration.anchoredPosition;
        // For example, with xMin -50 and width 100, a marker at x 0 gives saturation 0.5.
        float s = rect.width > 0 ? Mathf.Clamp01((p.x - rect.xMin) / rect.width) : 0f;
        float v = rect.height > 0 ? Mathf.Clamp01((p.y - rect.yMin) / rect.height) : 0f;
        // Only the hue is taken from currentHue; saturation and brightness come from the marker.
        Color.RGBToHSV(currentHue, out float h, out _, out _);
        currentColor = Color.HSVToRGB(h, s, v);

        // The light is updated before listeners are notified, so handlers see the light already
        // changed.
        ApplyToSelectedLight();
        onColorChanged?.Invoke(currentColor);
    }

    private void ApplyToSelectedLight()
    {
        // With nothing selected, no light is changed, but onColorChanged still fires from
        // UpdateColor.
        GameObject obj = LocalData.currSelectedObj;
        if (obj == null)
            return;
        ObjectCtrl objectCtrl = obj.GetComponent<ObjectCtrl>();
        if (objectCtrl != null && objectCtrl.spaceLight != null)
        {
            objectCtrl.spaceLight.color = currentColor;
        }
        SpaceLightCtrl lightCtrl = obj.GetComponent<SpaceLightCtrl>();
        if (lightCtrl != null)
        {
            // The sprite, marker positions and hue are stored on the light so the picker can be
            // restored later exactly as it was left.
            lightCtrl.spriteStauration = Saturation.sprite;
            lightCtrl.pointStaurationPos = Point_Stauration.anchoredPosition;
            lightCtrl.hueCurrColor = currentHue;
            lightCtrl.pointHuePos = Point_Hue.anchoredPosition;
        }
    }

    /// <summary>
    /// 生成某色相的饱和度/明度面板：left white to right full hue, bottom black.
    /// </summary>
    private Sprite CreateSaturationSprite(Color hue)
    {
        // Size is at least 2 so that size - 1 below is never zero.
        int size = Mathf.Max(2, saturationTextureSize);
        Texture2D tex = new Texture2D(size, size, TextureFormat.RGB24, false);
        Color.RGBToHSV(hue, out float h, out _, out _);
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                // Dividing by size - 1 makes the last column and row exactly 1. With 64 pixels, x
                // = 63 gives full saturation.
                tex.SetPixel(x, y, Color.HSVToRGB(h, x / (float)(size - 1), y / (float)(size - 1)));
            }
        }
        tex.Apply();
        return Sprite.Create(tex, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
    }
}
