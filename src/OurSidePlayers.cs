/*
 * Sets the kill text and icon color to cyan for the player's own side.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OurSidePlayers : BattlePlayers
{
    public override void Start()
    {
        base.Start();

        txtKillSum.color = Color.cyan;
        iconColor = Color.cyan;
    }
}
