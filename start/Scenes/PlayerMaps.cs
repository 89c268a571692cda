// The world map scene on the Cesium globe, "PlayerMaps" (PlatformLogin, SkinSelecter and the leave panels load it; a
// server goes there straight from Login): the objects it holds. The georeference (PlayerMapsMgr.georeferenceObj) with the
// Google tileset as its first child (its tile excluder), the teleport target point, and the main camera: Cesium's dynamic
// camera (CesiumGlobeAnchor, CesiumOriginShift, CesiumFlyToController, CesiumCameraController; PlayerCoordinates'
// CesiumDynamicCam) with DroneCamera, CamDroneOverlook and the third-person CameraController/FreeForm that the player
// modes switch between; PlayerMapsMgr with its voice client (VoiceConnection, Recorder, ConnectAndJoin) and the runtime
// editor's scene input; PlayerCoordinates (the parent of the art placed in the world under the georeference); PlayerRolesMaster (the local player's parent and its avatar loader);
// SearchGeocodeUserInput with its address and "lat,lng" inputs and buttons; GlobalObjectInWorldManager;
// RuntimeSceneComponent; NWH's CharacterVehicleChanger; the Mirror scene objects BattleMgr (its bullets, fog and the enemies' inactive route) and
// MyNetworkServer; the battle's minimap camera CamMapMgr; MissileLauncher; TreasureMgr; MyNetworkManager with
// ChatAuthenticator, whose playerPrefab is the player prefab of the shipped data
// (StreamingAssets/yoo/WindowsPackage/MirrorPlayer.prefab.json); MyWebSocketServer; PutFloorOnGridMgr; the EventSystem. CarMgr lives in the
// Framework prefab (one copy across scenes). PlayerMapsMapBox.cs builds the same with the Mapbox map.
using System.IO;
using Battlehub.RTHandles;
using CesiumForUnity;
using MS;
using Photon.Voice.Unity;
using Photon.Voice.Unity.UtilityScripts;
using ThirdPersonCamera;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using YooAsset;

namespace Start.Scenes
{
    [Scene("PlayerMaps")]
    public static class PlayerMaps
    {
        public static void Build() => Build(false);

        static GameObject playerPrefab;

        // The player prefab as the scene references it: an asset, built once from its data file.
        static GameObject PlayerPrefab()
        {
            if (playerPrefab == null)
                playerPrefab = PrefabData.Load(Path.Combine(ResourcePackage.DefaultRoot(LocalData.yooAssetPackageName), "MirrorPlayer.prefab.json"), "MirrorPlayer");
            return playerPrefab;
        }

