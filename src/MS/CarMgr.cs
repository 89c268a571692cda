/*
 * Spawns one vehicle at a time and shows the prompt for entering a nearby one. Each frame, Update
 * opens a 3D tip above the nearest vehicle reported by CharacterVehicleChanger, or closes the tip.
 * While the current car's SetBornPos has not started placing it, Update also raises
 * UpdateCarPosHint with the car and the player. LoadCar destroys any previous car after sending
 * UpdateCarPosHint with false and nulls, loads the new one through AssetMgr, and the callback
 * places it at one of four offsets around the player.
 */
using NWH.Common.SceneManagement;
using UnityEngine;

namespace MS
{
    public class CarMgr : Entity
    {
        GameObject currCar;

        public static CarMgr Ins
        {
            get { return Singleton<CarMgr>.Ins; }
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void Update()
        {
            base.Update();

            if (CharacterVehicleChanger.Instance != null && CharacterVehicleChanger.Instance.nearVehicle)
            {
                var transPos = Set3DUITipPos(CharacterVehicleChanger.Instance._nearestVehicle.transform);
                // The tip is opened every frame while a vehicle is near and closed every frame
                // otherwise, so UIMgr must accept repeated calls.
                SingletonMono<UIMgr>.Ins.Open3DUI(UIType.UIStaticTip3D, transPos, "Press V to enter the vehicle.");
            }
            else
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIStaticTip3D);
            }

            // 是否开启切换载具引导视角
            if (currCar != null && !currCar.GetComponent<SetBornPos>().isStartSetPos)
            {
                var player = PlayerRolesMaster.Ins.GetCurrPlayer();
                EventMgr.Ins.ExecuteEvent(EventTypes.UpdateCarPosHint, new object[] { true, currCar.transform, player });
            }
        }

        /// <summary>
        /// Heights above the vehicle are matched on exact object name; any other name returns
        /// Vector3.zero, the world origin, not the vehicle's position.
        /// </summary>
        private Vector3 Set3DUITipPos(Transform vehicle)
        {
            var vehiclePos = vehicle.transform.position;
            var readPos = Vector3.zero;
            switch (vehicle.name)
            {
                case "ArcadeCar":
                    readPos = vehiclePos + Vector3.up * 1.3f;
                    break;
                case "DualSportMotorcycle":
                    readPos = vehiclePos + Vector3.up * 0.9f;
                    break;
                case "MonsterTruck Mobile":
                    readPos = vehiclePos + Vector3.up * 1.7f;
                    break;
                case "Niva Mobile":
                    readPos = vehiclePos + Vector3.up * 1.2f;
                    break;
                case "Sports Car":
                    readPos = vehiclePos + Vector3.up * 1f;
                    break;
                case "Tocus":
                    readPos = vehiclePos + Vector3.up * 1.1f;
                    break;
            }

            return readPos;
        }

        public void DestroyCar()
        {
            if (currCar != null)
            {
                EventMgr.Ins.ExecuteEvent(EventTypes.UpdateCarPosHint, new object[] { false, null, null });
                GameObject.Destroy(currCar);
            }
        }

        /// <summary>
        /// 加载载具
        /// </summary>
        public void LoadCar(string carName)
        {
            if (currCar != null)
            {
                EventMgr.Ins.ExecuteEvent(EventTypes.UpdateCarPosHint, new object[] { false, null, null });
                GameObject.Destroy(currCar);
            }

            AssetMgr.Ins.LoadAsset<GameObject>(carName, LoadCarCallBack);
        }

        private void LoadCarCallBack(UnityEngine.Object assetObj)
        {
            if (assetObj == null)
            {
                return;
            }

            currCar = GameObject.Instantiate(assetObj as GameObject);
            // Renaming to the asset name drops the "(Clone)" suffix Unity adds, keeping name
            // comparisons such as those in Set3DUITipPos usable.
            currCar.name = assetObj.name;
            currCar.transform.parent = this.transform;

            // Random.Range with int bounds excludes the maximum, so indices 0 to 3 each pick one
            // corner.
            Vector3 carBornPos = SetCarPos(Random.Range(0, 4));
            currCar.transform.position = carBornPos;
            currCar.GetComponent<SetBornPos>().SetTrigDetecPos(carBornPos);
        }

        private Vector3 SetCarPos(int index)
        {
            Vector3 pos = Vector3.zero;

            var currPlayerPos = PlayerRolesMaster.Ins.GetPlayerCurrPos();

            switch (index)
            {
                case 0:
                    // Offsets are ±2 on x and ±3 on z at a fixed y of -100; for example, a player
                    // at (10, 5, 20) with index 1 gives (12, -100, 17), which SetTrigDetecPos then
                    // receives.
                    pos = new Vector3(currPlayerPos.x + 2, -100, currPlayerPos.z + 3);
                    break;
                case 1:
                    pos = new Vector3(currPlayerPos.x + 2, -100, currPlayerPos.z - 3);
                    break;
                case 2:
                    pos = new Vector3(currPlayerPos.x - 2, -100, currPlayerPos.z + 3);
                    break;
                case 3:
                    pos = new Vector3(currPlayerPos.x - 2, -100, currPlayerPos.z - 3);
                    break;
            }

            return pos;
        }
    }
}
