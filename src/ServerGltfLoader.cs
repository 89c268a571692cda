using UnityEngine;


/// <summary>
/// Empty component; it loads nothing yet.
/// </summary>
public class ServerGltfLoader : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
