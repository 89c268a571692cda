/*
 * A MonoBehaviour whose Start and Update have empty bodies.
 */
using UnityEngine;

public class PhotoBoothUIInfo : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
