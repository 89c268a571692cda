using UnityEngine;

namespace LorriRo
{
    public static class Weapon
    {
        /// <summary>武器种类</summary>
        public enum gun
        {
            guns,
            missiles,
            bombs,
        }
    }

    /// <summary>
    /// 飞机上的一件武器（机枪、导弹或炸弹）。The aircraft AI sets Target, EnemyInRange and fire;
    /// while all three hold, the weapon is active and it has ammunition, it launches one projectile
    /// toward the target every fireInterval seconds. Reload refills the ammunition once.
    /// </summary>
    public class IWeapon : MonoBehaviour
    {
        public Weapon.gun type = Weapon.gun.guns;
        /// <summary>Aim cone group the AI picks by: 0, 1 or 2.</summary>
        public int Index;
        public bool isActive = true;

        public float AttackRange = 500f;
        public int maxBullets = 100;
        public int numberOfBullets = 100;
        public float fireInterval = 0.2f;

        public GameObject projectilePrefab;
        public Transform firePoint;

        [HideInInspector] public Transform Target;
        [HideInInspector] public bool EnemyInRange;
        [HideInInspector] public bool fire;
        [HideInInspector] public bool Reload;

        private float nextFireTime;

        void Update()
        {
            if (Reload)
            {
                numberOfBullets = maxBullets;
                Reload = false;
            }

            if (!isActive || !fire || !EnemyInRange || Target == null || numberOfBullets <= 0)
                return;
            if (Time.time < nextFireTime)
                return;

            nextFireTime = Time.time + fireInterval;
            numberOfBullets--;
            Shoot();
        }

        private void Shoot()
        {
            if (projectilePrefab == null)
                return;
            Transform from = firePoint != null ? firePoint : transform;
            Vector3 direction = Target.position - from.position;
            Quaternion rotation = direction == Vector3.zero ? from.rotation : Quaternion.LookRotation(direction);
            Instantiate(projectilePrefab, from.position, rotation);
        }
    }
}
