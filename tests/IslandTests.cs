using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in keeps one running scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class IslandTests
{
    [Fact]
    public void IslandIsRaisedFromNoiseAndTreesStandOnIt()
    {
        SceneManager.Add("Island", () =>
        {
            var land = new GameObject("Terrain") { tag = "Terrain" };
            land.AddComponent<Terrain>();
            var map = land.AddComponent<MapGeneretor>();
            map.trees = new[] { new GameObject("Tree", prefab: true) };
            map.Tree = 20;
            map.Grasses = new GameObject[0];
            map.Grass = new int[0];
            map.Stones = new GameObject[0];
        });
        SceneManager.LoadScene("Island");
        Engine.Frame();

        var terrain = Terrain.activeTerrain;
        Assert.Equal(64f, terrain.terrainData.size.x);
        var heights = Enumerable.Range(0, 60).Select(i => terrain.SampleHeight(new Vector3(i, 0, 30))).ToList();
        Assert.True(heights.Max() - heights.Min() > 1f, "the island has hills");
        Assert.True(heights.Max() <= 10f);
        var trees = Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name == "Tree(Clone)").ToList();
        Assert.Equal(20, trees.Count);
        Assert.All(trees, t => Assert.Equal(terrain.SampleHeight(t.position) + 0.5f, t.position.y, 3));
    }
}
