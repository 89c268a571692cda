/*
 * Keeps its game object alive across scene loads, forces Mapbox mode on WebGL builds, and then
 * copies the flag into GameStart.isMapbox.
 */
using MetaMask.Unity;


using UnityEngine;

using Cysharp.Threading.Tasks;

using Mapbox.Unity;

public class CalriniaMetaMaskManager : MonoBehaviour
{
    [SerializeField]
    private bool isMapbox;
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        if (Application.platform == RuntimePlatform.WebGLPlayer)
            isMapbox = true;

        GameStart.isMapbox = isMapbox;
    }
}
