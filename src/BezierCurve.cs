/*
 * Evaluates a cubic Bezier from the first four local control points and returns world-space
 * positions and directions through this object's transform.
 */
using UnityEngine;

public class BezierCurve : MonoBehaviour {

    public Vector3[] points;

    public Vector3 GetPoint (float t) {
        return transform.TransformPoint(Bezier.GetPoint(points[0], points[1], points[2], points[3], t));
    }

    public Vector3 GetVelocity (float t) {
        // Transforming the derivative as a point and then subtracting position keeps rotation and
        // scale but cancels translation.
        return transform.TransformPoint(
            Bezier.GetFirstDerivative(points[0], points[1], points[2], points[3], t)) - transform.position;
    }

    public Vector3 GetDirection (float t) {
        return GetVelocity(t).normalized;
    }

    public void Reset()
    {
        // Unity calls Reset when the component is added or reset, seeding four points along local
        // x.
        points = new Vector3[] {
            new Vector3(1f, 0f, 0f),
            new Vector3(2f, 0f, 0f),
            new Vector3(3f, 0f, 0f),
            new Vector3(4f, 0f, 0f)
        };
    }
}
