/*
 * Spot-light subclass of LightInfoBase whose Start, OnDestroy and Update bodies are empty.
 */
using UnityEngine;


public class SpotLightInfo : LightInfoBase
{
    void Start()
    {
       
    }

    private void OnDestroy()
    {
        
    }

    private void Update()
    {
       
    }
}
