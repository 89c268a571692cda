using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Pins local Y at 113 on every physics step, leaving X and Z as they are.
    /// </summary>
    void FixedUpdate()
    {
        if (transform.localPosition.y != 113)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 113, transform.localPosition.z);
        }
    }
}
