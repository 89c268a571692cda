/*
 * Declares a lottery panel that adds nothing to UIBase beyond an empty constructor.
 */
using UnityEngine;
using UnityEngine.UI;

using MS;

public class UILottery : UIBase
{
    public UILottery()
    {

    }


}
