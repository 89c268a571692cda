/*
 * Makes the child Image and RawImage graphics follow this button's color tint. Each frame it picks
 * the Button ColorBlock color for the pressed, highlighted or normal state, using the flags of the
 * required pointer-state component. It multiplies the button's own Image color by that color and
 * writes the result to every collected child.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//让子对象的图片颜色同步
[RequireComponent(typeof(UI_En_Ex_Pr_RL_QI))]
public class UI_SynchronizeButtonChildImageColors_Qi : MonoBehaviour
{
    public UI_En_Ex_Pr_RL_QI uI_En_Ex_Pr_RL;
    public Image image;
    public Button button;
    public List<MaskableGraphic> childMaskableGraphic = null;

    /// <summary>
    /// Reset runs when the component is added or reset in the editor. If the object has no Image or
    /// Button, the component removes itself; otherwise it collects the child Image and RawImage
    /// graphics other than the button's own image.
    /// </summary>
    private void Reset()
    {
        uI_En_Ex_Pr_RL = GetComponent<UI_En_Ex_Pr_RL_QI>();
        image = GetComponent<Image>();
        button = GetComponent<Button>();
        if(image == null || button == null)
        {
            DestroyImmediate(this);
            return;
        }
        List<MaskableGraphic> tmpMaskableGraphic = new List<MaskableGraphic>(button.transform.GetComponentsInChildren<MaskableGraphic>());
        tmpMaskableGraphic.Remove(image);

        childMaskableGraphic = new List<MaskableGraphic>();
        foreach (var item in tmpMaskableGraphic)
        {
            if(item is RawImage || item is Image)
            {
                childMaskableGraphic.Add(item);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        Color targetColor;
        // Press takes precedence over hover. For example, an own color of (1, 0.5, 0.5, 1) times a
        // pressed color of (0.8, 0.8, 0.8, 1) gives (0.8, 0.4, 0.4, 1) for every child.
        if (uI_En_Ex_Pr_RL.press)
        {
            targetColor = image.color * button.colors.pressedColor;
        }
        else if (uI_En_Ex_Pr_RL.hover)
        {
            targetColor = image.color * button.colors.highlightedColor;
        }
        else
        {
            targetColor = image.color * button.colors.normalColor;
        }
        foreach (var item in childMaskableGraphic)
        {
            item.color = targetColor;
        }
    }
}
