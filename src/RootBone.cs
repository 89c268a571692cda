using MS;
using UnityEngine;

/// <summary>
/// 角色根骨骼：GetAva 按当前皮肤从 GameMgr 取回角色的 Avatar（换装后重新取）。
/// </summary>
public class RootBone : MonoBehaviour
{
    public Avatar avatar;

    public Avatar GetAva()
    {
        avatar = GameMgr.Ins.GetPlayerAvatar(GameMgr.Ins.currSkinName);
        return avatar;
    }
}
