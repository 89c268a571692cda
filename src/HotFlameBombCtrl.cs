/*
 * Launches a physics projectile and keeps it pointed along its flight. Start attaches a smoke
 * trail through MissileLauncher.Ins. InitHotFlameBomb fetches the components, schedules
 * destruction after maxLifeTime seconds and applies one randomized forward push. It must run
 * before the first FixedUpdate, since rigidBody is only assigned there. On a collision the bomb
 * removes itself from its shooter's hotFlameBombList and disables its own collider.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;


public class HotFlameBombCtrl : MonoBehaviour
{
    Rigidbody rigidBody;
    Collider thisCollider;

    public float maxLifeTime = 20;

    float force = 1500f;

    float offsetForce;

    public Transform shootPlayer = null;
    private void Start()
    {
        MissileLauncher.Ins.CreateSmokeTrail(transform);
    }

    public void InitHotFlameBomb()
    {
        Destroy(gameObject, maxLifeTime);

        rigidBody = GetComponent<Rigidbody>();
        thisCollider = GetComponent<Collider>();

        // The int overload excludes the upper bound, so force becomes 1400 to 1499; an offset of
        // -37 gives 1463.
        offsetForce = UnityEngine.Random.Range(-100, 100);

        force += offsetForce;

        rigidBody.AddForce(transform.forward * force);
    }

    private void FixedUpdate()
    {
        Vector3 velocity = rigidBody.velocity;
        transform.forward = velocity.normalized; // 永遠面向速度方向
    }
   
    private void OnCollisionEnter(Collision collision)
    {
        
        
        if (shootPlayer != null)
        {
            
            if (shootPlayer.GetComponent<WarjetController>() != null)
            {
                var wjc = shootPlayer.GetComponent<WarjetController>();

           
                // Only bombs still listed are removed, so later collisions leave the list
                // unchanged.
                if (wjc.hotFlameBombList.Contains(gameObject))
                {
                     GetComponent<Collider>().enabled = false;
                     wjc.hotFlameBombList.Remove(gameObject);
                }
            }
            
            if (shootPlayer.GetComponent<EnemyCtrl>() != null)
            {
                var ec = shootPlayer.GetComponent<EnemyCtrl>();

                if (ec.hotFlameBombList.Contains(gameObject))
                {
                     GetComponent<Collider>().enabled = false;
                    ec.hotFlameBombList.Remove(gameObject);
                }
            }
        }




    }



}
