/*
 * Marks world objects with server identifiers and controls whether the runtime editor lets a user
 * move them. GlobalObjectItem takes its id and owner from Init, then in Start and again in every
 * Update sets ExposeToEditor flags from the main UI's play mode. In Edit mode only the owner,
 * matched against GameStart.CurrentUserId, may transform the object and see its selection gizmo;
 * in Run mode nobody may. SpaceObjectItem only stores a space id and an owner.
 */
using Battlehub.RTCommon;
using Battlehub.RTHandles;
using UnityEngine;
using MS;
using static PlayerRolesMaster;
/// <summary>
/// 全局物体唯一标识信息
/// </summary>
public class GlobalObjectItem : MonoBehaviour
{

    [SerializeField]
    private string id;
    [SerializeField]
    private string userId;
    public string ID { get { return id; } }
    public string UserID { get { return userId; } }

    UIMain uIMain;
    ExposeToEditor expose;
    /// <summary>
    /// Values set here are checked again every frame in Update, so a later call still changes who
    /// may edit the object.
    /// </summary>
    public void Init(string id, string userId)
    {
        this.id = id;
        this.userId = userId;
    }

    void Start()
    {
        uIMain = SingletonMono<UIMgr>.Ins.GetUI<UIMain>();
        expose = GetComponent<ExposeToEditor>();

        switch (uIMain.playMode)
        {
            case PlayMapsMode.Edit:
                if (userId != GameStart.CurrentUserId)
                {
                    expose.CanTransform = false;
                    expose.ShowSelectionGizmo = false;
                }
                else
                {
                    expose.CanTransform = true;
                    expose.ShowSelectionGizmo = true;
                }
                break;
            case PlayMapsMode.Run:
                expose.CanTransform = false;
                expose.ShowSelectionGizmo = false;
                break;
        }
    }

    /// <summary>
    /// When set, editing is blocked for everyone, ahead of the play-mode rules.
    /// </summary>
    public bool lockExpose;
    private void Update()
    {
        // Skips objects that have no ExposeToEditor component.
        if (expose == null) return;

        if (lockExpose)
        {
            expose.CanTransform = false;
            expose.ShowSelectionGizmo = false;
            return;
        }

        // Repeated every frame so that a change of play mode or of current user applies without
        // Start running again; other play modes leave the flags as they are.
        switch (uIMain.playMode)
        {
            case PlayMapsMode.Edit:
                if (userId != GameStart.CurrentUserId)
                {
                    expose.CanTransform = false;
                    expose.ShowSelectionGizmo = false;
                }
                else
                {
                    expose.CanTransform = true;
                    expose.ShowSelectionGizmo = true;
                }
                break;
            case PlayMapsMode.Run:
                expose.CanTransform = false;
                expose.ShowSelectionGizmo = false;
                break;
        }
    }
}

public class SpaceObjectItem : MonoBehaviour
{
    [SerializeField]
    private string spaceID;
    [SerializeField]
    private string userId;
    public string SpaceID { get { return spaceID; } }
    public string UserID { get { return userId; } }

    /// <summary>
    /// 传入SpaceID 是为了实现npc的SpaceConfig动态传入
    /// </summary>
    /// <param name="spaceID"></param>
    /// <param name="userId"></param>
    public void Init(string spaceID,string userId)
    {
        this.spaceID = spaceID;
        this.userId = userId;
    }

}
