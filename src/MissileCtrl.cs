/*
 * Missile weapon that adds a smoke trail via MissileLauncher.Ins on Start.
 */
using UnityEngine;

public class MissileCtrl :WarjetWeapon
{

    private void Start()
    {

        MissileLauncher.Ins.CreateSmokeTrail(transform);
    }





}
