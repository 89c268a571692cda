/*
 * Floor button for an elevator panel: when its Toggle turns on, it plays a click and tells the
 * ElevatorCtrl on LocalData.currEnterElevatorObj to move to the floor text this item shows.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class ElevatorFloorItem : MonoBehaviour
{
    public Text textFloorNumber;
    private Toggle toggleFloor;

    private void Awake()
    {
        toggleFloor = GetComponent<Toggle>();
        toggleFloor.onValueChanged.AddListener((isOn) =>
        {
            // Turning the toggle off does nothing, and with no current elevator only the click
            // plays.
            if (isOn)
            {
                AudioMgr.Ins.PlayClickAudio("Click");
                if (LocalData.currEnterElevatorObj != null)
                {
                    LocalData.currEnterElevatorObj.GetComponent<ElevatorCtrl>().MoveToTargetFloor(textFloorNumber.text);
                }
            }
        });
    }

    public void SetFloorItemInfo(string floorNumber)
    {
        textFloorNumber.text = floorNumber;
    }
}
