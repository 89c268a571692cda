/*
 * Sets the kill text and icon color to red for the enemy side.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EnemyPlayers : BattlePlayers
{
    public override void Start()
    {
        base.Start();

        txtKillSum.color = Color.red;
        iconColor = Color.red;
    }
}
