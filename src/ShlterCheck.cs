/*
 * Trigger volume that sets UI.InBase while the Player is inside, which enables the shop and blocks
 * firing.
 */
using UnityEngine;

public class ShlterCheck : MonoBehaviour
{   
    public GameObject UI;
    void OnTriggerEnter(Collider other){
        if(other.tag == "Player"){
            UI.GetComponent<UI>().InBase = true;
        }
    }
    void OnTriggerExit(Collider other){
        if(other.tag == "Player"){
            UI.GetComponent<UI>().InBase = false;
        }
    }
}
