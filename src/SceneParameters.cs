using UnityEngine;

public class SceneParameters : MonoBehaviour
{
    public string playerName = string.Empty;


    public string sceneName;
    public string carName;



    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
