/*
 * Holds the player's ammo, health, gold, kill count and four flask stocks, and rewrites the HUD
 * texts whenever one of them changes. Shop buttons call the Buy methods, which act only when Gold
 * covers the price; other scripts change values through UseAmmo, TakeDamage, GiveGold, FlaskLife
 * and UseFlask. Update shows or hides the four flask buttons from the stocks and from
 * UI.ActiveFlask.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpAmmo : MonoBehaviour
{
    public float Ammo = 30f;
    public float MaxHp = 10f;
    [HideInInspector]
    public float CurrentHp; 
    public float Gold = 550f;
    public float GoldMulti = 1f;

    public Text ammoText;
    public Text lifeText;
    public Text killsText;
    public Text goldText;
    public float Kills;

    public float[] flasksQuant;
    public float[] flasksPrice;
    public Text[] flaskQuantText;
    public GameObject[] FlasksBtn;

    void Start()
    {
        CurrentHp = MaxHp;
        SetTexts();
    }
    void Update()
    {
        // Flask 0 heals at once and has no timer, so its button hides as soon as its stock is
        // zero; flasks 1 to 3 map to UI timer slots 0 to 2, and their buttons stay visible while
        // that effect still runs.
        for(int i = 0;i < 4;i++)
        {
            if(flasksQuant[i] == 0){
                if(i == 0){
                    FlasksBtn[i].SetActive(false);
                }else{
                    if(!GameObject.FindGameObjectWithTag("UI").GetComponent<UI>().ActiveFlask[i - 1]){
                        FlasksBtn[i].SetActive(false);
                    }
                }
            }else{
                FlasksBtn[i].SetActive(true);
            }
        }
        
    }

    public void UseAmmo(float ammo){
        Ammo += ammo;
        SetTexts();
    }

        /// <summary>
        /// The argument is added: callers pass a negative value to hurt and a positive one to heal,
        /// and health is capped at MaxHp but not floored at zero.
        /// </summary>
        public void TakeDamage(float Damage){
        CurrentHp += Damage;
        if(CurrentHp > MaxHp){
            CurrentHp = MaxHp;
        }
        SetTexts();
    }

    public void SetTexts(){
        ammoText.text = string.Format("Ammo : {0}", Ammo);
        lifeText.text = string.Format("Hp : {0}/{1}", CurrentHp, MaxHp);
        killsText.text = string.Format("Kills : {0}", Kills);   
        goldText.text = string.Format("Dollar : {0}$", Gold);  

        flaskQuantText[0].text = string.Format("{0}x",flasksQuant[0]);
        flaskQuantText[1].text = string.Format("{0}x",flasksQuant[1]);
        flaskQuantText[2].text = string.Format("{0}x",flasksQuant[2]);
        flaskQuantText[3].text = string.Format("{0}x",flasksQuant[3]);
    }

    public void BuyAmmo(float price){
        if(Gold >= price){
            Ammo += 10;
            Gold -= price;
            SetTexts();
        }
        
    }
    public void BuyHp(float price){
        // Heals 2; if that overshoots MaxHp, only half the price is taken, e.g. Hp 9 of 10 with
        // price 4 ends at 10 Hp for 2 gold.
        if(Gold >= price && CurrentHp < MaxHp){
            CurrentHp += 2;
            if(CurrentHp > MaxHp){
                Gold -= (price/2);
                CurrentHp = MaxHp;
            }else{
                Gold -= price;
            }
            
            SetTexts();
        }
        
    }
    public void BuyMaxHp(float price){
        if (Gold >= price){
            MaxHp += 2;
            Gold -= price;
            SetTexts();
        }
    }
    public void GiveGold(float amount){
        Gold += amount * GoldMulti;
    }
    public void FlaskLife(float amount){
        CurrentHp += amount;
        if(CurrentHp > MaxHp){
            CurrentHp = MaxHp;
        }
        SetTexts();
    }
    public void BuyGun2(float price){
        // The Gun flag lives on this same GameObject, so a purchase unlocks the Q swap there.
        if(Gold >= price && !GetComponent<Gun>().Gun2Buyied){
            GetComponent<Gun>().Gun2Buyied = true;
            Gold -= price;
            SetTexts();
        }
    }
    public void BuyFlask(int flask){
        if(Gold >= flasksPrice[flask]){
            flasksQuant[flask] ++ ;
            Gold -= flasksPrice[flask];
            SetTexts();
        }
    }
    public void UseFlask(int flask){
        // No lower bound here; UI checks CheckFlaskQuant before calling.
        flasksQuant[flask] -- ;
        SetTexts();
    }
    public bool CheckFlaskQuant(int flask){
        if(flasksQuant[flask] > 0){
            return true;
        }else{
            return false;
        }
    }
}
