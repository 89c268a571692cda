// The space editor scene "EditorSpace" (TemplateItem and CreatedSpaceItem's re-edit load it; EditorSpaceMgr then loads
// the template prefab LocalData.currEditSpaceName names): the objects it holds. The camera rig: the main camera with its
// skybox, the third-person CameraController/FreeForm that EditorSpaceMgr switches on once the player stands in the space,
// the free camera TakePhotosCam that UITakePhotos switches on for the space's thumbnail, and the transparent-occlusion
// camera (EditorSpaceMgr.TranspOcclusCam) with its own skybox; EditorSpaceMgr with the skybox of each template
// (skyboxMatsList, named by the template number) and the runtime editor's scene input; RuntimeSceneComponent
// (Battlehub's scene view: a click selects); PlayerRolesMaster (its Start opens UIEditorSpace and loads the player's skin,
// outside the map scenes); TreasureMgr; MyNetworkManager; GlobalObjectInWorldManager (the leave button sets its flag);
// the MetaMask wallet (Wallet, which the map scenes hold too); the EventSystem. CarMgr lives in the Framework prefab (one
// copy across scenes).
using Battlehub.RTHandles;
using MetaMask.Transports.Unity.UI;
using MetaMask.Unity;
using MS;
using ThirdPersonCamera;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Start.Scenes
{
    [Scene("EditorSpace")]
    public static class EditorSpace
    {
        // The template numbers whose skybox the scene lists (the part of currEditSpaceName before the first '-').
        static readonly string[] Skyboxes = { "00003", "00004" };

        static GameObject Obj(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static void Build()
        {
            var roots = new System.Collections.Generic.List<GameObject>();
            GameObject Root(string name) { var go = Obj(name); go.SetActive(false); roots.Add(go); return go; }

            var cam = Root("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 3, -8);
            cam.AddComponent<Camera>();
            cam.AddComponent<AudioListener>();
            cam.AddComponent<Skybox>();
            cam.AddComponent<CameraController>().enabled = false;
            cam.AddComponent<FreeForm>().enabled = false;
            cam.AddComponent<TakePhotosCam>().enabled = false;   // UITakePhotos turns it on for the space's thumbnail
            var transpCam = Obj("TranspOcclusCam", cam.transform);
            var transp = transpCam.AddComponent<Camera>();
            transpCam.AddComponent<Skybox>();

            Root("EventSystem").AddComponent<EventSystem>();

            var editor = Root("RuntimeSceneComponent");
            editor.AddComponent<RuntimeSceneComponent>();
            var sceneInput = editor.AddComponent<RuntimeSceneInput>();

            var roles = Root("PlayerRolesMaster");
            var master = roles.AddComponent<PlayerRolesMaster>();
            master.avatarLoader = roles.AddComponent<ReadyPlayerAvatarLoader>();
            master.localPlayerPar = Obj("LocalPlayerParent").transform;

            Root("TreasureMgr").AddComponent<TreasureMgr>();
            Root("NetworkManager").AddComponent<MyNetworkManager>().dontDestroyOnLoad = false;   // the map loads its own
            Root("GlobalObjectInWorldManager").AddComponent<GlobalObjectInWorldManager>();
            Wallet(Root("MetaMask"));

            var mgr = Root("EditorSpaceMgr").AddComponent<EditorSpaceMgr>();
            mgr.TranspOcclusCam = transp;
            mgr.runtimeSceneInput = sceneInput;
            foreach (var name in Skyboxes) mgr.skyboxMatsList.Add(new Material(Shader.Find("Skybox/6 Sided")) { name = name });

            foreach (var go in roots) go.SetActive(true);
        }

        // The MetaMask wallet as a scene holds it: MetaMaskUnity with MetaMaskController (the NFT entries of the object
        // library and the art lists connect through it, their NFT tabs end its session), the SDK's connect canvas
        // (MetaMaskUnityUIHandler, hidden until an NFT entry shows it) and CalriNiaNFTList with the SDK's
        // MetaMaskUIController, which asks OpenSea for the wallet's NFTs when it wakes.
        internal static void Wallet(GameObject root)
        {
            var metaMask = root.AddComponent<MetaMaskUnity>();
            root.AddComponent<MetaMaskController>();
            var canvas = Obj("MetaMaskUI", root.transform);
            canvas.AddComponent<Canvas>().enabled = false;
            canvas.AddComponent<MetaMaskUnityUIHandler>();
            var list = Obj("NFTList", root.transform).AddComponent<CalriNiaNFTList>();
            list._metaMask = metaMask;
            list._controller = list.gameObject.AddComponent<MetaMaskUIController>();
        }
    }
}
