// The underwater area "UnderWater" (UIEnterWaterArea loads it; Tab opens UILeaveWaterArea, which loads the map again): the
// objects it holds. The main camera with its AudioListener and the third-person camera (CameraController, FreeForm) that
// PlayerRolesMaster turns on for the walker; the EventSystem; the sea floor (tagged "Groud", the ground the walker and the
// chests stand on, its top at 0, within the heights LocalPlayerControl keeps in WATER: -20 to 500); PlayerRolesMaster
// (its Start loads the player's skin outside the map scenes and its WATER branch sets the walker, the chest, the panels
// up), its avatar loader, the walker's parent and the local player (its MirrorPlayer in the walker's state, "Run", which
// GetPlayerCurrPos reads for the chest's distance; nothing spawns the map's player here, so it stays off); UnderWaterMgr,
// which asks the treasure server for the chest of the "WATER" scene and opens the leave panel on Tab; TreasureMgr with the
// parents of its probes, coins and celebration effects.
using MS;
using ThirdPersonCamera;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Start.Scenes
{
    [Scene("UnderWater")]
    public static class UnderWater
    {
        public static void Build()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            camera.AddComponent<CameraController>();
            camera.AddComponent<FreeForm>();
            camera.transform.position = new Vector3(0f, 5f, -6f);
            new GameObject("EventSystem").AddComponent<EventSystem>();

            var floor = new GameObject("SeaFloor") { tag = "Groud" };
            floor.transform.position = new Vector3(0f, -1f, 0f);
            floor.AddComponent<BoxCollider>().size = new Vector3(200f, 2f, 200f);

            var treasureMgr = new GameObject("TreasureMgr").AddComponent<TreasureMgr>();
            treasureMgr.triggerDetecParObj = new GameObject("TriggerDetections");
            treasureMgr.coinsParObj = new GameObject("Coins");
            treasureMgr.effectParObj = new GameObject("Effects");

            var roles = new GameObject("PlayerRolesMaster");
            roles.SetActive(false);
            var master = roles.AddComponent<PlayerRolesMaster>();
            master.avatarLoader = roles.AddComponent<ReadyPlayerAvatarLoader>();
            master.localPlayerPar = new GameObject("LocalPlayerParent").transform;
            var localPlayer = new GameObject("LocalPlayer");
            localPlayer.SetActive(false);
            localPlayer.AddComponent<MirrorPlayer>().currPlayerState = "Run";
            master.localPlayer = localPlayer.transform;
            roles.SetActive(true);

            new GameObject("UnderWaterMgr").AddComponent<UnderWaterMgr>();
        }
    }
}
