using UnityEngine;


/// <summary>
/// Serializable so that Unity can show and store it in the inspector and in assets.
/// </summary>
[System.Serializable]
public class EnemyData
{
    public string id;        // 怪物ID
    public string name;      // 怪物名称
    public int level;        // 等级
    public float hp;         // 生命值
    public float damage;     // 伤害值
    public float speed;      // 移动速度
}
