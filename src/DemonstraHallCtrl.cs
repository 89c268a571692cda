/*
 * On each enable, casts a ray straight down from 10000 units above this object, and on hitting a
 * collider whose tag contains "Groud" moves the object onto the hit point and stops casting.
 */
using UnityEngine;
using MS;
using UnityEngine.UI;

public class DemonstraHallCtrl : MonoBehaviour
{
    bool isStartRay;
    private void OnEnable()
    {
        isStartRay = true;
    }
    private void OnDisable()
    {
        isStartRay = false;
    }
    // Update is called once per frame
    void Update()
    {
        if (isStartRay)
        {
            Ray ray = new Ray(transform.position + Vector3.up * 10000, -Vector3.up);
            Debug.DrawLine(ray.origin, -Vector3.up * 10000, Color.red);
            RaycastHit hit;
            // A mask value of 1 selects only layer 0, the Default layer.
            LayerMask layerMask = 1;
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask))
            {
                if (hit.collider.tag.Contains("Groud"))
                {
                    transform.position = hit.point;

                    isStartRay = false;
                }
            }
        }
    }
}
