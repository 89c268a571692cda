/*
 * Bullet type that adds nothing to the inherited WarjetWeapon behaviour.
 */
using UnityEngine;


public class BulletCtrl : WarjetWeapon
{


}
