/*
 * At start, spawns prefabsCount copies of every prefab at random positions and parents them under
 * spawnFather, giving prefabs.Length times prefabsCount objects.
 */
using UnityEngine;

public class RandomPlace : MonoBehaviour
{
    public GameObject[] prefabs;
    public Transform spawnFather;  // 生成点
    public int prefabsCount;  // 每个预制体生成个数

    void Start()
    {
        SpawnPrefab();
    }
    void SpawnPrefab()
    {
        Debugger.Log("预制体个数:" + prefabs.Length);
        for (int i = 0; i < prefabs.Length; i++)
        {
            for (int count = 0; count < prefabsCount; count++)
            {
                // Integer arguments select the int overload with an exclusive maximum, so x lies
                // in -300..299, y in 10..29 and z in -100..999.
                float randomX = Random.Range(-300, 300);
                float randomY = Random.Range(10, 30);
                float randomZ = Random.Range(-100, 1000);
                Vector3 v3 = new Vector3(randomX, randomY, randomZ);
                GameObject go = GameObject.Instantiate(prefabs[i], v3, Quaternion.identity);
                go.transform.SetParent(spawnFather);
            }    
        }
    }
}
