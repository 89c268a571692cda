/*
 * Moves the object by bornOffsetPos 0.1 seconds after it is enabled, adding the offset to whatever
 * position it has then.
 */
using UnityEngine;

public class MapboxFlyObjCtrl : MonoBehaviour
{
    public Vector3 bornOffsetPos;

    private void OnEnable()
    {
        Invoke(nameof(SetBornPos), 0.1f);
    }

    private void SetBornPos()
    {
        transform.position = transform.position + bornOffsetPos;
    }
    // Update is called once per frame
    void Update()
    {
    
    }
}
