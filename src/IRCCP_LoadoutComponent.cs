/*
 * Contract for updating a loadout from a component passed as MonoBehaviour.
 */
using UnityEngine;

public interface IRCCP_LoadoutComponent
{
    void UpdateLoadout(MonoBehaviour component);
}
