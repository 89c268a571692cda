/*
 * Its Start and Update handlers are empty, so it adds no behaviour.
 */
using UnityEngine;

public class ObjRay : MonoBehaviour
{
    private void Start()
    {
    }
    private void Update()
    {
    }
    
}
