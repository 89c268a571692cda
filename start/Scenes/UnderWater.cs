// The underwater area "UnderWater" (UIEnterWaterArea loads it; Tab opens UILeaveWaterArea, which loads the map again): the
// objects it holds. The main camera with its AudioListener and the third-person camera (CameraController, FreeForm) that
// the treasure hunt turns off and on; the EventSystem; the sea floor (tagged "Groud", the ground the diver and the chests
// stand on); the diver (UnderWaterController on a Rigidbody with its Animator and capsule); UnderWaterMgr, which asks the
// treasure server for the chest of the "WATER" scene and opens the leave panel on Tab; TreasureMgr with the parents of its
// probes, coins and celebration effects.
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
            camera.transform.position = new Vector3(0f, -95f, -6f);
            new GameObject("EventSystem").AddComponent<EventSystem>();

            var floor = new GameObject("SeaFloor") { tag = "Groud" };
            floor.transform.position = new Vector3(0f, -101f, 0f);
            floor.AddComponent<BoxCollider>().size = new Vector3(200f, 2f, 200f);

            var diver = new GameObject("Diver") { tag = "Player" };
            diver.transform.position = new Vector3(0f, -99f, 0f);
            diver.AddComponent<Rigidbody>();
            diver.AddComponent<CapsuleCollider>();
            diver.AddComponent<Animator>();
            diver.AddComponent<UnderWaterController>();

            var treasureMgr = new GameObject("TreasureMgr").AddComponent<TreasureMgr>();
            treasureMgr.triggerDetecParObj = new GameObject("TriggerDetections");
            treasureMgr.coinsParObj = new GameObject("Coins");
            treasureMgr.effectParObj = new GameObject("Effects");

            new GameObject("UnderWaterMgr").AddComponent<UnderWaterMgr>();
        }
    }
}
