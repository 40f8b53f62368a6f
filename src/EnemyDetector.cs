using UnityEngine;

/// <summary>
/// Monster brain: chases the player inside range, otherwise wanders to random terrain points.
/// </summary>
public class EnemyDetector : MonoBehaviour
{
    public float range = 20f;
    public float speed = 5f;
    public Animator anim;
    public LayerMask playerMask;
    public float Damage = 1f;

    Transform player;
    float nextAttack;
    public float AttackRate = 1f;

    float terrainWidth;
    float terrainLength;
    float xTerrainPos;
    float zTerrainPos;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        Terrain terrain = GameObject.FindGameObjectWithTag("Terrain").GetComponent<Terrain>();
        terrainWidth = terrain.terrainData.size.x;
        terrainLength = terrain.terrainData.size.z;
        xTerrainPos = terrain.transform.position.x;
        zTerrainPos = terrain.transform.position.z;
    }

    // Update is called once per frame
    void Update()
    {
        CheckForPlayer();
    }

    void CheckForPlayer(){
        // Only the player layer is tested, so other colliders in the sphere never trigger a chase.
        if(Physics.CheckSphere(transform.position, range,playerMask)){
            Move();
        }else{
            // A new wander target is picked only once the agent has reached the current one, so a
            // wandering monster keeps one destination until then.
            if(!GetComponent<UnityEngine.AI.NavMeshAgent>().pathPending && GetComponent<UnityEngine.AI.NavMeshAgent>().remainingDistance < 0.5f){
                float randomX = Random.Range(xTerrainPos, xTerrainPos + terrainWidth);
                float randomZ = Random.Range(zTerrainPos, zTerrainPos + terrainLength);
                // The +1 lifts the target above the sampled ground height before the agent
                // resolves it.
                float y = Terrain.activeTerrain.SampleHeight(new Vector3(randomX, 0, randomZ));
                gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(new Vector3(randomX, y + 1, randomZ));
                gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = false;
                anim.SetBool("IsWalking", true);
                anim.SetBool("IsAttacking", false);
            }
        }
    }


    /// <summary>
    /// At exactly 2 units neither branch runs, so the monster keeps its previous state for that
    /// frame.
    /// </summary>
    void Move(){
        float distance = Vector3.Distance(transform.position,player.position);
        if(distance > 2f){
            gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = false;
            anim.SetBool("IsWalking", true);
            anim.SetBool("IsAttacking",false);
            gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(player.position);
        }else if(distance < 2f){
            anim.SetBool("IsWalking", false);
            anim.SetBool("IsAttacking",true);
            gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = true;
            DealDamage();
        }
    }
    void DealDamage(){
        // AttackRate is the cooldown in seconds; with 1 the player takes at most one hit of Damage
        // per second.
        if(nextAttack < Time.time){
            nextAttack = Time.time + AttackRate;
            // HpAmmo.TakeDamage adds its argument, so damage is passed as a negative number.
            player.GetComponent<HpAmmo>().TakeDamage(-Damage);
        }
    }
}
