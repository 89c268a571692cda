/*
 * Car-selection window: opening it clears all car toggles, picking one stores a car key taken from
 * the toggle's name, and confirm passes that key to CarMgr.LoadCar unless the local player is
 * driving or flying. Awake wires every listener once, FocusIn resets the per-open state, and the
 * confirm button is switched on or off both here and through the ActiveSelectCarConfirmBtn event,
 * which OnDestroy removes.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MS;

public class UISelectCar : UIBase
{
    public Button btnClose;
    public Button btnConfirm;
    public ToggleGroup toggleGroup;
    public Toggle[] carsToggles;

    /// <summary>
    /// Car key from the chosen toggle; while it is empty, confirm loads nothing.
    /// </summary>
    private string currCarToggleName;

    public override void FocusIn()
    {
        base.FocusIn();
        currCarToggleName = "";
        // Switch-off has to be allowed first, or the group would force one toggle back on and the
        // loop below could not leave them all off.
        toggleGroup.allowSwitchOff = true;
        for (int i = 0; i < carsToggles.Length; i++)
        {
            if (carsToggles[i].isOn)
            {
                carsToggles[i].isOn = false;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");

            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
            Close();
        });

        for (int i = 0; i < carsToggles.Length; i++)
        {
            int temp = i;
            carsToggles[i].onValueChanged.AddListener((isOn) =>
            {
                // Only a toggle turning on is handled; the group also fires false for the toggle
                // it turns off.
                if (isOn && carsToggles[temp].isOn)
                {
                    AudioMgr.Ins.PlayClickAudio("Click");
                    if (toggleGroup.allowSwitchOff)
                    {
                        // After the first pick the group again keeps exactly one car on until the
                        // next FocusIn.
                        toggleGroup.allowSwitchOff = false;
                    }
                    string toggleName = carsToggles[temp].name;
                    // The key is the text after the first underscore, so a toggle named Car_Taxi
                    // gives Taxi; the name needs at least one underscore.
                    currCarToggleName = toggleName.Split('_')[1];
                }
            });
        }

        btnConfirm.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            Transform localPlayerTrans = PlayerRolesMaster.Ins.localPlayer;
            // With no local player or no MirrorPlayer on it, nothing happens and the window stays
            // open.
            if (localPlayerTrans == null) return;
            if (localPlayerTrans.GetComponent<MirrorPlayer>() == null) return;
            if (localPlayerTrans.GetComponent<MirrorPlayer>().rCCP_CarController != null)
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D,
                    "You are currently inside a car and cannot perform this operation. Please get out of the car and try again.");

                Close();
                return;
            }
            if (localPlayerTrans.GetComponent<MirrorPlayer>().currPlayerState != "Fly"
                 && !string.IsNullOrEmpty(currCarToggleName))
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIStaticTip2D,
                    "Delivering vehicle, please wait.");

                CarMgr.Ins.LoadCar(currCarToggleName);
                // Confirm stays off while the car loads; only the ActiveSelectCarConfirmBtn event
                // turns it back on.
                ActiveSelectCarConfirmBtn(false);
            }
            if (localPlayerTrans.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D,
                    "You are currently in fly mode and cannot select a vehicle. Please switch to the walk mode and try again.");
            }

            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
            Close();
        });

        EventMgr.Ins.AddEvent(EventTypes.ActiveSelectCarConfirmBtn, ActiveSelectCarConfirmBtn);
    }

    private void ActiveSelectCarConfirmBtn(object args)
    {
        // The argument goes through its string form, so a bool or the text true/false both work,
        // and anything else makes bool.Parse throw.
        if (bool.Parse(args.ToString()))
        {
            btnConfirm.enabled = true;
        }
        else
        {
            btnConfirm.enabled = false;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (EventMgr.Ins != null)
            EventMgr.Ins.RemoveEvent(EventTypes.ActiveSelectCarConfirmBtn);
    }
}
