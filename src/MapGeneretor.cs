/*
 * Builds the terrain at startup: it resizes the attached Terrain's data, fills its heightmap with
 * Perlin noise and then scatters tree, grass and stone prefabs at random points on the surface.
 * The terrain bounds are read after the heightmap is applied, so SpawnObjectsOnTerrain has to run
 * last in Start.
 */
using UnityEngine;

public class MapGeneretor : MonoBehaviour
{
    /// <summary>
    /// Vertical size of the terrain; Perlin values from 0 to 1 are scaled by it, so 0.5 becomes a
    /// height of 5 with the default.
    /// </summary>
    public int depth = 10;
    public int width = 64;
    public int height = 64;
    public float scale = 5f;
    public float xOffset;
    public float yOffset;
    public float HeightToSpawnTrees = 1f;
    public float yOffsetObjects = 0.5f;

    public GameObject[] trees;
    public int Tree;
    public GameObject[] Grasses;
    public int[] Grass;
    public GameObject[] Stones;
    public int Stone;

    float terrainWidth;
    float terrainLength;
    float xTerrainPos;
    float zTerrainPos;
    // Start is called before the first frame update
    void Start()
    {
        Terrain terrain = GetComponent<Terrain>();
        terrain.terrainData = GenerateDataForTerrain(terrain.terrainData);
        terrainWidth = terrain.terrainData.size.x;
        terrainLength = terrain.terrainData.size.z;
        xTerrainPos = terrain.transform.position.x;
        zTerrainPos = terrain.transform.position.z;
        SpawnObjectsOnTerrain();
    }
    TerrainData GenerateDataForTerrain(TerrainData terrainData){
        terrainData.heightmapResolution = width;
        terrainData.size = new Vector3(width, depth, height);
        terrainData.SetHeights(0,0,GenerateHight());
        return terrainData;
    }
    float[,] GenerateHight(){
        float[,] hights = new float[width, height];
        for (int i = 0; i < width; i++) {
            for (int k = 0; k < height; k++) {
                hights[i, k] = CalculateHeight(i, k);
            }
        }
        return hights;
    }
    float CalculateHeight(int x, int y){
        // Sample coordinates grow with scale: with width 64 and scale 5, x = 32 reads noise at 2.5
        // plus xOffset; the offsets shift which patch of noise is used.
        float xCord = (float)x / width * scale + xOffset;
        float yCord = (float)y / width * scale + yOffset;
        return Mathf.PerlinNoise(xCord, yCord);
    }
    void SpawnObjectsOnTerrain(){
        generateObjectOnTerrain(trees, Tree, "Tree");
        generateObjectOnTerrain(Grasses, 1 , "Grass");
        generateObjectOnTerrain(Stones, Stone, "Stone");
    }
    /// <summary>
    /// For trees and stones, each prefab in the array is placed number times; for grass, the count
    /// comes per prefab from Grass at the same index, and the argument is ignored.
    /// </summary>
    void generateObjectOnTerrain(GameObject[] objs, int number, string type){
        int index = 0;
        foreach(var obj in objs){
            if(type == "Grass"){
                number = Grass[index];
            }
            for(int i = 0; i < number; i++){
                float randomX = Random.Range(xTerrainPos, xTerrainPos + terrainWidth);
                float randomZ = Random.Range(zTerrainPos, zTerrainPos + terrainLength);
                float y = Terrain.activeTerrain.SampleHeight(new Vector3(randomX, 0, randomZ));
                y = y + yOffsetObjects;
                var newOBJ = Instantiate(obj, new Vector3(randomX, y, randomZ), Quaternion.identity);
                // Random yaw only, so objects stay upright.
                newOBJ.transform.localRotation = Quaternion.Euler(new Vector3(0,Random.Range(0f,360f),0));
            }
            index++;
        }
    }
    
}
