// Stand-in for the Unity engine: navigation agents that walk straight over the terrain's surface.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        public bool isStopped;
        public Vector3 destination { get; private set; }
        bool walking;

        /// <summary>Paths are found at once, never over later frames.</summary>
        public bool pathPending => false;
        /// <summary>How far the agent still has to walk over the ground, 0 once it has arrived.</summary>
        public float remainingDistance => walking ? new Vector3(destination.x - transform.position.x, 0, destination.z - transform.position.z).magnitude : 0f;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            walking = true;
            return true;
        }

        internal void Walk(float deltaTime)
        {
            if (!walking || isStopped)
                return;
            var p = transform.position;
            var way = destination - p;
            way.y = 0;
            float step = speed * deltaTime;
            walking = way.magnitude > step;
            p = walking ? p + way * (step / way.magnitude) : new Vector3(destination.x, p.y, destination.z);
            p.y = Terrain.activeTerrain.SampleHeight(p);
            transform.position = p;
        }
    }
}
