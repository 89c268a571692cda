/*
 * Pressing M shows or hides the map RawImage. UIBase.Update still runs first on every frame.
 */
using DG.Tweening;
using MS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIMap : UIBase
{
    /// <summary>
    /// True means the next M press shows the map. It starts true, so the first press shows the map.
    /// </summary>
    bool isOpenMap = true;
    public RawImage rawImageMap;

    protected override void Update()
    {
        base.Update();

        if(Input.GetKeyDown(KeyCode.M))
        {
            if (isOpenMap)
            {
                rawImageMap.gameObject.SetActive(true);
                isOpenMap = false;
            }
            else
            {
                rawImageMap.gameObject.SetActive(false);
                isOpenMap = true;
            }
        }
    }
}
