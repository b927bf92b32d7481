/*
 * Controls the shield skill button during play. StaticData.shieldNumber carries an offset of 8, so
 * the shown count is shieldNumber - 8, and any value under 8 means no shields are left. Clicking
 * with shields left spawns a shield that follows the hero for 6 s and starts a 5 s cooldown drawn
 * by the shady fill. Clicking with none left opens the shop and pauses time until CloseShop runs.
 * Update also cycles the button's frame sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ShieldShadySet : MonoBehaviour
{

    [Header("Shield")]
    public GameObject shop;
    public GameObject PauseUI;
    public GameObject hero;
    public GameObject _shield;
    public GameObject windows;
    public Sprite image; 

    private float cooldownTime;//cd1
    private Image shady;
    private Text countText;
    private Button btn;

    private float cooldownElapsed;

    bool isClick;

    [Header("Frame")]
    public Sprite[] btnSprite;
    public Image btns;
    private float frameTime;
    private int index;

    List<GameObject> shieldList;

    bool isShieldBuild;

    GameObject myShield;

    bool IsShieldDisappear;

    public static bool isShieldShow;

    // Use this for initialization
    void Start()
    {
        // Child objects named shady and number must exist under this button.
        shady = transform.Find("shady").GetComponent<Image>();
        countText = transform.Find("number").GetComponent<Text>();
        btn = gameObject.GetComponent<Button>();


        shieldList = new List<GameObject>();

        cooldownTime = 5;
    }

    // Update is called once per frame
    void Update()
    {
        ShadyTime();

       
       
        if (StaticData.shieldNumber < 8)
        {
            countText.text = "0";
        }
        else
        {
            countText.text = (StaticData.shieldNumber - 8) + "";
        }
        

        if (isShieldBuild && myShield != null)
        {
            myShield.transform.position = hero.transform.position;
        }

        FrameCycleAnimation();
    }

    /// <summary>
    /// 按钮帧动画
    /// </summary>
    void FrameCycleAnimation()
    {
        frameTime += Time.deltaTime;

        // Advances one frame every 0.1 s and wraps back to the first sprite after the last.
        if (frameTime > 0.1f)
        {
            index++;
            frameTime = 0.0f;

            if (index > btnSprite.Length - 1)
            {
                index = 0;
            }

            btns.sprite = btnSprite[index];
        }
    }

    public void OnClick_1()
    {
       
        isClick = true;

        StaticData.shieldNumber -= 1;
        countText.text = (StaticData.shieldNumber - 8) + "";
        // A value below 8 means the click had no shield to spend: the shop opens, the game pauses,
        // and 8 is saved as the empty value.
        if (StaticData.shieldNumber < 8)
        {
            countText.text = "0";
            shop.SetActive(true);
            PauseUI.SetActive(false);
            Time.timeScale = 0;
            StrengthenData.Instance.SaveShieldNumData(8);
            isClick = false;
        }
        else
        {
            GameObject _window = Instantiate(windows);
            _window.GetComponent<ItemPickup>().itemIcon.sprite = image;
            _window.GetComponent<ItemPickup>().itemName.text = I18N.Instance.Get("item_a18_name");
            _window.GetComponent<ItemPickup>().itemText.text = I18N.Instance.Get("item_a18_text");
            StrengthenData.Instance.SaveShieldNumData(StaticData.shieldNumber);
            isShieldBuild = true;
            isShieldShow = true;
            // Only the newest shield is kept: every older one in the list is destroyed, and the
            // timer restarts so the new shield gets a full 6 s.
            shieldList.Add(Instantiate(_shield));
            myShield = shieldList[shieldList.Count - 1];
            for (int i = 0; i < shieldList.Count - 1; i++)
            {
                Destroy(shieldList[i]);
            }

            // StopCoroutine by name stops this coroutine only because it was also started by name.
            StopCoroutine("WatingPause");
            StartCoroutine("WatingPause");
            Umeng.GA.Use("colorShield", 1, 0);
        }

        
        
    }

    IEnumerator WatingPause()
    {
        // WaitForSeconds uses scaled time, so the 6 s wait stalls while Time.timeScale is 0.
        yield return new WaitForSeconds(6f);
        isShieldShow = false;
        Destroy(myShield);
    }

    public void CloseShop()
    {
        Time.timeScale = 1;
        shop.SetActive(false);
        PauseUI.SetActive(true);
    }

    void ShadyTime()
    {
        if (StaticData.shieldNumber < 8)
        {
            shady.fillAmount = 0;
        }
        else if (isClick)
        {
            btn.interactable = false;
            cooldownElapsed += Time.deltaTime;
            // The fill drains from 1 to 0 over cooldownTime: after 2 s of 5, (5 - 2) / 5 = 0.6.
            shady.fillAmount = (cooldownTime - cooldownElapsed) / cooldownTime;
            if (cooldownElapsed > cooldownTime)
            {
                cooldownElapsed = 0;
                isClick = false;
                btn.interactable = true;
            }
        }
    }
}
