// Stand-in for the Unity engine: navigation agents that walk straight over the terrain's surface.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial }

    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3 destination;
        bool walking;

        /// <summary>Complete when it has no destination or has reached it, not while on its way.</summary>
        public NavMeshPathStatus pathStatus => walking ? NavMeshPathStatus.PathPartial : NavMeshPathStatus.PathComplete;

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
