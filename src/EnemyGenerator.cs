/*
 * Spawns a fixed number of new enemy instances around the player, one every half second, without
 * pooling, and can destroy them all later. StartGeneratingEnemies clears the isGeneratingEnemies
 * flag, stops any earlier spawn coroutine and, if enemyPrefab is set, starts a new one for
 * maxEnemies enemies. The stop methods clear the flag, so the running loop exits before its next
 * spawn. Spawned enemies are parented under enemyParent, which DestroyAllEnemy walks.
 */
using System.Collections;
using UnityEngine;

public class EnemyGenerator : MonoBehaviour
{
    public Transform enemyParent;    // 生成的敌人放在场景中的父物体节点
    public GameObject enemyPrefab;    // 敌人预制体
    public GameObject WeaponPrefab;
    public WaitForSeconds spawnInterval; // 生成时间间隔
    public float spawnRadius = 20f; // 生成半径
    public int maxEnemies = 10; // 场景上一直保留的最大敌人数量
    public float releaseDistance = 50f; // 释放距离
    public LayerMask groundLayer; // 地面层
    public Transform player; // 主角位置

    private bool isGeneratingEnemies = true;
    private Coroutine spawnRoutine;

    void Start()
    {
        groundLayer = LayerMask.GetMask("Default");
        player = ARGPController.playerRun;
        InitializeEnemyPool();
    }

    private void InitializeEnemyPool()
    {
        // 若未设置父节点，则创建一个空物体
        if (enemyParent == null)
        {
            enemyParent = new GameObject("EnemyParent").transform;
        }
    }

    /// <summary>
    /// The flag is checked before each spawn, so a stop takes effect within 0.5 seconds. With
    /// EnemyCount 10, the loop finishes after about five seconds.
    /// </summary>
    IEnumerator SpawnEnemyCoroutine(GameObject Prefab, int EnemyCount)
    {
        for (int i = 0; i < EnemyCount; i++)
        {
            // 检查是否需要停止协程
            if (!isGeneratingEnemies)
            {
                Debugger.Log("StopGeneratingEnemies");
                yield break;
            }
                
            // 动态实例化敌人
            GameObject enemy = Instantiate(Prefab, Vector3.zero, Quaternion.identity);
            // 将新创建的对象设置为父节点
            if (enemy != null)
            {
                enemy.transform.SetParent(enemyParent);
                Vector3 randomPosition = GetRandomPositionAroundPlayer();

                // Replaces the y of 300 with the ground height plus 1, lifting the enemy one unit
                // above the surface.
                randomPosition.y = GetGroundYPosition(randomPosition) + 1;

                // 设置敌人位置并激活它
                enemy.transform.position = randomPosition;
                enemy.SetActive(true);
            }
            yield return new WaitForSeconds(0.5f);

        }
    }

    Vector3 GetRandomPositionAroundPlayer()
    {
        // 计算主角周围的随机位置
        Vector2 randomCircle = Random.insideUnitCircle * spawnRadius;
        // Random XZ offset of up to spawnRadius from the player; the y of 300 never reaches the
        // enemy because the caller replaces it.
        Vector3 randomPos = new Vector3(randomCircle.x, 300, randomCircle.y) + player.position;

        return randomPos;
    }

    /// <summary>
    /// Casts from y 100 downward and skips layers 8, 9, 11 and 13. A miss or a non-ground hit
    /// returns the player's height.
    /// </summary>
    float GetGroundYPosition(Vector3 position)
    {
        // 射线起点（位置上方某个高度）
        Ray ray = new Ray(new Vector3(position.x, 100, position.z), -Vector3.up);
        RaycastHit hit;

        // 直接创建 LayerMask 对象
        LayerMask groundLayer = ~(1 << 8 | 1 << 9 | 1 << 11 | 1 << 13);
        
        // 射线检测地面
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, groundLayer))
        {
            if (hit.collider.tag == "Groud")
            {
                // 获取地面的高度
                return hit.point.y;
            }
            else
            {
                return player.position.y;
            }
        }
        else
        {
            return player.position.y;
        }
    }

    // 停止生成敌人
    public void StopGeneratingEnemies()
    {
        isGeneratingEnemies = false;
        Debugger.Log("StopGeneratingEnemies");
    }

    // 停止生成敌人
    public IEnumerator StopGenerating()
    {
        // Started with StartCoroutine, the flag clears immediately and only this coroutine itself
        // waits one second.
        isGeneratingEnemies = false;
        Debugger.Log("StopGeneratingEnemies");
        yield return new WaitForSeconds(1f);
    }

    // 开始生成敌人
    public void StartGeneratingEnemies()
    {
        if (player == null) player = ARGPController.playerRun;
        StartCoroutine(StopGenerating());
        if (spawnRoutine != null) StopCoroutine(spawnRoutine);
        Debugger.Log("StartGeneratingEnemies");
        // If enemyPrefab is null, the flag stays false after StopGenerating, so nothing spawns.
        if (enemyPrefab != null)
        {
            isGeneratingEnemies = true;
            spawnRoutine = StartCoroutine(SpawnEnemyCoroutine(enemyPrefab, maxEnemies));
        }
    }

    // 清除所有敌人
    public void DestroyAllEnemy()
    {
        if (enemyParent != null)
        {
            // 遍历父节点下的所有子物体并销毁
            for (int i = 0; i < enemyParent.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount stays the same while
                // this loop runs and every child is visited.
                Destroy(enemyParent.GetChild(i).gameObject);
            }
        }
    }


}
