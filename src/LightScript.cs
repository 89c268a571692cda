/*
 * Attaches to objects but runs no code in Start or Update.
 */
using UnityEngine;

public class LightScript : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
