// Stand-in for the HoverThrusters asset (global namespace, not available here): only the members this project uses.
// It keeps its car model and enabled state; no thrust is simulated.
using UnityEngine;

public class HoverThrusters : MonoBehaviour
{
    public GameObject carModel;
}
