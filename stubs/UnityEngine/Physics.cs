// Stand-in for the Unity engine: sphere colliders, triggers, rigidbodies, terrain, animator and camera.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine
{
    /// <summary>A sphere of this radius around its object's position.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public float radius = 0.5f;
    }

    /// <summary>Its object is the centre of the sphere; it stands on the active terrain's surface.</summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            var p = transform.position + motion;
            float ground = Terrain.activeTerrain.SampleHeight(p) + radius;
            isGrounded = p.y <= ground;
            if (isGrounded)
                p.y = ground;
            transform.position = p;
        }
    }

    /// <summary>The engine moves it by its velocity each frame; a force of 1 adds 1 to the velocity.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public void AddForce(Vector3 force) => velocity += force;
    }

    public class Collision
    {
        public Transform transform { get; }
        internal Collision(Transform other) => transform = other;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool CheckSphere(Vector3 position, float radius, LayerMask layerMask) =>
            Engine.Live<Collider>().Any(c => (layerMask.value & 1 << c.gameObject.layer) != 0
                && Vector3.Distance(position, c.transform.position) < radius + c.radius);

        /// <summary>
        /// Moves rigidbodies and agents, then tells the behaviours of colliders that began or stopped
        /// overlapping: triggers get OnTriggerEnter and OnTriggerExit, a pair with a Rigidbody
        /// OnCollisionEnter.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (var body in Engine.Live<Rigidbody>())
                body.transform.position += body.velocity * deltaTime;
            foreach (var agent in Engine.Live<NavMeshAgent>())
                agent.Walk(deltaTime);
            var colliders = Engine.Live<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius)
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    if (a.isTrigger || b.isTrigger)
                        Tell(a, b, "OnTriggerEnter", b, a);
                    else if (a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null)
                        Tell(a, b, "OnCollisionEnter", new Collision(b.transform), new Collision(a.transform));
                }
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && colliders.Contains(a) && colliders.Contains(b) && (a.isTrigger || b.isTrigger))
                    Tell(a, b, "OnTriggerExit", b, a);
            touching = now;
        }

        static void Tell(Collider a, Collider b, string message, object toA, object toB)
        {
            foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(m, message, toA);
            foreach (var m in b.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(m, message, toB);
        }
    }

    public class Terrain : Component
    {
        public TerrainData terrainData = new TerrainData();

        public static Terrain activeTerrain => Engine.Live<Terrain>().FirstOrDefault();

        /// <summary>The surface's world height at that x and z, between the heightmap's samples.</summary>
        public float SampleHeight(Vector3 worldPosition)
        {
            var d = terrainData;
            int last = d.heightmapResolution - 1;
            float fx = Mathf.Clamp((worldPosition.x - transform.position.x) / d.size.x, 0f, 1f) * last;
            float fz = Mathf.Clamp((worldPosition.z - transform.position.z) / d.size.z, 0f, 1f) * last;
            int x = Math.Min((int)fx, last - 1), z = Math.Min((int)fz, last - 1);
            float tx = fx - x, tz = fz - z;
            float near = d.heights[z, x] + (d.heights[z, x + 1] - d.heights[z, x]) * tx;
            float far = d.heights[z + 1, x] + (d.heights[z + 1, x + 1] - d.heights[z + 1, x]) * tx;
            return transform.position.y + (near + (far - near) * tz) * d.size.y;
        }
    }

    /// <summary>Heights are fractions of size.y, indexed [z, x].</summary>
    public class TerrainData
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal float[,] heights = new float[33, 33];

        /// <summary>Snapped up to a power of two plus one, e.g. 64 becomes 65; setting it clears the heights.</summary>
        public int heightmapResolution
        {
            get => heights.GetLength(0);
            set
            {
                int r = 32;
                while (r + 1 < value)
                    r *= 2;
                heights = new float[r + 1, r + 1];
            }
        }

        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int i = 0; i < values.GetLength(0); i++)
                for (int k = 0; k < values.GetLength(1); k++)
                    heights[yBase + i, xBase + k] = values[i, k];
        }
    }

    public class Animator : Component
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    public class Camera : Component { }
}
