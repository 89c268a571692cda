/*
 * Point-light subclass of LightInfoBase whose Start and OnDestroy bodies are empty.
 */
using UnityEngine;


public class PointLightInfo : LightInfoBase
{
    void Start()
    {
       
    }

    private void OnDestroy()
    {
        
    }
}
