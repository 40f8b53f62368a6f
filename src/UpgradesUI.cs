/*
 * Pickup that reads its Type string on Player contact: "Ammo" adds 5 ammo and "Hp" heals 2 through
 * HpAmmo.TakeDamage. Any other value gives nothing, and the item is destroyed either way.
 */
using UnityEngine;

public class ItemPickup : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player"){
            if(gameObject.GetComponent<Type>().type == "Ammo"){
                GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().UseAmmo(5f);
            }
            else if(gameObject.GetComponent<Type>().type == "Hp"){
                GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().TakeDamage(2f);
            }
            Destroy(gameObject);
        }
    }
}
public class Type : MonoBehaviour{
    public string type;
}
