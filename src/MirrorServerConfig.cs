/*
 * On Start, reads ServerAddress from the MirrorStarter section of config.txt in StreamingAssets,
 * falling back to a built-in default host. It hands the address to the network manager and starts
 * a Mirror server. Any exception is logged instead of escaping Start.
 */
using UnityEngine;
using Mirror;
using MS;

public class MirrorServerConfig : MonoBehaviour
{
    void Start()
    {
        try
        {
            string path = Application.streamingAssetsPath + "/config.txt";
            INIParser iniFile = new INIParser();
            iniFile.Open(path);
            string address = iniFile.ReadValue("MirrorStarter", "ServerAddress", "localhost");
            MyNetworkManager.Ins.SetHostname(address);
            MyNetworkManager.Ins.StartServer();
        }
        catch (System.Exception e)
        {
            Debug.LogError("MirrorServerConfig: server failed to start: " + e);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

}
