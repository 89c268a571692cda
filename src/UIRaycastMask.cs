/*
 * Adds no members; all behaviour comes from UIBase.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UIRaycastMask : UIBase
{

}
