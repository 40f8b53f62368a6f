/*
 * Fires the player's weapon: while Fire1 is held and a shot is allowed, it spawns the bullet
 * prefab at GunPoint, pushes it forward, attaches a particle effect that follows it through
 * ParticleBullet, and spends one ammo through the HpAmmo on the object tagged Player. Two weapon
 * models share this logic and differ only in cooldown; Q swaps them once Gun2Buyied has been set
 * by HpAmmo.BuyGun2.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    public float bulletSpeed;
    public GameObject BulletEffect;
    public GameObject GunObj1;
    public GameObject GunObj2;
    public GameObject bullet;
    public Transform GunPoint;
    /// <summary>
    /// True selects the first model, one shot per 0.5 s; false selects the second, one shot per 0.1
    /// s.
    /// </summary>
    public bool GunType = true;
    public bool Gun2Buyied;
    // Start is called before the first frame update
    void Start()
    {
        GunType = true;
        GunObj1.SetActive(true);
        GunObj2.SetActive(false);
    }

    // Update is called once per frame
    float nextFire;
    void Update()
    {
      if(GunType){
        // A shot needs ammo above zero, an unpaused game (the shop and menus set timeScale to 0),
        // an elapsed cooldown and the player outside the base.
        if (Input.GetButton("Fire1") && GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().Ammo > 0 && Time.timeScale > 0f && nextFire <= Time.time && !GameObject.FindGameObjectWithTag("UI").GetComponent<UI>().InBase)
        {
            nextFire = Time.time + 0.5f;
            GunObj1.GetComponent<Animator>().SetBool("isShooting", true);
            GameObject newObj = Instantiate(bullet, GunPoint.position, GunPoint.rotation);
            GameObject effectobject = Instantiate(BulletEffect, GunPoint.position, GunPoint.rotation);
            // One push at launch, the same at any frame rate.
            newObj.GetComponent<Rigidbody>().AddForce(newObj.transform.forward * bulletSpeed);
            effectobject.GetComponent<ParticleBullet>().ChangePos(newObj.transform);
            GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().UseAmmo(-1);
        }
        else if (Input.GetButtonUp("Fire1") || GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().Ammo <= 0)
        {
            GunObj1.GetComponent<Animator>().SetBool("isShooting", false);
        }}
      else if(!GunType){
        if (Input.GetButton("Fire1") && GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().Ammo > 0 && Time.timeScale > 0f && nextFire <= Time.time && !GameObject.FindGameObjectWithTag("UI").GetComponent<UI>().InBase)
        {
            nextFire = Time.time + 0.1f;
            GunObj2.GetComponent<Animator>().SetBool("isShooting", true);
            GameObject newObj = Instantiate(bullet, GunPoint.position, GunPoint.rotation);
            GameObject effectobject = Instantiate(BulletEffect, GunPoint.position, GunPoint.rotation);
            newObj.GetComponent<Rigidbody>().AddForce(newObj.transform.forward * bulletSpeed);
            effectobject.GetComponent<ParticleBullet>().ChangePos(newObj.transform);
            GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().UseAmmo(-1);
        }
        else if (Input.GetButtonUp("Fire1") || GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().Ammo <= 0)
        {
            GunObj2.GetComponent<Animator>().SetBool("isShooting", false);
        }
      }
      // Toggles GunType and shows only the matching model, the same pairing Start sets up.
      if(Input.GetKeyDown(KeyCode.Q) && Gun2Buyied)
        {
            GunType = !GunType;
            if(GunType){
                GunObj1.SetActive(true);
                GunObj2.SetActive(false);
            }else{
                GunObj1.SetActive(false);
                GunObj2.SetActive(true);
            }
        }
    }
}
