using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 带子选项的工具按钮：显示或隐藏它的子选项。With no list set, the options are the children of
/// this object.
/// </summary>
public class BtnTool : MonoBehaviour
{
    public List<GameObject> btnChildObjs = new List<GameObject>();

    public void ShowOrHideBtnChildObj(bool isShow)
    {
        if (btnChildObjs.Count > 0)
        {
            foreach (GameObject obj in btnChildObjs)
            {
                if (obj != null) obj.SetActive(isShow);
            }
            return;
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(isShow);
        }
    }
}
