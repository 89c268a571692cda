/*
 * Deals random damage on contact to objects tagged "Enemy" that carry an Enemy component. Solid
 * collisions always deal damage. Trigger contacts count only while the animator's base-layer state
 * is tagged "Attack".
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{

    public Animator animator;
    void OnEnable()
    {
        // An animator assigned in the Inspector is kept; otherwise the shared ARGPController.anim
        // is used.
        if (animator == null)
        {
            animator = ARGPController.anim;
            Debugger.Log("get animator");
        }

    }
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Enemy"))
        {
            Enemy enemy = collision.gameObject.GetComponent<Enemy>();
            // 如果击中敌人，让敌人受到伤害
            if (enemy != null)
            {
                // Integer Random.Range excludes the upper bound, so damage is 50 to 499.
                int damage = UnityEngine.Random.Range(50, 500);
                enemy.TakeDamage(damage);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!animator.GetCurrentAnimatorStateInfo(0).IsTag("Attack"))
        {
            return;
        }
        if (other.gameObject.CompareTag("Enemy"))
        {

            Enemy enemy = other.gameObject.GetComponent<Enemy>();
            // 如果击中敌人，让敌人受到伤害
            if (enemy != null)
            {
                int damage = UnityEngine.Random.Range(50, 500);
                enemy.TakeDamage(damage);
            }
        }

    }
}
