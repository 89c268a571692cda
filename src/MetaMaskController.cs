/*
 * Forwards connect and end-session requests to the scene's MetaMask singleton.
 */
using MetaMask.Unity;
using UnityEngine;

/// <summary>
/// 钱包连接：通过场景里的 MetaMaskUnity 连接或断开 MetaMask。
/// </summary>
public class MetaMaskController : MonoBehaviour
{
    public static MetaMaskController Ins { get; private set; }

    private void Awake()
    {
        // The last instance to run Awake becomes Ins and replaces any earlier one.
        Ins = this;
    }

    public void Connect()
    {
        // With no MetaMaskUnity instance in the scene, the call does nothing.
        if (MetaMaskUnity.Instance != null)
        {
            MetaMaskUnity.Instance.Connect();
        }
    }

    public void EndSession()
    {
        if (MetaMaskUnity.Instance != null)
        {
            MetaMaskUnity.Instance.EndSession();
        }
    }
}
