/*
 * Hides its object hideTime seconds after Awake.
 */
using System.Collections;
using UnityEngine;

public class HideBullet : MonoBehaviour
{
    private void Awake()
    {
        StartCoroutine(HideMyself());
    }

    void Update()
    {
        
    }

    public float hideTime = 2;


    /// <summary>
    /// WaitForSeconds reads hideTime when Awake starts this coroutine, so later changes to hideTime
    /// do not apply.
    /// </summary>
    IEnumerator HideMyself()
    {
        yield return new WaitForSeconds(hideTime);
        Debugger.Log("隐藏自身");
        gameObject.SetActive(false);
    }
}
