// Stand-in for Mirror's NetworkManager and NetworkAuthenticator (Mirror is not available here):
// starts and stops server, client and host, and calls the virtual OnServer.../OnClient...
// callbacks in Mirror's order. The host's own client runs in this process.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Mirror
{
    public enum NetworkManagerMode { Offline, ServerOnly, ClientOnly, Host }
    public enum PlayerSpawnMethod { Random, RoundRobin }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton { get; internal set; }
        public static List<Transform> startPositions = new List<Transform>();
        public static int startPositionIndex;

        public bool dontDestroyOnLoad = true;
        public Transport transport;
        public string networkAddress = "localhost";
        public int maxConnections = 100;
        public NetworkAuthenticator authenticator;
        public GameObject playerPrefab;
        public bool autoCreatePlayer = true;
        public PlayerSpawnMethod playerSpawnMethod;
        public List<GameObject> spawnPrefabs = new List<GameObject>();

        public NetworkManagerMode mode { get; private set; }

        public virtual void Awake() => InitializeSingleton();

        public virtual void OnDestroy()
        {
            if (singleton == this) singleton = null;
        }

        // Quitting the application stops what this manager runs (the host: its client, then its server).
        public virtual void OnApplicationQuit()
        {
            if (mode == NetworkManagerMode.Host) StopHost();
            else if (mode == NetworkManagerMode.ServerOnly) StopServer();
            else if (mode == NetworkManagerMode.ClientOnly) StopClient();
        }

        bool InitializeSingleton()
        {
            if (singleton != null && singleton != this)
            {
                Debug.LogWarning("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will be destroyed.");
                Destroy(gameObject);
                return false;
            }
            singleton = this;
            if (dontDestroyOnLoad && transform.parent == null) DontDestroyOnLoad(gameObject);
            if (transport == null) transport = GetComponent<Transport>();
            Transport.active = transport;
            return true;
        }

        void SetupServer()
        {
            InitializeSingleton();
            if (authenticator != null)
            {
                authenticator.OnStartServer();
                authenticator.OnServerAuthenticated.AddListener(OnServerAuthenticated);
            }
            NetworkServer.OnConnectedEvent = OnServerConnectInternal;
            NetworkServer.OnDisconnectedEvent = OnServerDisconnect;
            NetworkServer.OnErrorEvent = OnServerError;
            NetworkServer.Listen(maxConnections);
            RegisterServerMessages();
            OnStartServer();
        }

        void RegisterServerMessages()
        {
            NetworkServer.RegisterHandler<ReadyMessage>((conn, msg) => OnServerReady(conn));
            NetworkServer.RegisterHandler<AddPlayerMessage>(OnServerAddPlayerInternal);
        }

        void RegisterClientMessages()
        {
            NetworkClient.OnConnectedEvent = OnClientConnectInternal;
            NetworkClient.OnDisconnectedEvent = OnClientDisconnectInternal;
            NetworkClient.OnErrorEvent = OnClientError;
            NetworkClient.RegisterHandler<NotReadyMessage>(msg => { NetworkClient.ready = false; OnClientNotReady(); });
            foreach (GameObject prefab in spawnPrefabs.Where(p => p != null)) NetworkClient.RegisterPrefab(prefab);
            if (playerPrefab != null) NetworkClient.RegisterPrefab(playerPrefab);
        }

        /// <summary>
        /// Unlike Mirror's NetworkManager, which changes to its online scene on start and to its
        /// offline scene on stop when those are set, this stub has no scene fields and changes no
        /// scene, so StartServer and StartHost spawn the objects of the scene already loaded.
        /// </summary>
        public void StartServer()
        {
            if (NetworkServer.active) { Debug.LogWarning("Server already started."); return; }
            mode = NetworkManagerMode.ServerOnly;
            SetupServer();
            NetworkServer.SpawnObjects();
        }

        public void StartClient()
        {
            if (NetworkClient.active) { Debug.LogWarning("Client already started."); return; }
            mode = NetworkManagerMode.ClientOnly;
            InitializeSingleton();
            if (authenticator != null)
            {
                authenticator.OnStartClient();
                authenticator.OnClientAuthenticated.AddListener(OnClientAuthenticated);
            }
            RegisterClientMessages();
            NetworkClient.Connect(networkAddress);
            OnStartClient();
        }

        public void StartHost()
        {
            if (NetworkServer.active || NetworkClient.active) { Debug.LogWarning("Server or Client already started."); return; }
            mode = NetworkManagerMode.Host;
            SetupServer();
            OnStartHost();
            NetworkServer.SpawnObjects();
            if (authenticator != null)
            {
                authenticator.OnStartClient();
                authenticator.OnClientAuthenticated.AddListener(OnClientAuthenticated);
            }
            RegisterClientMessages();
            NetworkClient.ConnectHost();
            OnStartClient();
            NetworkServer.OnConnected(NetworkServer.localConnection);
            NetworkClient.OnConnected();
        }

        public void StopHost()
        {
            OnStopHost();
            StopClient();
            StopServer();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            if (authenticator != null)
            {
                authenticator.OnServerAuthenticated.RemoveListener(OnServerAuthenticated);
                authenticator.OnStopServer();
            }
            OnStopServer();
            NetworkServer.Shutdown();
            mode = NetworkClient.active ? NetworkManagerMode.ClientOnly : NetworkManagerMode.Offline;
            startPositionIndex = 0;
        }

        public void StopClient()
        {
            if (mode == NetworkManagerMode.Offline || !NetworkClient.active) return;
            NetworkClient.Disconnect();
        }

        void OnServerConnectInternal(NetworkConnectionToClient conn)
        {
            if (authenticator != null) authenticator.OnServerAuthenticate(conn);
            else OnServerAuthenticated(conn);
        }

        void OnServerAuthenticated(NetworkConnectionToClient conn)
        {
            conn.isAuthenticated = true;
            OnServerConnect(conn);
        }

        void OnServerAddPlayerInternal(NetworkConnectionToClient conn, AddPlayerMessage msg)
        {
            if (autoCreatePlayer && playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object."); return; }
            if (autoCreatePlayer && playerPrefab.GetComponent<NetworkIdentity>() == null) { Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab."); return; }
            if (conn.identity != null) { Debug.LogError("There is already a player for this connection."); return; }
            OnServerAddPlayer(conn);
        }

        void OnClientConnectInternal()
        {
            if (authenticator != null) authenticator.OnClientAuthenticate();
            else OnClientAuthenticated();
        }

        void OnClientAuthenticated()
        {
            NetworkClient.connection.isAuthenticated = true;
            OnClientConnect();
        }

        void OnClientDisconnectInternal()
        {
            if (authenticator != null)
            {
                authenticator.OnClientAuthenticated.RemoveListener(OnClientAuthenticated);
                authenticator.OnStopClient();
            }
            OnClientDisconnect();
            OnStopClient();
            if (mode == NetworkManagerMode.Host) mode = NetworkManagerMode.ServerOnly;
            else if (mode == NetworkManagerMode.ClientOnly) mode = NetworkManagerMode.Offline;
        }

        public Transform GetStartPosition()
        {
            startPositions.RemoveAll(t => t == null);
            if (startPositions.Count == 0) return null;
            if (playerSpawnMethod == PlayerSpawnMethod.Random) return startPositions[Random.Range(0, startPositions.Count)];
            Transform start = startPositions[startPositionIndex % startPositions.Count];
            startPositionIndex = (startPositionIndex + 1) % startPositions.Count;
            return start;
        }

        public virtual void OnServerConnect(NetworkConnectionToClient conn) { }

        public virtual void OnServerDisconnect(NetworkConnectionToClient conn) => NetworkServer.DestroyPlayerForConnection(conn);

        public virtual void OnServerReady(NetworkConnectionToClient conn) => NetworkServer.SetClientReady(conn);

        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
            Transform start = GetStartPosition();
            GameObject player = start != null ? Instantiate(playerPrefab, start.position, start.rotation) : Instantiate(playerPrefab);
            player.name = $"{playerPrefab.name} [connId={conn.connectionId}]";
            NetworkServer.AddPlayerForConnection(conn, player);
        }

        public virtual void OnServerError(NetworkConnectionToClient conn, TransportError error, string reason) { }

        public virtual void OnClientConnect()
        {
            if (!NetworkClient.ready) NetworkClient.Ready();
            if (autoCreatePlayer) NetworkClient.AddPlayer();
        }

        public virtual void OnClientDisconnect() { }
        public virtual void OnClientError(TransportError error, string reason) { }
        public virtual void OnClientNotReady() { }

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartHost() { }
        public virtual void OnStopHost() { }
    }

    public abstract class NetworkAuthenticator : MonoBehaviour
    {
        public UnityEvent<NetworkConnectionToClient> OnServerAuthenticated = new UnityEvent<NetworkConnectionToClient>();
        public UnityEvent OnClientAuthenticated = new UnityEvent();

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnServerAuthenticate(NetworkConnectionToClient conn) { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnClientAuthenticate() { }

        protected void ServerAccept(NetworkConnectionToClient conn) => OnServerAuthenticated.Invoke(conn);
        protected void ServerReject(NetworkConnectionToClient conn) => conn.Disconnect();
        protected void ClientAccept() => OnClientAuthenticated.Invoke();

        protected void ClientReject()
        {
            if (NetworkClient.connection != null) NetworkClient.connection.isAuthenticated = false;
            NetworkClient.Disconnect();
        }
    }
}
