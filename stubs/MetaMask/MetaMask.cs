// Stand-in for the MetaMask Unity SDK and its evm.net contract layer (MetaMask.*, evm.net; not available here):
// only the members this project calls. The MetaMask app of this device is the setting PROGRAM_METAMASK_ADDRESS (its
// account's address): it has approved this app, so the wallet starts connected as that address (the kept session) and
// Connect() is approved at once. Without the setting no app answers: Connect() leaves a pending request and the
// addresses stay empty. Contract calls, which need an Ethereum provider, fail.
using System;
using System.Numerics;
using System.Threading.Tasks;
using UnityEngine;

namespace evm.net
{
    public interface IContract
    {
    }
}

namespace MetaMask
{
    public class MetaMaskWallet
    {
        public bool IsConnected { get; private set; }
        public bool IsConnecting { get; private set; }
        public string SelectedAddress { get; private set; } = string.Empty;
        public string ConnectedAddress => SelectedAddress;
        public event EventHandler WalletDisconnected;

        public MetaMaskWallet() { if (DeviceAccount() != null) Connect(); }

        static string DeviceAccount() => Environment.GetEnvironmentVariable("PROGRAM_METAMASK_ADDRESS")?.Trim() is { Length: > 0 } a ? a : null;

        // The device's MetaMask app approves the request with its account; with no app the request waits.
        public void Connect()
        {
            if (IsConnected) return;
            string account = DeviceAccount();
            (IsConnected, IsConnecting, SelectedAddress) = account != null ? (true, false, account) : (false, true, string.Empty);
        }

        public void Disconnect()
        {
            bool was = IsConnected;
            IsConnected = IsConnecting = false;
            SelectedAddress = string.Empty;
            if (was) WalletDisconnected?.Invoke(this, EventArgs.Empty);
        }

        public void EndSession() => Disconnect();

        internal void EnsureConnected()
        {
            if (!IsConnected) throw new InvalidOperationException("MetaMask wallet is not connected");
        }
    }
}

namespace MetaMask.Unity
{
    public class MetaMaskUnity : MonoBehaviour
    {
        static MetaMaskUnity instance;
        public static MetaMaskUnity Instance => instance;

        public MetaMask.MetaMaskWallet Wallet { get; } = new MetaMask.MetaMaskWallet();

        void Awake() { instance = this; }

        public void Connect() => Wallet.Connect();
        public void EndSession() => Wallet.EndSession();
    }

    public class MetaMaskUIController : MonoBehaviour
    {
        public bool enableResultModal = true;
    }
}

namespace MetaMask.Unity.Utils
{
    // Keeps a coroutine waiting until the task has finished.
    public class WaitForTask<T> : CustomYieldInstruction
    {
        public Task<T> Task { get; }
        public WaitForTask(Task<T> task) { Task = task; }
        public override bool keepWaiting => !Task.IsCompleted;
    }
}

namespace MetaMask.Transports.Unity.UI
{
    public class MetaMaskUnityUIHandler : MonoBehaviour
    {
        public void OnMetaMaskDisconnected()
        {
            MetaMask.Unity.MetaMaskUnity.Instance?.Wallet.Disconnect();
        }
    }
}

namespace MetaMask.Contracts
{
    public interface ERC721 : evm.net.IContract
    {
    }
}

namespace MetaMask.Unity.Contracts
{
    // Contract calls go through the connected wallet's provider; with no wallet connected they fail.
    public abstract class ScriptableContract : ScriptableObject, evm.net.IContract
    {
        public string address;
        public string Address => address;

        protected Task<T> Call<T>()
        {
            var wallet = MetaMask.Unity.MetaMaskUnity.Instance?.Wallet;
            try
            {
                if (wallet == null) throw new InvalidOperationException("MetaMaskUnity is not in the scene");
                wallet.EnsureConnected();
                throw new InvalidOperationException("No Ethereum provider is reachable");
            }
            catch (Exception e) { return Task.FromException<T>(e); }
        }
    }

    public class ScriptableERC721 : ScriptableContract, MetaMask.Contracts.ERC721
    {
        public Task<BigInteger> BalanceOf(string owner) => Call<BigInteger>();
        public Task<BigInteger> TokenOfOwnerByIndex(string owner, BigInteger index) => Call<BigInteger>();
        public Task<string> TokenURI(BigInteger tokenId) => Call<string>();
    }

    public class ScriptableERC1155 : ScriptableContract
    {
    }
}

namespace MetaMask.Unity.Samples
{
    // The SDK sample's panel for one token: it keeps the contract and token it shows.
    public class NFTPanel : MonoBehaviour
    {
        public MetaMask.Contracts.ERC721 CurrentNFT { get; set; }
        public BigInteger TokenId { get; set; }
        public bool IsERC721 { get; set; } = true;
    }
}
