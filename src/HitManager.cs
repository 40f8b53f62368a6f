/*
 * Tracks an enemy's Hp. When a hit drops it to zero or below, the enemy may spawn a loot item,
 * lowers the spawner's live-enemy count, credits the player with a kill and 1 to 4 gold (times
 * GoldMulti), refreshes the HUD and destroys itself.
 */
using UnityEngine;

public class HitManager : MonoBehaviour
{
    public GameObject[]drops;
    public float[] dropRates;
    public float Hp;

    public void TakeDamage(float Damage){
        Hp -= Damage;
        // Die is checked after every hit but acts only once Hp is at or below zero.
        Die();
    }
    void Die(){
        if(Hp <= 0){
            DropanItem();
            DecreaseSpawnedEnemy();
            GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().Kills += 1f;
            GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().GiveGold(Random.Range(1,5));
            GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().SetTexts();
            Destroy(gameObject);
        }
    }
    void DropanItem(){
        // Integer roll from 1 to 99; dropRates are percentage widths of consecutive bands over it.
        var randomNumber = Random.Range(1,100);
        float bandStart = 0;
        int index = 0;
        foreach(float dropRate in dropRates){
            // Bands are consecutive: bandStart sums the rates before this one, so each roll falls in
            // at most one band, e.g. 30 then 30 gives 1 to 30 and 31 to 60.
            if(bandStart < randomNumber && randomNumber <= dropRate + bandStart){
                Instantiate(drops[index], new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity);
            }
            index++;
            bandStart += dropRate;
        }
    }
    void DecreaseSpawnedEnemy(){
        GameObject.FindGameObjectWithTag("Respawn").GetComponent<SpawnerWithRange>().spawnedEnemy -= 1;
    }
}
