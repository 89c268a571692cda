/*
 * Rotates the active terrain's heights, splat weights, tree positions and detail densities a
 * quarter turn, all with one shared index mapping. Heights are rotated before the trees, so the
 * tree height lookup sees the new surface.
 */
using UnityEngine;

public class TerrainCtrl : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    private static void rotate()
    {
        var terrain = Terrain.activeTerrain;
        var terrainData = terrain.terrainData;

        var heights = terrainData.GetHeights
        (0, 0, terrainData.heightmapResolution, terrainData.heightmapResolution);
        // Element [i, j] moves to [res - 1 - j, i]; with resolution 513, heights[0, 10] lands at
        // [502, 0].
        var heightsRotated = new float[heights.GetLength(0), heights.GetLength(1)];
        int i, j;
        for (j = 0; j < terrainData.heightmapResolution; j++)
        for (i = 0; i < terrainData.heightmapResolution; i++)
            heightsRotated[terrainData.heightmapResolution - 1 - j, i] = heights[i, j];
        terrainData.SetHeights(0, 0, heightsRotated);
        // Flush makes the new heights take effect on the terrain.
        terrain.Flush();

        var alpha = terrainData.GetAlphamaps
        (0, 0, terrainData.alphamapWidth, terrainData.alphamapHeight);
        // Splat weights get the same mapping for each texture layer k, so all layer weights of a
        // cell move together.
        var alphaRotated = new float[alpha.GetLength(0), alpha.GetLength(1), alpha.GetLength(2)];
        for (j = 0; j < terrainData.alphamapHeight; j++)
        for (i = 0; i < terrainData.alphamapWidth; i++)
        for (var k = 0; k < terrainData.splatPrototypes.Length; k++)
            alphaRotated[terrainData.alphamapHeight - 1 - j, i, k] = alpha[i, j, k];
        terrainData.SetAlphamaps(0, 0, alphaRotated);

        var terrainSize = terrainData.size;
        var trees = terrainData.treeInstances;
        for (i = 0; i < trees.Length; i++)
        {
            // Tree positions are normalised 0 to 1, so (x, z) becomes (z, 1 - x); for example
            // (0.2, 0.7) goes to (0.7, 0.8).
            trees[i].position = new Vector3(trees[i].position.z,
                0.0f, 1.0f - trees[i].position.x);
            // Height is sampled on the already rotated heightmap and divided by the terrain height
            // so it stays in the normalised 0 to 1 range that tree positions use.
            trees[i].position.y = terrainData.GetInterpolatedHeight
                (trees[i].position.x, trees[i].position.z) / terrainSize.y;
        }

        // Assigning the array back is what applies the moved trees to the terrain data.
        terrainData.treeInstances = trees;

        var count = terrainData.detailPrototypes.Length;
        // Each detail prototype has its own density layer, rotated with the same index mapping as
        // the heights.
        for (var n = 0; n < count; n++)
        {
            var detailMap = terrainData.GetDetailLayer(0, 0, terrainData.detailWidth
                , terrainData.detailHeight, n);
            var detailMapRotated = new int[detailMap.GetLength(0), detailMap.GetLength(1)];
            for (j = 0; j < terrainData.detailHeight; j++)
            for (i = 0; i < terrainData.detailWidth; i++)
                detailMapRotated[terrainData.detailHeight - 1 - j, i] = detailMap[i, j];
            terrainData.SetDetailLayer(0, 0, n, detailMapRotated);
        }
    }
}
