using UnityEngine;

/// <summary>
/// 玩家名字牌组件（MirrorPlayer.playerName）。Nothing in the code reads its content yet.
/// </summary>
public class PlayerName : MonoBehaviour
{
}
