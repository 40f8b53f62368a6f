/*
 * Runs the in-game interface: it opens the shop with Tab inside the base, applies the flask
 * hotkeys, toggles the escape menu, and shows the death screen once the player's Hp reaches zero.
 * The shop, escape menu and death screen pause by setting timeScale to 0 and free the cursor;
 * other scripts read timeScale to stop firing, moving and flask use. Timed flask effects share the
 * ActiveFlask and Flasks slots with FlaskTimer, which drains their sliders and restores the normal
 * values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    public bool InBase;
    public GameObject DieScreenMenu;
    public GameObject EscapeMenu;
    public GameObject Shop;
    public GameObject Bullet;
    public GameObject MenuUtilities;
    public GameObject MenuFlasks;
    public GameObject MenuGuns;
    public Text KillsText;
    public GameObject[] Flasks;
    /// <summary>
    /// Timer slots 0 to 2 belong to the speed, damage and gold flasks, which are HpAmmo flask
    /// indices 1 to 3.
    /// </summary>
    public bool[] ActiveFlask = new bool[3];
    bool ShopisOpen;
    bool MenuIsOpen;
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Time.timeScale = 1;    
    }

    // Update is called once per frame
    void Update()
    {
        // The branches form one else-if chain, so at most one of these keys is handled per frame,
        // with Tab checked first.
        if(Input.GetKeyDown(KeyCode.Tab) && InBase){
            ShopisOpen = !ShopisOpen;
                Shop.SetActive(ShopisOpen);
                if(ShopisOpen){
                    Cursor.lockState = CursorLockMode.None;
                    Time.timeScale = 0;
                }
                else{
                    Cursor.lockState = CursorLockMode.Locked;
                    Time.timeScale = 1 ;
                }
        }
        else if(Input.GetKeyDown(KeyCode.Alpha1) && Time.timeScale > 0 && GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().CheckFlaskQuant(0))
        {
            // Flask 1 heals 5 at once and starts no timer.
            GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().FlaskLife(5f);
            GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().UseFlask(0);
        } 
        else if(Input.GetKeyDown(KeyCode.Alpha2) && Time.timeScale > 0 && GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().CheckFlaskQuant(1))
        {
            // UseFlask marks the slot active before FlaskTimer runs at the end of this Update;
            // otherwise the reset there would undo the boost in the same frame.
            UseFlask(Flasks[0], 0);
            GameObject.FindGameObjectWithTag("Player").GetComponent<Movement>().MovementMulti = 1.5f;
            GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().UseFlask(1);
        }
        else if(Input.GetKeyDown(KeyCode.Alpha3) && Time.timeScale > 0 && GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().CheckFlaskQuant(2))
        {
            UseFlask(Flasks[1], 1);
            // This edits the prefab, so bullets fired later deal 10; FlaskTimer sets it back to
            // 5.
            Bullet.GetComponent<Bullet>().damage = 10;            
            GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().UseFlask(2);
        }
        else if(Input.GetKeyDown(KeyCode.Alpha4) && Time.timeScale > 0 && GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().CheckFlaskQuant(3))
        {
            UseFlask(Flasks[2], 2);
            GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().GoldMulti = 2f;
            GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().UseFlask(3);
        }
        else if(Input.GetKeyDown(KeyCode.Escape))
        {
            MenuIsOpen = !MenuIsOpen;
                EscapeMenu.SetActive(MenuIsOpen);
                if(MenuIsOpen){
                    Cursor.lockState = CursorLockMode.None;
                    Time.timeScale = 0;
                }
                else if(!ShopisOpen){
                    Cursor.lockState = CursorLockMode.Locked;
                    Time.timeScale = 1 ;
                }
        }
        // Checked every frame, so once Hp is at or below zero the death screen keeps being shown
        // and time stays paused.
        if(GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().CurrentHp <= 0)
        {
            DieScreen();
        }  
        FlaskTimer();         
    }
    public void OpenMenuUtility(){
        MenuUtilities.SetActive(true);
        MenuFlasks.SetActive(false);
        MenuGuns.SetActive(false);
    }
    public void OpenMenuFlasks(){
        MenuUtilities.SetActive(false);
        MenuFlasks.SetActive(true);
        MenuGuns.SetActive(false);
    }
    public void OpenMenuGuns(){
        MenuUtilities.SetActive(false);
        MenuFlasks.SetActive(false);
        MenuGuns.SetActive(true);
    }
    
    public void UseFlask(GameObject slider, int slot){
        slider.SetActive(true);
        slider.GetComponent<Slider>().value = 1;
        ActiveFlask[slot] = true;
    }
    public void FlaskTimer(){
        for(int i = 0; i < 3; i++){
            if(ActiveFlask[i]){
                // Draining 0.2 per second from a full slider gives each effect about 5 seconds.
                Flasks[i].GetComponent<Slider>().value -= 0.2f * Time.deltaTime;
                if(Flasks[i].GetComponent<Slider>().value <= 0){
                    ActiveFlask[i] = false; 
                }
            }else{
                Flasks[i].SetActive(false);
            }
            // These resets run for every inactive slot each frame, so a boost set elsewhere lasts
            // only while its slot is active.
            if(!ActiveFlask[0]){
                GameObject.FindGameObjectWithTag("Player").GetComponent<Movement>().MovementMulti = 1f;
            }
            if(!ActiveFlask[1]){
                Bullet.GetComponent<Bullet>().damage = 5;
            }
            if(!ActiveFlask[2]){
                GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().GoldMulti = 1f;
            }
        }

    }
    public void Disable(Button obj){
        obj.interactable = false;
    }

    /// <summary>
    /// Resume button: it always locks the cursor and restores time, unlike the Escape key path,
    /// which checks the shop first.
    /// </summary>
    public void OpenEscapeMenu(){
        MenuIsOpen = !MenuIsOpen;
            EscapeMenu.SetActive(MenuIsOpen);
            Cursor.lockState = CursorLockMode.Locked;
            Time.timeScale = 1 ;
    }
    public void Exit(){
        Application.Quit();
    }
    public void GoToMainMenu(){
        Cursor.lockState = CursorLockMode.None;
        Time.timeScale = 1 ;
        SceneManager.LoadScene("GameMenu");
    }
    public void ReSpawn(){
        Time.timeScale= 1;
        SceneManager.LoadScene("SampleScene");
    }
    public void DieScreen(){
        // Keeps the highest kill count across runs; GetFloat gives 0 when nothing is stored yet.
        if(PlayerPrefs.GetFloat("Kills") < GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().Kills){
            PlayerPrefs.SetFloat("Kills", GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().Kills);
        }
        DieScreenMenu.SetActive(true);
        KillsText.text = GameObject.FindGameObjectWithTag("Player").GetComponent<HpAmmo>().Kills.ToString();
        Time.timeScale= 0;
        Cursor.lockState = CursorLockMode.None;
    }
}
