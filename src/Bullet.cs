using UnityEngine;

/// <summary>
/// Projectile that damages whatever carries a HitManager, then removes itself on any collision.
/// </summary>
public class Bullet : MonoBehaviour
{
    public float damage = 5f;
    public GameObject BloodEffect;
    // Start is called before the first frame update
    void Start()
    {
        // Lifetime cap so bullets that never hit anything are still cleaned up after five seconds.
        Destroy(gameObject, 5f);
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.GetComponent<HitManager>() != null)
        {
            collision.transform.GetComponent<HitManager>().TakeDamage(damage);
            Instantiate(BloodEffect, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);    
    }
}
