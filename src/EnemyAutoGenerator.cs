/*
 * Keeps a capped pool of enemy objects, places them at random ground points near the player, and
 * deactivates any that stray too far. StartGeneratingEnemies runs two coroutines. One spawns one
 * to three enemies every spawnInterval seconds. The other checks distances every two seconds. Both
 * use the same pool list, and deactivating an enemy returns it to the pool, because GetPooledEnemy
 * hands out the first inactive entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAutoGenerator : MonoBehaviour
{
    public float spawnInterval = 5f; // 生成时间间隔
    public float spawnRadius = 20f; // 生成半径
    public float raycastDistance = 1000f; // 射线长度
    public int maxEnemies = 10; // 最大敌人数量
    public float releaseDistance = 50f; // 释放距离
    public Transform enemyParent; // 生成的敌人放在场景中的父物体节点
    public GameObject enemyPrefab; // 敌人预制体
    public LayerMask groundLayer; // 地面层
    public Transform player; // 主角位置
    private WaitForSeconds waitTime;
    private List<GameObject> enemyPool = new List<GameObject>(); // 敌人对象池
    private bool isGeneratingEnemies = true;
    private bool checkEnemyDistance = true;
    private Coroutine spawnRoutine;
    private Coroutine checkRoutine;

    void Start()
    {
        groundLayer = LayerMask.GetMask("Default");
        player = ARGPController.playerRun;
        InitializeEnemyPool();
        // Cached and reused by the distance check, so each two-second wait does not create a new
        // object.
        waitTime = new WaitForSeconds(2f);
    }

    private void InitializeEnemyPool()
    {
        // 若未设置父节点，则创建一个空物体
        if (enemyParent == null)
        {
            enemyParent = new GameObject("EnemyParent").transform;
        }

        // 创建一个敌人对象
        GameObject newEnemy = Instantiate(enemyPrefab, Vector3.zero, Quaternion.identity);
        newEnemy.SetActive(false);
        newEnemy.transform.SetParent(enemyParent);
        enemyPool.Add(newEnemy);
    }

    IEnumerator SpawnEnemyCoroutine()
    {
        while (isGeneratingEnemies)
        {
            yield return new WaitForSeconds(spawnInterval);
            {
                // 每次循环，生成敌人的数量在1~3个
                int enemiesToSpawn = Random.Range(1, 4);
                // Random.Range with int arguments excludes the upper bound, so enemiesToSpawn is
                // 1, 2 or 3.
                for (int i = 0; i < enemiesToSpawn; i++)
                {
                    GameObject enemy = GetPooledEnemy();
                    // Null means all maxEnemies pooled enemies are already active, so this spawn
                    // is skipped.
                    if (enemy != null)
                    {
                        // 计算生成位置（主角周围且在地面上）
                        Vector3 randomPosition = GetRandomPositionAroundPlayer();

                        // The y of 300 from GetRandomPositionAroundPlayer is replaced below by the
                        // ground height plus 1, so the enemy starts one unit above the surface.
                        Debugger.Log("randomPosition:" + randomPosition);
                        // 获取地面高度

                        randomPosition.y = GetGroundYPosition(randomPosition) + 1;


                        // 设置敌人位置并激活它
                        enemy.transform.position = randomPosition;
                        enemy.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first inactive entry; otherwise it grows the pool by one, up to maxEnemies. With
    /// maxEnemies 10 and ten active enemies, it returns null.
    /// </summary>
    GameObject GetPooledEnemy()
    {
        foreach (var item in enemyPool)
        {
            if (!item.activeInHierarchy)
            {
                return item;
            }
        }


        // 如果池子里有足够的物体，会返回 null
        if (enemyPool.Count < maxEnemies)
        {
            // 如果需要，动态扩展池子
            GameObject newEnemy = Instantiate(enemyPrefab, Vector3.zero, Quaternion.identity);
            newEnemy.SetActive(false);
            newEnemy.transform.SetParent(enemyParent);
            enemyPool.Add(newEnemy);
            return newEnemy;
        }

        return null; // 没有可用的物体
    }

    Vector3 GetRandomPositionAroundPlayer()
    {
        // insideUnitCircle scaled by spawnRadius gives an XZ offset of up to 20 units from the
        // player by default; the caller overwrites the y.
        Vector2 randomCircle = Random.insideUnitCircle * spawnRadius;
        Vector3 randomPos = new Vector3(randomCircle.x, 300, randomCircle.y) + player.position;

        return randomPos;
    }

    float GetGroundYPosition(Vector3 position)
    {
        // The ray starts at world y 100 whatever the input y, so only x and z matter, and ground
        // above y 100 is not found.
        Ray ray = new Ray(new Vector3(position.x, 100, position.z), -Vector3.up);
        RaycastHit hit;

        // 直接创建 LayerMask 对象
        LayerMask groundLayer = ~(1 << 8 | 1 << 9 | 1 << 11 | 1 << 13);

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, groundLayer))
        {
            if (hit.collider.tag == "Groud")
            {
                return hit.point.y;
            }
            else
            {
                // Falls back to the player's height, so the enemy ends up 1 above the player once
                // the caller adds 1.
                return player.position.y;
            }
        }
        else
        {
            return player.position.y;
        }
    }

    /// <summary>
    /// Every two seconds, deactivates active pooled enemies whose 3D distance from the player
    /// exceeds releaseDistance, which frees them for reuse.
    /// </summary>
    IEnumerator CheckEnemyDistanceCoroutine()
    {
        while (checkEnemyDistance)
        {
            yield return waitTime;

            foreach (var item in enemyPool)
            {
                if (!checkEnemyDistance) break;

                if (item.activeInHierarchy)
                {
                    float distanceToPlayer = Vector3.Distance(item.transform.position, player.position);
                    if (distanceToPlayer > releaseDistance)
                    {
                        item.SetActive(false);
                    }
                }
            }
        }
    }

    public IEnumerator StopGeneratingEnemies()
    {
        isGeneratingEnemies = false;
        checkEnemyDistance = false;
        Debugger.Log("StopGeneratingEnemies");
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// StartCoroutine runs StopGeneratingEnemies up to its first yield at once, clearing both
    /// flags. The old routines are then stopped and fresh ones started with the flags set again, so
    /// repeated calls restart the loops instead of stacking them.
    /// </summary>
    public void StartGeneratingEnemies()
    {
        if (player == null) player = ARGPController.playerRun;
        StartCoroutine(StopGeneratingEnemies());
        if (spawnRoutine != null) StopCoroutine(spawnRoutine);
        if (checkRoutine != null) StopCoroutine(checkRoutine);

        Debugger.Log("StartGeneratingEnemies");
        isGeneratingEnemies = true;
        checkEnemyDistance = true;
        spawnRoutine = StartCoroutine(SpawnEnemyCoroutine());
        checkRoutine = StartCoroutine(CheckEnemyDistanceCoroutine());
    }
}
