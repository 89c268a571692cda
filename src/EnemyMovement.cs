/*
 * Moves an enemy in a random flat direction at moveSpeed, snaps its height to any ground within
 * one unit below, and picks a new direction on any collision.
 */
using UnityEngine;
public class EnemyMovement : MonoBehaviour
{
    public float moveSpeed = 5f;
    // 移动方向
    private Vector3 movementDirection;
    private float raycastDistance = 1f;
    private Rigidbody rb;
    void Start()
    {
        // 生成初始的移动方向
        movementDirection = GetRandomDirection();
        rb = GetComponent<Rigidbody>();
        // Gravity is off, so height changes only through the ground snap in Update.
        rb.useGravity = false;
    }

    void Update()
    {
        // 移动敌人
        Vector3 targetPosition = transform.position + movementDirection * moveSpeed * Time.deltaTime;
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, raycastDistance))
        {
            // 如果发现地面，调整 Y 坐标
            targetPosition.y = hit.point.y;
        }
        rb.MovePosition(targetPosition);
    }
    // 当敌人碰到障碍物时改变行走方向
    void OnCollisionEnter(Collision collision)
    {
        movementDirection = GetRandomDirection();
    }

    // 获取随机方向
    Vector3 GetRandomDirection()
    {
        float randomX = Random.Range(-1f, 1f);
        float randomZ = Random.Range(-1f, 1f);
        // If both values are 0, the normalized vector is zero and the enemy stays put until its
        // next collision.
        return new Vector3(randomX, 0, randomZ).normalized;
    }
}
