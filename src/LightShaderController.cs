/*
 * Drives the "_RimPower" shader float on skin materials, either pulsing it between 0 and 1 or
 * holding it at 0 or 1. Start takes the material from the first child's SkinnedMeshRenderer.
 * Update does nothing, so each call to a pulse method advances the pulse by one frame's step.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightShaderController : MonoBehaviour
{
    public float rimSpeed = 3f;
    public string skinName = "WOLF";

    List<Material> childs;
    float rim;
    float target;

    public Material material;

    void Awake()
    {
        childs = new List<Material>();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (transform.childCount >= 1)
        {
            // 获取第一个子物体的材质
            material = transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().material;
        }
    }


    /// <summary>
    /// Collects the materials of children whose names contain skinName and restarts the pulse from
    /// 0 toward 1.
    /// </summary>
    void searchAllSkin()//获取所有皮肤的材质
    {
        
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name.Contains(skinName))
            {
                Material material = child.GetComponent<SkinnedMeshRenderer>().material;
                childs.Add(material);
            }
        }
        rim = 0;
        target = 1;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void singleSkinShader()//单个皮肤的闪烁效果
    {
        // rim eases toward target, and once within 0.05, target flips between 0 and 1. With
        // rimSpeed 3 and deltaTime 0.02, each call closes 6% of the gap. With both at their
        // default 0, the first call flips target to 1.
        if (Mathf.Abs(rim - target) < 0.05)
        {
            target = 1 - target;
        }
        rim = Mathf.Lerp(rim, target, Time.deltaTime * rimSpeed);
        material.SetFloat("_RimPower", rim);
    }

    public void closeSkinShader()// 关闭完整的皮肤闪烁效果
    {
        material.SetFloat("_RimPower", 0);
    }

    public void setSkinShader()// 设置稳定的白色皮肤材质
    {
        material.SetFloat("_RimPower", 1);
    }

    void allSkinFlashShader()//所有皮肤闪烁效果
    {


        if (Mathf.Abs(rim - target) < 0.05)
        {
            target = 1 - target;
        }
        rim = Mathf.Lerp(rim, target, Time.deltaTime * rimSpeed);
        for (int i = 0; i < childs.Count; i++)
        {
            childs[i].SetFloat("_RimPower", rim);
        }
    }


}
