/*
 * Network component that only holds a visibility range, default 100; Weaved returns true so Mirror
 * treats the class as already processed by its weaver.
 */
using UnityEngine;

namespace Mirror
{
    [DisallowMultipleComponent]
    [AddComponentMenu("Network/ Interest Management/ Distance/Distance Custom Range")]
    [HelpURL("https://mirror-networking.gitbook.io/docs/guides/interest-management")]
    public class DistanceInterestManagementCustomRange : NetworkBehaviour
    {
        [Tooltip("The maximum range that objects will be visible at.")]
        public int visRange = 100;

        public override bool Weaved() => true;
    }
}
