/*
 * Makes an effect follow a bullet's position and rotation; once the bullet is destroyed, the
 * effect stays where the bullet was.
 */
using UnityEngine;

public class ParticleBullet : MonoBehaviour
{
    public Transform Bullet;

    // Update is called once per frame
    void Update(){
        if(Bullet != null){
            transform.position = Bullet.position;
            transform.rotation = Bullet.rotation;
        }
    }
    public void ChangePos(Transform Pos){
        Bullet = Pos;
    }
}
