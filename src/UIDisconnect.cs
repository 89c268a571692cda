/*
 * Reconnect prompt: the button closes every UI, reopens the main menu, the 3D container at the
 * origin and player info, then restarts networking in each role LocalData flags, and closes
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MS;

public class UIDisconnect : UIBase
{
    public Button btnReconnect;


    protected override void Awake()
    {
        base.Awake();

        btnReconnect.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            
            SingletonMono<UIMgr>.Ins.CloseAll();
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIMain);
            SingletonMono<UIMgr>.Ins.Open3DUI(UIType.UIContainer3D, Vector3.zero);
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayerInfo);

            // The three flags are checked independently, so several start calls run if more than
            // one flag is set.
            if (LocalData.isHost)
            {
                MyNetworkManager.Ins.StartHost();
            }

            if (LocalData.isServer)
            {
                MyNetworkManager.Ins.StartServer();
            }

            if (LocalData.isClient)
            {
                MyNetworkManager.Ins.StartClient();
            }


            Close();
        });
    }
}
