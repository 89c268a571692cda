/*
 * Empty UIBase panel whose constructor does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MS;

public class UIPlayerInfo : UIBase
{
    public UIPlayerInfo()
    {

    }
}
