using CesiumForUnity;
using UnityEngine;

public class CesiumGeoRef : MonoBehaviour
{
    public CesiumGeoreference georeference;

    public static CesiumGeoRef Instance { get; set; }


    // Start is called before the first frame update
    void Start()
    {
        // Assigned in Start, so Awake methods of other scripts see null here.
        Instance = this;
        georeference = transform.GetComponent<CesiumGeoreference>();
    }

    // Update is called once per frame
    void Update()
    {
           
    }
}
