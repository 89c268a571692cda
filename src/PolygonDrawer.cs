/*
 * Turns an ordered ring of world-space corners into a flat mesh and can texture it with a
 * downloaded picture. Draw converts the corners to local space, maps their XZ bounds to UVs, and
 * fans triangles from the first corner. LoadMatrail draws first with no material; a coroutine then
 * fetches the texture and sets it on the renderer's material.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 多边形地面：vertices are world-space corners in order around the polygon; Draw builds a flat
/// mesh (a triangle fan, facing up) on this object. LoadMatrail draws it at once and then puts the
/// uploaded ground picture with that material id on it.
/// </summary>
public class PolygonDrawer : MonoBehaviour
{
    public Vector3[] vertices;

    public void Draw(Material material)
    {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        // The components are added before the vertex check, so with fewer than 3 corners the
        // object keeps its existing mesh, or has none.
        if (meshFilter == null) meshFilter = gameObject.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer == null) meshRenderer = gameObject.AddComponent<MeshRenderer>();

        if (vertices == null || vertices.Length < 3)
            return;

        Vector3[] localVertices = new Vector3[vertices.Length];
        Vector2[] uvs = new Vector2[vertices.Length];
        Bounds bounds = new Bounds(vertices[0], Vector3.zero);
        foreach (Vector3 v in vertices) bounds.Encapsulate(v);
        for (int i = 0; i < vertices.Length; i++)
        {
            // InverseTransformPoint keeps the corners at their world positions whatever this
            // object's transform is at draw time; moving the object later moves the mesh.
            localVertices[i] = transform.InverseTransformPoint(vertices[i]);
            // The UVs map the XZ bounds to 0..1: with corners spanning (0,0,0) to (10,0,10), the
            // corner (5,0,10) gets UV (0.5,1). A zero-width axis gives 0.
            uvs[i] = new Vector2(
                bounds.size.x > 0 ? (vertices[i].x - bounds.min.x) / bounds.size.x : 0f,
                bounds.size.z > 0 ? (vertices[i].z - bounds.min.z) / bounds.size.z : 0f);
        }

        // 扇形三角化；法线朝下时反转顺序
        Vector3 normal = Vector3.Cross(vertices[1] - vertices[0], vertices[2] - vertices[0]);
        // Only the first three corners decide the winding; a negative y on their normal swaps the
        // last two indices of every triangle.
        bool flip = normal.y < 0;
        // n corners give n-2 triangles, so 5 corners give (0,1,2), (0,2,3) and (0,3,4). This
        // covers the polygon when it is convex.
        int[] triangles = new int[(vertices.Length - 2) * 3];
        for (int i = 0; i < vertices.Length - 2; i++)
        {
            triangles[i * 3] = 0;
            triangles[i * 3 + 1] = flip ? i + 2 : i + 1;
            triangles[i * 3 + 2] = flip ? i + 1 : i + 2;
        }

        Mesh mesh = new Mesh();
        mesh.name = "PolygonMesh";
        mesh.vertices = localVertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        meshFilter.mesh = mesh;

        // A null material leaves whatever material the renderer already has.
        if (material != null)
        {
            meshRenderer.material = material;
        }
    }

    /// <summary>
    /// 加载自定义地面贴图：materialId is the id of the uploaded picture.
    /// </summary>
    public void LoadMatrail(string materialId)
    {
        Draw(null);
        if (!string.IsNullOrEmpty(materialId))
        {
            StartCoroutine(IELoadMatrail(materialId));
        }
    }

    private IEnumerator IELoadMatrail(string materialId)
    {
        string url = "https://www.server.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId
            + "&sessionId=" + GameStart.SessionId + "&id=" + materialId + "&thumbnail=" + false.ToString();
        using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(url))
        {
            yield return request.SendWebRequest();
            // On failure the mesh stays drawn with its current material, and the download is not
            // tried again.
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.LogError("PolygonDrawer LoadMatrail error: " + request.error);
                yield break;
            }
            Texture2D texture = DownloadHandlerTexture.GetContent(request);
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            // Reading the renderer's material gives this renderer its own instance, so the texture
            // does not change other objects that share the asset.
            if (meshRenderer.material == null)
            {
                meshRenderer.material = new Material(Shader.Find("Standard"));
            }
            meshRenderer.material.mainTexture = texture;
        }
    }
}
