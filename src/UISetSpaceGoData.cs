/*
 * Panel that hands the GameObject from the first Open argument to its SpaceGoData as the current
 * selection.
 */
using TMPro;
using UnityEngine;
using MS;

public class UISetSpaceGoData : UIBase
{
    public SpaceGoData spaceGoData;
    public SetGridFloor setGridFloor;

    public override void Open(params object[] args)
    {
        base.Open(args);

        UpdateCurrSelectedObj(args[0] as GameObject);
    }

    public void UpdateCurrSelectedObj(GameObject currSelectedObj)
    {
        spaceGoData.currSelectedObj = currSelectedObj;
    }
}
