/*
 * Holds inspector-set data: a sprite, a color and two positions that default to the origin.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SpaceLightCtrl : MonoBehaviour
{
    public Sprite spriteStauration;
    public Vector3 pointStaurationPos = Vector3.zero;
    public Color32 hueCurrColor;
    public Vector3 pointHuePos = Vector3.zero;

}
