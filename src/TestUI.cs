/*
 * On each left mouse press over UI or an active IMGUI control, re-activates and selects the
 * selected object's InputField if it has one, and logs the object's name; otherwise it logs that
 * nothing is selected. The pointer methods only log.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class TestUI : MonoBehaviour
{
    public List<InputField> inputFields = new List<InputField>();
 
    #region 点击事件
    public void OnPointerClick(PointerEventData eventData)
    {

        Debugger.Log("OnPointerClick");
    }
    #endregion
 
    #region 事件之滑动进入
    public void OnPointerEnter(PointerEventData eventData)
    {
        Debugger.Log("OnPointerEnter");
    }
    #endregion
 
    #region 事件之滑动结束
    public void OnPointerExit(PointerEventData eventData)
    {
        Debugger.Log("OnPointerExit");
    }
    #endregion
 
    // Use this for initialization
    void Start()
    { 
    }
 
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) )
        {
            // hotControl is non-zero while an IMGUI control holds the mouse, so those presses
            // count as UI clicks too.
            if (EventSystem.current.IsPointerOverGameObject() || GUIUtility.hotControl != 0)
            {//说明只点了UI物体
                GameObject selectObj = EventSystem.current.currentSelectedGameObject; 
                
                if (selectObj != null)
                {
                    // Only a selected object that carries an InputField is re-activated; for any
                    // other object GetComponent returns null here.
                    InputField field = selectObj.GetComponent<InputField>();
                    if (field != null)
                    {
                        field.ActivateInputField();
                        field.Select();
                    }
                    Debugger.Log("objName=" + selectObj.name);
                }
                else
                {
                    Debugger.Log("没选中物体1");

                }
            }
            else
            {
                Debugger.Log("没选中物体2");

            }
        } 
    }
}
