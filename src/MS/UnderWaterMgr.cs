/*
 * Drives the underwater area. Awake resets the background music index, and Start requests treasure
 * info and closes the direction tip. Each frame, a Tab press opens the leave-water panel.
 */
using System.Security.Cryptography;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

namespace MS
{
    public class UnderWaterMgr : Entity
    {
        public static UnderWaterMgr Ins
        {
            get { return Singleton<UnderWaterMgr>.Ins; }
        }

        protected override void Awake()
        {
            base.Awake();
            LocalData.currBGMsIndex = 0;
        }

        protected override void Start()
        {
            base.Start();
            // The treasure callback passed here has an empty body.
            TreasureMgr.Ins.GetTreasureInfo(TipTreasCallBack);
            SingletonMono<UIMgr>.Ins.Close(UIType.UIDirectTip);
        }

        private void TipTreasCallBack()
        {
        }

        protected override void Update()
        {
            base.Update();

            //按Tab键打开离开水域界面
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILeaveWaterArea, null);
            }
        }
    }
}
