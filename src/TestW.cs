using UnityEngine;


/// <summary>
/// Holds no logic, so attaching it has no runtime effect.
/// </summary>
public class TestW : MonoBehaviour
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
