/*
 * Drives one flag button in a country list. Clicking it, while UIJoinOrCreateGame can be found,
 * records the country name in room and local data and starts play for the local player, following
 * BattleMgr's battle type. Online play closes the menus, adds an online player, agrees on a battle
 * location and teleports there. Offline play adds an offline player, puts the local player in its
 * current airplane and opens the play UI. The button disables itself after a click, and OnEnable
 * turns it back on.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 国旗图标
/// </summary>
public class NationalFlagItem : MonoBehaviour
{
    public Button btnSelectNationalFlag;
    public Image imgNationalFlagIcon;
    public Text txtCountryName;
    public TextCarousel textCarousel;

    private void Awake()
    {
        btnSelectNationalFlag.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // When UIJoinOrCreateGame cannot be found, no data is recorded and nothing starts, but
            // the button is still disabled below.
            if (SingletonMono<UIMgr>.Ins.GetUI<UIJoinOrCreateGame>() != null)
            {
                GameData.currRoomData.countryName = txtCountryName.text;
                LocalData.currPlayerNationalFlagPre = txtCountryName.text;
                Transform localPlayerTf = PlayerRolesMaster.Ins.localPlayer;
                // Without a local player the country name is recorded but no battle begins.
                if (localPlayerTf != null)
                {
                    MirrorPlayer player = localPlayerTf.GetComponent<MirrorPlayer>();
                    PlayerGameController gameController = localPlayerTf.GetComponent<PlayerGameController>();
                    PlayerVehicleController vehicleController = localPlayerTf.GetComponent<PlayerVehicleController>();
                    GameBattleType gameBattleType = BattleMgr.Ins.gameBattleType;
                    Debugger.Log("NationalFlagItem  Awake gameBattleType：" + gameBattleType);
                    string syncOnlineBattleLocation = BattleMgr.Ins.syncOnlineBattleLocation;
                    string battleLocation = GameData.currRoomData.battleLocation;
                    switch (gameBattleType)
                    {
                        case GameBattleType.Online:
                            SingletonMono<UIMgr>.Ins.Close(UIType.UIMain);
                            SingletonMono<UIMgr>.Ins.Close(UIType.UIJoinOrCreateGame);
                            BattleMgr.Ins.AddOnlineBattlePlayer();
                            // With no synced location, this client sends the room's own location.
                            // Otherwise the synced value overwrites the room and result data, and
                            // that value is used for the teleport.
                            if (string.IsNullOrEmpty(syncOnlineBattleLocation))
                            {
                                BattleMgr.Ins.CmdSetBattleLocation(battleLocation);
                            }
                            else
                            {
                                GameData.currRoomData.battleLocation = syncOnlineBattleLocation;
                                GameData.currRoomData.battleResultData.battleLocation = syncOnlineBattleLocation;
                                battleLocation = syncOnlineBattleLocation;
                            }
                            Debugger.Log("battleLocation=======" + battleLocation);
                            BattleMgr.Ins.BattleLocationTeleport(battleLocation);
                            break;
                        case GameBattleType.Offline:
                            SingletonMono<UIMgr>.Ins.Close(UIType.UIMain);
                            BattleMgr.Ins.AddOfflineBattlePlayer();
                            // The airplane name comes from the vehicle controller on the same
                            // local player object.
                            player.SwitchToDriveWarjet(vehicleController.currAirplaneName);
                            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayGame);
                            SingletonMono<UIMgr>.Ins.Close(UIType.UIJoinOrCreateGame);
                            break;
                    }
                }
            }
            // Disabled after every click, even one that started nothing, until the object is
            // enabled again.
            btnSelectNationalFlag.enabled = false;
        });
    }

    private void OnEnable()
    {
        btnSelectNationalFlag.enabled = true;
    }
    public void SetNationalFlagItemInfo(Sprite sprite, string name)
    {
        Debugger.Log("NationalFlagItem  SetNationalFlagItemInfo name：" + name);
        imgNationalFlagIcon.sprite = sprite;
        txtCountryName.text = name;
        // The carousel start position is reset after the name changes.
        textCarousel.SetTextStartPos();
    }
}
