using Umeng;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AttributeUP : MonoBehaviour
{

    public Button[] button_1;
    public Text[]   btnText;

    public Image    info;
    public Sprite[] allSprite;

    public GameObject[] weaponImage;
    public GameObject[] bloodImage;
    public GameObject[] skillImage;
    public GameObject[] tackImage;
    public GameObject[] scoreImage;
    public GameObject[] changeImage;
    public GameObject[] coinImage;

    public Text[] allText;
    public GameObject level;
    public GameObject level1;

    public Button oneClick;

    public GameObject tips;

    public GameObject shop;

    public RectTransform shopPanel;

    public GameObject shop_1;

    public Text introduce;

    public static int  index;
    public static int  index_1;
    public static int  index_2;
    public static int  index_3;
    public static int  index_4;

    public static bool IsInfoShow;

    public static Vector2 panelSize;

    public static bool isAllClick;

    System.Collections.ArrayList notUseData = new System.Collections.ArrayList();

    // Use this for initialization
    void Start () {
        index = StrengthenData.Instance.GetAllIndex(0);
        allText[0].text = LevelUpData.Instance.GetWeaponsUpNeedGold(index) + "";

        index_1 = StrengthenData.Instance.GetAllIndex(1);
        allText[1].text = LevelUpData.Instance.GetBloodUpNeedGold(index_1) + "";

        index_2 = StrengthenData.Instance.GetAllIndex(2);
        allText[2].text = LevelUpData.Instance.GetTimeLoseNeedGold(index_2) + "";

        index_3 = StrengthenData.Instance.GetAllIndex(3);
        allText[3].text = LevelUpData.Instance.GetSkillUpNeedGold(index_3) + "";

        index_4 = StrengthenData.Instance.GetAllIndex(4);
        allText[4].text = LevelUpData.Instance.GetScoreUpNeedGold(index_4) + "";

        introduce = info.GetComponentInChildren<Text>();
        float x = index + 1;
        if (x > 5)
        {
            introduce.text = "基础攻击增加到150%";
        }
        else
        {
            introduce.text = "基础攻击增加到1" + x + "0%";
        }

        changeImage[0].SetActive(true);

        CoinNotShow();
    }
	
	// Update is called once per frame
	void Update () {
        SetActiveAllData(weaponImage, index, 0);
        SetActiveAllData(bloodImage,index_1,1);
        SetActiveAllData(skillImage, index_2, 2);
        SetActiveAllData(tackImage, index_3, 3);
        SetActiveAllData(scoreImage, index_4, 4);

        if (index > 4 && index_1 > 4 && index_2 > 4 && index_3 > 4 && index_4 > 4)
        {
            oneClick.interactable = false;
        }

    }

    void SetActiveAllData(GameObject[] array,int index,int num)
    {
        index = StrengthenData.Instance.GetAllIndex(num);
        if (index > 0)
        {
            for (int i = 0; i < index; i++)
            {
                array[i].SetActive(true);
                if (index == 5)
                {
                    button_1[num].interactable = false;
                }
            }
        }
    }

    /// <summary>
    /// 一键升级
    /// </summary>
    public void OneClick()
    {
        AndroidManager.GetInstance().CallJavaTile();
    }

    /// <summary>
    /// 武器升级按钮
    /// </summary>
    public void WeaponsUpClick()
    {
        int num = LevelUpData.Instance.GetWeaponsUpNeedGold(index);

        if (StaticData.gold + StaticData.otherGold < num)
        {
            ShowTips();
            NotUseData(1, 1.5f);
            return;
        }
        
        GetImage(0);

        

        if (index > 3)
        {
            index = 4;

            button_1[0].interactable = false;
            btnText[0].text = "满 级";
        }

        allText[0].text = LevelUpData.Instance.GetWeaponsUpNeedGold(index + 1) + "";

        weaponImage[index].SetActive(true);

        ShowChangeImage(0);

        StaticData.attackDamage = LevelUpData.Instance.GetHitAndScoreUp(index);

        StrengthenData.Instance.SaveAttackData(LevelUpData.Instance.GetHitAndScoreUp(index));

        index++;

        int nums = index + 1;

        if (nums > 5)
        {
            introduce.text = "基础攻击增加到150%";
            coinImage[0].SetActive(false);
        }
        else
        {
            introduce.text = "基础攻击增加到1" + nums + "0%";
        }

        StrengthenData.Instance.SaveAllindex(0, index);

        StaticData.gold -= num;
        StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);

        GA.Buy("WeaponsUp", 1, num);


        NotUseData(1, 1.5f);
    }

    /// <summary>
    /// 武器升级提示按钮
    /// </summary>
    public void WeaponsInfoClick()
    {
        GetImage(0);

        if (isAllClick)
        {
            introduce.text = "基础攻击增加到150%";
        }
        else
        {
            int nums = index + 1;

            if (nums > 5)
            {
                introduce.text = "基础攻击增加到150%";
            }
            else
            {
                introduce.text = "基础攻击增加到1" + nums + "0%";
            }
        }

        ShowChangeImage(0);
    }
    /// <summary>
    /// 血量加成按钮
    /// </summary>
    public void BloodAddClick()
    {
        int num = LevelUpData.Instance.GetBloodUpNeedGold(index_1);

        if (StaticData.gold + StaticData.otherGold < num)
        {
            ShowTips();
            OtherNotUseData(4, 9);
            return;
        }


        GetImage(1);

       

        if (index_1 > 3)
        {
            index_1 = 4;

            button_1[1].interactable = false;
            btnText[1].text = "满 级";
        }

        allText[1].text = LevelUpData.Instance.GetBloodUpNeedGold(index_1 + 1) + "";

        bloodImage[index_1].SetActive(true);

        ShowChangeImage(1);

        index_1++;

        StrengthenData.Instance.SaveAllindex(1, index_1);

        StaticData.lifeBoold += 100;

        float s = 1 + StaticData.lifeBoold / 100;

        if (s > 8)
        {
            introduce.text = "血量上限增加到8点";
            coinImage[1].SetActive(false);
        }
        else
        {
            introduce.text = "血量上限增加到" + s + "点";
        }
        

        StrengthenData.Instance.SaveBloodData(StaticData.lifeBoold);

        StaticData.otherGold -= num;
        StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);

        GA.Buy("BloodLife", 1, num);

        OtherNotUseData(4, 9);
    }

    /// <summary>
    /// 血量加成提示按钮
    /// </summary>
    public void BloodAddInfoClick()
    {
        GetImage(1);

        if (isAllClick)
        {
            introduce.text = "血量上限增加到8点";
        }
        else
        {
            float z = 1 + StaticData.lifeBoold / 100;

            if (z > 8)
            {
                introduce.text = "血量上限增加到8点";
            }
            else
            {
                introduce.text = "血量上限增加到" + z + "点";
            }
        }
          

        ShowChangeImage(1);
    }
    /// <summary>
    /// 技能CD按钮
    /// </summary>
    public void SkillColdClick()
    {
        int num = LevelUpData.Instance.GetTimeLoseNeedGold(index_2);

        if (StaticData.gold + StaticData.otherGold < num)
        {
            ShowTips();
           
            return;
        }

        GetImage(2);

        if (index_2 > 3)
        {
            index_2 = 4;

            button_1[2].interactable = false;
            btnText[2].text = "满 级";
        }

        allText[2].text = LevelUpData.Instance.GetTimeLoseNeedGold(index_2 + 1) + "";

        skillImage[index_2].SetActive(true);

        ShowChangeImage(2);

        index_2++;

        StaticData.allSkillColdTime = StaticData.allSkillColdTime + 0.5f;

        float s = 10 - (StaticData.allSkillColdTime + 0.5f);

        if (s < 8)
        {
            introduce.text = "技能CD时间减少到7s";
            if (s < 7.5f)
            {
                coinImage[2].SetActive(false);
            }
        }
        else
        {
            introduce.text = "技能CD时间减少到" + s + "s";
        }

        StrengthenData.Instance.SaveAllSkillTimeData(StaticData.allSkillColdTime);

        StrengthenData.Instance.SaveAllindex(2, index_2);

        StaticData.otherGold -= num;
        StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);

        GA.Buy("skillCold", 1, num);
    }



    /// <summary>
    /// 技能CD提示按钮
    /// </summary>
    public void SkillColdInfoClick()
    {
        GetImage(2);

        if (isAllClick)
        {
            introduce.text = "技能CD时间减少到7s";
        }
        else
        {
            float seconds = 10 - (StaticData.allSkillColdTime + 0.5f);

            if (seconds < 8)
            {
                introduce.text = "技能CD时间减少到7s";
            }
            else
            {
                introduce.text = "技能CD时间减少到" + seconds + "s";
            }
        }

        ShowChangeImage(2);
    }

    /// <summary>
    /// 技能加成按钮
    /// </summary>
    public void SkillTackClick()
    {
        int num = LevelUpData.Instance.GetSkillUpNeedGold(index_3);

        if (StaticData.gold + StaticData.otherGold < num)
        {
            ShowTips();
           
            return;
        }


        GetImage(3);

        if (index_3 > 3)
        {
            index_3 = 4;

            button_1[3].interactable = false;
            btnText[3].text = "满 级";
        }

        allText[3].text = LevelUpData.Instance.GetSkillUpNeedGold(index_3 + 1) + "";

        tackImage[index_3].SetActive(true);

        ShowChangeImage(3);


        StaticData.allSkillDamage = LevelUpData.Instance.GetSkillUp(index_3);

        StaticData.chainSkill = LevelUpData.Instance.GetSkillUp(index_3);
        StaticData.movingSDlSkill = LevelUpData.Instance.GetSkillUp(index_3);

        StrengthenData.Instance.SaveChainSkillData(StaticData.chainSkill);
        StrengthenData.Instance.SaveSkillData(StaticData.movingSDlSkill);
        StrengthenData.Instance.SaveAllDamageData(StaticData.allSkillDamage);

        int s = index_3 + 1;

        if (s > 4)
        {
            introduce.text = "技能攻击力增加到300%";
            coinImage[3].SetActive(false);
        }
        else
        {
            introduce.text = "技能攻击力增加到" + ((int)(LevelUpData.Instance.GetSkillUp(s) * 100)) + "%";
        }


        index_3++;

        StrengthenData.Instance.SaveAllindex(3, index_3);

        StaticData.gold -= num;
        StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);

        GA.Buy("skillTack", 1, num);
    }

    /// <summary>
    /// 技能加成提示按钮
    /// </summary>
    public void SkillTackInfoClick()
    {
        GetImage(3);

        if (isAllClick)
        {
            introduce.text = "技能攻击力增加到300%";
        }
        else
        {
            int s = index_3 + 1;

            if (s > 4)
            {
                introduce.text = "技能攻击力增加到300%";
            }
            else
            {
                introduce.text = "技能攻击力增加到" + ((int)(LevelUpData.Instance.GetSkillUp(index_3) * 100)) + "%";
            }
        }

        ShowChangeImage(3);
    }
    /// <summary>
    /// 得分加成按钮
    /// </summary>
    public void TheScoreClick()
    {
        int num = LevelUpData.Instance.GetScoreUpNeedGold(index_4);

        if (StaticData.gold + StaticData.otherGold < num)
        {
            ShowTips();
           
            return;
        }

        GetImage(4);

        if (index_4 > 3)
        {
            index_4 = 4;
            
            button_1[4].interactable = false;
            btnText[4].text = "满 级";
        }

        allText[4].text = LevelUpData.Instance.GetScoreUpNeedGold(index_4 + 1) + "";

        scoreImage[index_4].SetActive(true);

        ShowChangeImage(4);

        StaticData.addScore = LevelUpData.Instance.GetHitAndScoreUp(index_4);

        StrengthenData.Instance.SaveAddScoreData(StaticData.addScore);

        index_4++;

        int s = index_4 + 1;

        if (s > 5)
        {
            introduce.text = "得分加成增加到150%";
            coinImage[4].SetActive(false);
        }
        else
        {
            introduce.text = "得分加成增加到1" + s + "0%";
        }

        StrengthenData.Instance.SaveAllindex(4, index_4);

        StaticData.gold -= num;
        StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);

        GA.Buy("scodeAdd", 1, num);
    }

    /// <summary>
    /// 得分加成提示按钮
    /// </summary>
    public void TheScoreInfoClick()
    {
        GetImage(4);

        if (isAllClick)
        {
            introduce.text = "得分加成增加到150%";
        }
        else
        {
            int s = index_4 + 1;

            if (s > 5)
            {
                introduce.text = "得分加成增加到150%";
            }
            else
            {
                introduce.text = "得分加成增加到1" + s + "0%";
            }
        }
            

        ShowChangeImage(4);
    }

    void CoinNotShow()
    {
        if (index > 4)
        {
            coinImage[0].SetActive(false);
            btnText[0].text = "满 级";
        }
        if (index_1 > 4)
        {
            coinImage[1].SetActive(false);
            btnText[1].text = "满 级";
        }
        if (index_2 > 4)
        {
            coinImage[2].SetActive(false);
            btnText[2].text = "满 级";
        }
        if (index_3 > 4)
        {
            coinImage[3].SetActive(false);
            btnText[3].text = "满 级";
        }
        if (index_4 > 4)
        {
            coinImage[4].SetActive(false);
            btnText[4].text = "满 级";
        }
    }

    void GetImage(int num)
    {
        info.sprite = allSprite[num];
    }

    public void SetLevelClose()
    {
        Debug.Log("fffff11111");
        level.SetActive(false);
    }

    public void SetLevelOpen()
    {
        level.SetActive(true);
    }
    public void SetLevelClose1()
    {
        Debug.Log("fffff");
        level1.SetActive(false);
    }

    public void SetLevelOpen1()
    {
        level1.SetActive(true);
    }

    void ShowTips()
    {
        tips.SetActive(true);
        Invoke("ShowShop", 0.6f);
    }

    void ShowShop()
    {
        tips.SetActive(false);
        if (DeathScene.infoToShop_1)
        {
            gameObject.SetActive(false);
            shop_1.SetActive(true);

            
        }

        if (MenuScreenController.isStartShop)
        {
            panelSize = new Vector2(shopPanel.rect.x, shopPanel.rect.y);
            gameObject.SetActive(false);
            IsInfoShow = true;
            shop.SetActive(true);
            shopPanel.position = (new Vector2(Screen.width / 2f, Screen.height / 2f));
        }

    }

    void ShowChangeImage(int num)
    {
        for (int i = 0; i < changeImage.Length; i++)
        {
            changeImage[i].SetActive(false);
        }
        changeImage[num].SetActive(true);
    }

    void OtherNotUseData(int num,int num1)
    {
        for (int i = 0; i < 20; i++)
        {
            notUseData.Add(Random.Range(num,num1));
        }
    }

    void NotUseData(float num, float num1)
    {
        for (int i = 0; i < 20; i++)
        {
            notUseData.Add(Random.Range(num, num1));
        }
    }

}
