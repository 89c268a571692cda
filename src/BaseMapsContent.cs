/*
 * Each time the object is enabled while the current base material name is "Sand (Beach)", resets
 * the child toggles so only the first one is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseMapsContent : MonoBehaviour
{
    private Toggle[] toggles;

    private void Awake()
    {
        toggles = GetComponentsInChildren<Toggle>();
    }
    private void OnEnable()
    {
        if (LocalData.currSpaceTemplateBaseMaterialName == "Sand (Beach)")
        {
            ResetBaseMapsToggles();
        }
    }

    /// <summary>
    /// 设置基础地图的Toggle
    /// </summary>
    public void ResetBaseMapsToggles()
    {
        // An empty array leaves nothing to change; otherwise index 0 is switched on and every
        // other toggle off.
        if (toggles.Length > 0)
        {
            for (int i = 0; i < toggles.Length; i++)
            {
                if (i == 0)
                {
                    toggles[i].isOn = true;
                }
                else
                {
                    toggles[i].isOn = false;
                }
            }
        }
    }

}
