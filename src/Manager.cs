/*
 * Drives the main menu: it starts the game scene, quits, and toggles a panel showing the best kill
 * count that UI.DieScreen stores under the PlayerPrefs key "Kills".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Manager : MonoBehaviour
{
    public GameObject MenuHighScore;
    public Text TextHighScore;
    bool MenuIsOpen;
    /// <summary>
    /// The game scene may leave time paused and the cursor locked, so both are reset here.
    /// </summary>
    void Start(){
        Time.timeScale = 1;
        Cursor.lockState = CursorLockMode.None;
    }
    public void StartGame(){
        SceneManager.LoadScene("SampleScene");
    }
    public void OpenLeaderBoard(){
        MenuIsOpen = !MenuIsOpen;
        TextHighScore.text = PlayerPrefs.GetFloat("Kills").ToString();
        MenuHighScore.SetActive(MenuIsOpen);
    }
    public void Exit(){
        Application.Quit();
    }
}