        static GameObject Obj(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        // The scene's objects, inactive while their inspector values are set; then they wake in the order listed.
        internal static void Build(bool mapbox)
        {
            var roots = new System.Collections.Generic.List<GameObject>();
            GameObject Root(string name) { var go = Obj(name); go.SetActive(false); roots.Add(go); return go; }

            var geo = Root("CesiumGeoreference");
            var georeference = geo.AddComponent<CesiumGeoreference>();
            var tileset = Obj("Cesium3DTileset", geo.transform).AddComponent<Cesium3DTileset>();
            tileset.gameObject.AddComponent<CesiumBoxExcluder>();   // a right double click in edit mode removes a tile
            // The globe's ground is the tileset's tiles (a tile object named by its URL, its mesh with a renderer and a collider,
            // on the tileset's layer: 3, the ground layer that the ground probes, the drone's 50 m rule and a space's drop cast
            // onto). A plain stand-in lets the code run: one flat tile, 40 km wide, kept under the main camera at the height of
            // the ground there, which the Cesium stand-in's tileset streams in for each place the camera rests at (the tile made
            // anew, OnTileGameObjectCreated raised for it).
            tileset.gameObject.layer = 3;
            var tileUrl = Obj("https://tile.googleapis.com/v1/3dtiles/datasets/CgA/files/ground.glb?session=stand-in", tileset.transform);
            tileUrl.layer = 3;
            var tile = Obj("Tile", tileUrl.transform);
            tile.layer = 3;
            tile.AddComponent<MeshRenderer>();
            var ground = tile.AddComponent<BoxCollider>();
            (ground.center, ground.size) = (new Vector3(0, -0.5f, 0), new Vector3(40000, 1, 40000));
            var cam = Obj("Main Camera", geo.transform);
            cam.tag = "MainCamera";
            var camera = cam.AddComponent<Camera>();
            cam.AddComponent<AudioListener>();
            cam.AddComponent<CesiumGlobeAnchor>();
            // The origin follows the camera to a teleport's place (its globe place set; the game then puts the player under it),
            // never on a flight's way: the players are not globe-anchored and keep their Unity places.
            cam.AddComponent<CesiumOriginShift>().distance = double.MaxValue;
            cam.AddComponent<CesiumFlyToController>();
            cam.AddComponent<CesiumCameraController>();
            cam.AddComponent<DroneCamera>();
            cam.AddComponent<CamDroneOverlook>().enabled = false;
            cam.AddComponent<CameraController>().enabled = false;
            cam.AddComponent<FreeForm>().enabled = false;
            cam.AddComponent<CamFollowPlayer>().enabled = false;   // the walking mode switches it off
            cam.AddComponent<CamFollowWeapon>().enabled = false;   // follows the missile that downs the last enemy
            cam.AddComponent<SetSpacePosCam>().enabled = false;   // UIMain's view buttons orbit a selected space with it

            new GameObject("EventSystem").AddComponent<EventSystem>();

            var coordinates = Root("PlayerCoordinates").AddComponent<PlayerCoordinates>();
            coordinates.georeference = georeference;
            coordinates.CesiumDynamicCam = camera;
            coordinates.transmitTargetPointObj = Obj("TransmitTargetPoint", geo.transform);
            coordinates.transmitTargetPointObj.AddComponent<CesiumGlobeAnchor>();
            coordinates.transmitTargetPointObj.SetActive(false);
            coordinates.camViewDetectCubeRoot = Obj("CamViewDetectCubeRoot", geo.transform).transform;   // the cubes keep their globe places
            coordinates.mirrorPlayerParent = Obj("MirrorPlayerParent", geo.transform);   // art placed in the world keeps its globe place

            var roles = Root("PlayerRolesMaster");
            var master = roles.AddComponent<PlayerRolesMaster>();
            master.avatarLoader = roles.AddComponent<ReadyPlayerAvatarLoader>();
            master.localPlayerPar = Obj("LocalPlayerParent").transform;
            master.playerCoordinates = coordinates;

            var search = Root("ForwardGeocoderCanvas");
            search.AddComponent<Canvas>();
            var input = search.AddComponent<SearchGeocodeUserInput>();
            input.inputFieldAddress = Obj("InputFieldAddress", search.transform).AddComponent<InputField>();
            input.inputFieldCoordinates = Obj("InputFieldCoordinates", search.transform).AddComponent<InputField>();
            input.btnAddressTeleport = Obj("BtnAddressTeleport", search.transform).AddComponent<Button>();
            input.btnLatLngTeleport = Obj("BtnLatLngTeleport", search.transform).AddComponent<Button>();

            Root("GlobalObjectInWorldManager").AddComponent<GlobalObjectInWorldManager>();
            EditorSpace.Wallet(Root("MetaMask"));   // the MetaMask wallet (see EditorSpace.Wallet)
            var editor = Root("RuntimeSceneComponent");
            editor.AddComponent<RuntimeSceneComponent>();
            var sceneInput = editor.AddComponent<RuntimeSceneInput>();

            Root("CharacterVehicleChanger").AddComponent<NWH.Common.SceneManagement.CharacterVehicleChanger>();
            var treasure = Root("TreasureMgr").AddComponent<TreasureMgr>();   // its children are the treasure boxes
            treasure.triggerDetecParObj = Obj("TriggerDetecPar");
            treasure.coinsParObj = Obj("CoinsPar");
            treasure.effectParObj = Obj("EffectPar");
            var battle = Root("BattleMgr");
            battle.AddComponent<Mirror.NetworkIdentity>();
            var battleMgr = battle.AddComponent<BattleMgr>();
            battleMgr.bulletsContainer = Obj("Bullets", battle.transform).transform;
            battleMgr.heightFogGlobal = Obj("HeightFog", battle.transform).AddComponent<AtmosphericHeightFog.HeightFogGlobal>();
            var route = Obj("Waypoints");   // the enemy jets' route round the player, within their 750 m attack range (their flight AI finds it by the tag)
            route.tag = "Enemy";
            foreach (var corner in new[] { new Vector3(400f, 0f, 400f), new Vector3(-400f, 0f, 400f), new Vector3(-400f, 0f, -400f), new Vector3(400f, 0f, -400f) })
                Obj("Waypoint", route.transform).transform.localPosition = corner;
            battleMgr.waypointsTool = route.AddComponent<LorriRo.WaypointsTool>();
            route.SetActive(false);
            Root("CamMap").AddComponent<Camera>().gameObject.AddComponent<CamMapMgr>();   // the battle's minimap camera
            Root("MissileLauncher").AddComponent<MissileLauncher>();   // gives each missile its smoke trail (none set here)
            var server = Root("MyNetworkServer");
            server.AddComponent<Mirror.NetworkIdentity>();
            server.AddComponent<MyNetworkServer>();
            var chat = Root("SendChatMessage");
            chat.AddComponent<Mirror.NetworkIdentity>();
            chat.AddComponent<SendChatMessage>();

            var network = Root("NetworkManager");
            var manager = network.AddComponent<MyNetworkManager>();
            manager.dontDestroyOnLoad = false;   // each map load has its own (MyNetworkManager.Ins, ChatAuthenticator.Ins)
            manager.authenticator = network.AddComponent<ChatAuthenticator>();
            manager.playerPrefab = PlayerPrefab();

            var voice = Root("VoiceClient");
            var voiceConnection = voice.AddComponent<VoiceConnection>();
            voice.AddComponent<Recorder>();
            voice.AddComponent<ConnectAndJoin>();

            // The page's socket (address 127.0.0.1, port 8080 as the component has them): a link's space id or place.
            var links = Root("MyWebSocketServer").AddComponent<MyWebSocketServer>();
            links.onOpen.AddListener(links.onConnectionOpened);
            links.onMessage.AddListener(links.onMessageReceived);
            links.onClose.AddListener(links.onConnectionClosed);

            var maps = Root("PlayerMapsMgr").AddComponent<PlayerMapsMgr>();
            maps.georeferenceObj = geo;
            maps.cesium3DTileset = tileset;
            maps.unityVoiceClient = voiceConnection;
            maps.runtimeSceneInput = sceneInput;

            // The grid floor of the selected space (UISetSpaceGoData's grid floor): its 5 m cells are the GridTemplate asset.
            Root("PutFloorOnGridMgr").AddComponent<PutFloorOnGridMgr>().gridTemplatePrefab =
                PrefabData.Load(Path.Combine(ResourcePackage.DefaultRoot(LocalData.yooAssetPackageName), "GridTemplate.prefab.json"), "GridTemplate");

            if (mapbox) PlayerMapsMapBox.Add(Root, master, input);   // the Mapbox map, last (see PlayerMapsMapBox)
            foreach (var go in roots) go.SetActive(true);
        }
    }
}
