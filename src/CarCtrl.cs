/*
 * Holds scene references to a car's body, center mirror and flamethrower root objects.
 */
using UnityEngine;

public class CarCtrl : MonoBehaviour
{
    public GameObject rccpBodyObj;
    public GameObject centerRareMirrorObj;
    public GameObject flameThrowerRootObj;

}
