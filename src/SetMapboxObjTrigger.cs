/*
 * Places a spawned object on the map and removes it if it lands on buildings or water. Each enable
 * restarts a coroutine that waits 1.5 seconds. A flying type is then shifted once by
 * bornOffsetPos; any other type sinks 500 units and starts a periodic downward raycast in
 * FixedUpdate that snaps it onto the surface. Any collision with an object whose tag contains
 * Buildings or Water deactivates it, and OnDisable resets the timer so the next enable starts
 * fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetMapboxObjTrigger : MonoBehaviour
{
    // 有效时间
    private float currRayDetectTimeInterval = 2f;
    // 最大有效时间
    private float maxRayDetectTimeInterval = 2f;
    private bool isSetPos = false;
    //出生点偏移位置
    public Vector3 bornOffsetPos;
    public PlantType plantType;
    
    void OnEnable()
    {
        StopCoroutine("IEDelaySetBornPos");
        StartCoroutine("IEDelaySetBornPos");

    }
    void OnDisable()
    {
        isSetPos = false;
        currRayDetectTimeInterval = 2f;
    }
    // Start is called before the first frame update
    void Start()
    {
    }

    IEnumerator IEDelaySetBornPos()
    {
        yield return new WaitForSeconds(1.5f);

        
        if(plantType == PlantType.Fly)
        {


            transform.localPosition = transform.localPosition + bornOffsetPos;
        }
        else
        {
            
            isSetPos = true;


            transform.localPosition = transform.localPosition + Vector3.up * -500f;
        }

        
    }
    void FixedUpdate()
    {
        if(isSetPos)
        {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the ray is cast
                // every two seconds of simulated time.
                currRayDetectTimeInterval += Time.deltaTime;
                if(currRayDetectTimeInterval >= maxRayDetectTimeInterval)
                {
                    //创建射线
                    Ray ray = new Ray(transform.position + Vector3.up * 10000f, -Vector3.up);
                    RaycastHit hit;
                    // Ignores layers 12 through 15 and sees all others.
                    LayerMask layerMask = ~((1 << 12) | (1 << 13) | (1 << 14) | (1 << 15));
                    if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
                    {
                        if (hit.collider.tag.Contains("Buildings") || hit.collider.tag.Contains("Water"))
                        {
                            gameObject.SetActive(false);
                            isSetPos = false;
                        }
                        else if (Mathf.Abs(transform.position.y - hit.point.y) > 0.06f)
                        {
                            transform.position = hit.point + bornOffsetPos;
                        }
                        else
                        {
                            isSetPos = false;
                        }
                    }
                    currRayDetectTimeInterval = 0f;
                }
        }
    }

    void OnCollisionEnter(Collision collision) {

            if(collision.gameObject.tag.Contains("Buildings"))
            {
                gameObject.SetActive(false);
            }
            if(collision.gameObject.tag.Contains("Water"))
            {
                gameObject.SetActive(false);
            }


    }

    void OnCollisionStay(Collision collision) {

        
            if(collision.gameObject.tag.Contains("Buildings"))
            {
                gameObject.SetActive(false);
            }
            if(collision.gameObject.tag.Contains("Water"))
            {
                gameObject.SetActive(false);
            }

    }

    void OnCollisionExit(Collision collision) {

            if(collision.gameObject.tag.Contains("Buildings"))
            {
                gameObject.SetActive(false);
            }
            if(collision.gameObject.tag.Contains("Water"))
            {
                gameObject.SetActive(false);
            }

    }
}
