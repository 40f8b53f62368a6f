/*
 * Spawns enemies at random points on a terrain, one every spawnRate seconds while fewer than
 * maxEnemySpawn are alive; HitManager lowers spawnedEnemy when one dies.
 */
using UnityEngine;

public class SpawnerWithRange : MonoBehaviour
{
    public Terrain terrain;
    public GameObject[] enemy;
    public int maxEnemySpawn;
    public float spawnRate;
    /// <summary>
    /// The first spawn cannot happen before three seconds of game time.
    /// </summary>
    float nextSpawn = 3f;
    public float minDistanceToSpawn;
    public float maxDistanceToSpawn;
    public float yOffsetObjects;
    public int spawnedEnemy;

    float terrainWidth;
    float terrainLength;
    float xTerrainPos;
    float zTerrainPos;

    // Start is called before the first frame update
    void Start()
    {
        terrainWidth = terrain.terrainData.size.x;
        terrainLength = terrain.terrainData.size.z;
        xTerrainPos = terrain.transform.position.x;
        zTerrainPos = terrain.transform.position.z;

    }

    // Update is called once per frame
    void Update()
    {
        SpwanEnemy();
    }
    void SpwanEnemy(){
        if(nextSpawn <= Time.time && spawnedEnemy < maxEnemySpawn){
            nextSpawn = Time.time + spawnRate;
            // Random.Range with integers excludes the top value, so only the first two prefabs in
            // enemy are picked.
            Instantiate(enemy[Random.Range(0, 2)], FindaPointToSpawn(), Quaternion.identity);
            spawnedEnemy ++;
        }
    }

    Vector3 FindaPointToSpawn(){
        Vector3 pos = new Vector3();
        // The far edges lose a 5-unit margin; the height comes from the active terrain plus
        // yOffsetObjects.
        pos.x = Random.Range(xTerrainPos, xTerrainPos + terrainWidth - 5f);
        pos.z = Random.Range(zTerrainPos, zTerrainPos + terrainLength - 5f);
        pos.y = Terrain.activeTerrain.SampleHeight(new Vector3(pos.x, 0, pos.z));
        pos.y += yOffsetObjects;

        return pos;
    }   
}
