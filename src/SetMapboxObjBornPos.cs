/*
 * Lifts each direct child one unit in world space every time it is enabled, so three enables raise
 * a child three units; DelayActiveRay only sets isStartRay.
 */
using UnityEngine;

public class SetMapboxObjBornPos : MonoBehaviour
{
    private bool isStartRay = false;
    Rigidbody rb;
    void OnEnable()
    {
        if(transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).position = transform.GetChild(i).position + Vector3.up * 1f;
            
            }
        }
        
    }

    void DelayActiveRay()
    {
        isStartRay = true;
    }
    void Update()
    {
        
    }
}
