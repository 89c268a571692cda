// 测试功能
using UnityEngine;

/// <summary>
/// Builds stair geometry from primitive cubes or from copies of a given stair object, and draws
/// vertex lines.
/// </summary>
public static class StairCreater
{
    /// <summary>
    /// Each of count steps is a cube under its own pivot, raised by stepHeight*i and turned by an
    /// accumulating angle. For count 3 and 10 degrees, the pivots sit at heights 0, 0.1 and 0.2
    /// with yaw 0, 10 and 20; direction -1 turns the other way.
    /// </summary>
    public static GameObject MakeSpiralStairs(int count = 10,//梯级数量
                                    float stepHeight = 0.1f,//梯级高度
                                    float degreesPerStep = 10f,//每级旋转度数
                                    float depth = 0.3f,// （平面深度）
                                    float radius = 2f,//（半径）
                                    float inwardRadius = 0.2f,//（内径）
                                    int direction = 1)
    {
        GameObject root = new GameObject("MakeSpiralStairs");

        float deg = 0;
        for (int i = 0; i < count; i++)
        {
            GameObject stepRoot = new GameObject("StepRoot " + i);
            stepRoot.transform.SetParent(root.transform);
            stepRoot.transform.localPosition = Vector3.up * (stepHeight * i);
            GameObject step = GameObject.CreatePrimitive(PrimitiveType.Cube);
            // The cube is radius+inwardRadius wide and is shifted by half of radius-inwardRadius.
            // With the defaults it is 2.2 wide and centred at 0.9, spanning -0.2 to 2.0, from
            // inwardRadius behind the axis out to radius. The stepHeight/2 lift puts its bottom on
            // the pivot.
            step.transform.localScale = new Vector3(radius + inwardRadius, stepHeight, depth);
            step.transform.SetParent(stepRoot.transform);
            step.transform.localPosition = new Vector3((radius - inwardRadius) / 2, stepHeight / 2, 0);
            stepRoot.transform.rotation = Quaternion.Euler(0, deg, 0);

            deg += degreesPerStep * direction;
        }
        return root;
    }



    /// <summary>
    /// Places copies of stair along the outline points of the model's bounds, parented under a new
    /// "AStair" child of the model.
    /// </summary>
    public static void AddBottomStairs(Transform modelTransform, GameObject stair)
    {
        

        Bounds modelAABB = MathCalc.GetObjectBoundsForStair(modelTransform);
        // Expand(1) grows the box's size by 1 on each axis.
        modelAABB.Expand(1.0f);
        // Keeps the size but moves the centre's height to the model's pivot height.
        modelAABB = new Bounds(new Vector3(modelAABB.center.x, modelTransform.transform.position.y, modelAABB.center.z), modelAABB.size);
        Vector3[] vertices = MathCalc.GetBoundsPointsForStair(modelAABB);
        Debugger.Log(modelAABB.center + " " + modelAABB.max+" : "+ modelAABB.min);

        GameObject stairRoot = new GameObject("AStair");
        stairRoot.transform.parent = modelTransform;
        Vector3 testV = Vector3.zero;
        // One copy per consecutive pair of points, so n points give n-1 copies.
        for (int i = 0; i < vertices.Length - 1; ++i)
        {
            Vector3 first = vertices[i];
            // testV holds the previous segment's start point; on the first pass it is seeded with
            // first.
            if (testV == Vector3.zero)
            {
                testV = first;
            }
            Vector3 second = vertices[i + 1];
            Vector3 middle = (first + second) / 2;
            middle = new Vector3(middle.x, middle.y + 1, middle.z);
            var stroke = GameObject.Instantiate(stair);
            stroke.name = "stair" + i.ToString();
            // Set before parenting, when the copy has no parent, so this is a world position;
            // assigning transform.parent then keeps it.
            stroke.transform.localPosition = middle;
            stroke.transform.parent = stairRoot.transform;
            // The x scale grows with segment length, e.g. a length of 42 gives 2.
            stroke.transform.localScale = new Vector3(Vector3.Distance(first, second) / 21, 2, 2);
            var target = first - testV;
            // The first copy gets a fixed yaw of 180. Each later copy faces along the direction
            // from the previous start point to its own.
            if (i == 0)
            {
                target = new Vector3(0, 180, 0);
                stroke.transform.rotation = Quaternion.Euler(target);
            }
            else
            {
                stroke.transform.rotation = Quaternion.LookRotation(target);
            }

            testV = first;
        }

    }

    /// <summary>
    /// Points are read in the parent's local space because useWorldSpace is off.
    /// </summary>
    public static void AddSingleLine(Vector3[] vertices, Transform parent)
    {
        LineRenderer lineRenderer;
        lineRenderer = new GameObject("MeshVertexLine", typeof(LineRenderer)).GetComponent<LineRenderer>();

        lineRenderer.transform.parent = parent;
        lineRenderer.useWorldSpace = false;
        lineRenderer.startWidth = 2;
        lineRenderer.endWidth = 2;

        lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
        lineRenderer.startColor = Color.yellow;
        lineRenderer.endColor = Color.yellow;

        lineRenderer.positionCount = vertices.Length;
        lineRenderer.SetPositions(vertices);
    }
}
