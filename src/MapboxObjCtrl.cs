/*
 * Holds a private object list; its enable and disable handlers are empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapboxObjCtrl : MonoBehaviour
{
    void OnEnable()
    {
       
    }
    void OnDisable()
    {
        
    }

    private List<GameObject> objsList = new List<GameObject>();
}
