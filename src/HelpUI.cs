using UnityEngine;

/// <summary>
/// Help overlay kept alive across scene loads until the game reports that it has initialised, then
/// removed on that frame.
/// </summary>
public class HelpUI : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(MathCalc.IsGameInitialized == true)
        {
            DestroyImmediate(this.gameObject);
        }
    }
}
