using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Mirror;

/// <summary>
/// Start is empty, so this component adds no behaviour yet.
/// </summary>
public class RowItem : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

}
