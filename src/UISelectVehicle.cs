/*
 * Vehicle picker whose type toggles swap the content shown in the scroll view. It closes on the
 * close button, or on any left click that is not on a selectable UI element. Before closing, each
 * path sets UIMain's isOpenSelectVehicleWin to true when UIMain exists.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MS;

public class UISelectVehicle : UIBase
{
    public Button btnClose;
    public ScrollRect scrollRect;
    public Toggle[] vehicleTypeToggles;
    public GameObject[] vehicleContentObjs;

    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectVehicleWin = true;
            }

            Close();
        });

        for (int i = 0; i < vehicleTypeToggles.Length; i++)
        {
            int temp = i;

            vehicleTypeToggles[i].onValueChanged.AddListener((isOn) =>
            {
                if (isOn && vehicleTypeToggles[temp].isOn)
                {
                    AudioMgr.Ins.PlayClickAudio("Click");
                    // Toggles and content objects are matched by index, so vehicleContentObjs must
                    // line up with vehicleTypeToggles and be at least as long.
                    scrollRect.content = vehicleContentObjs[temp].GetComponent<RectTransform>();
                }
            });
        }
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetMouseButtonDown(0))
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                // A click over UI that selected nothing, such as a panel background, counts as
                // clicking away.
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
                    {
                        SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectVehicleWin = true;
                    }
                    Close();
                }
            }
            else
            {
                // A click outside all UI also closes the picker.
                if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
                {
                    SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectVehicleWin = true;
                }
                Close();
            }
        }
    }
}
