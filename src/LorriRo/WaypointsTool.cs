/*
 * Collects this object's children into waypoints on Start and, in the editor, draws the route in
 * color as wire cubes joined by lines.
 */
using UnityEngine;

namespace LorriRo
{
	public class WaypointsTool : MonoBehaviour
	{
		public Color color = new Color(0f, 1f, 0f, 0.5f);
		public Transform[] waypoints;
		
		private void Start()
		{
			waypoints = new Transform[base.transform.childCount];
			for (int i = 0; i < base.transform.childCount; i++)
			{
				waypoints[i] = base.transform.GetChild(i).gameObject.transform;
			}
			Next();
		}
		
		private void Next()
		{
		}
		
		private void OnDrawGizmos()
		{
			// GetComponentsInChildren returns this object's own transform first, so index 0 is the
			// parent and the first line runs from it to the first child.
			Transform[] componentsInChildren = base.gameObject.GetComponentsInChildren<Transform>();
			for (int i = 0; i < base.transform.childCount; i++)
			{
				Transform[] array = componentsInChildren;
				foreach (Transform transform in array)
				{
					Gizmos.color = color;
					Gizmos.DrawWireCube(componentsInChildren[i].position, new Vector3(1f, 1f, 1f));
					Gizmos.DrawLine(componentsInChildren[i].position, componentsInChildren[i + 1].position);
				}
			}
		}
	}
}
