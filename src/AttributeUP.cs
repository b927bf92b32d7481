/*
 * Drives an upgrade panel for five tracks: weapon attack, health cap, skill cooldown, skill damage
 * and score bonus. Each track has levels 0 to 5. Start loads each track's level from
 * StrengthenData into the static level fields and shows the next price from LevelUpData. Update
 * redraws the level pips from StrengthenData every frame. Each buy handler checks gold plus
 * otherGold against the price, writes the stat to StaticData, raises and saves the level and gold,
 * and reports the purchase to Umeng with GA.Buy; a buy the player cannot afford shows tips and may
 * then hand over to a shop panel. Info handlers only swap the icon, the highlight and the
 * description text.
 */
using Umeng;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AttributeUP : MonoBehaviour
{

    /// <summary>
    /// Upgrade buttons by track index: 0 weapon, 1 health, 2 skill cooldown, 3 skill damage, 4
    /// score. The same indices are used by btnText, allText, coinImage, changeImage, allSprite and
    /// the StrengthenData slots.
    /// </summary>
    public Button[] button_1;
    public Text[]   btnText;

    public Image    info;
    public Sprite[] allSprite;

    /// <summary>
    /// Level pips per track; SetActiveAllData lights the first n of them for a saved level n, so
    /// each array needs at least five entries.
    /// </summary>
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

    /// <summary>
    /// Current level per track, from 0 to 5, shared statically; each buy handler saves it back to
    /// StrengthenData after incrementing it.
    /// </summary>
    public static int  weaponLevel;
    public static int  bloodLevel;
    public static int  skillColdLevel;
    public static int  skillDamageLevel;
    public static int  scoreLevel;

    public static bool IsInfoShow;

    public static Vector2 panelSize;

    /// <summary>
    /// When true, every info handler shows the maxed-out description instead of the one for the
    /// current level.
    /// </summary>
    public static bool isAllClick;

    System.Collections.ArrayList notUseData = new System.Collections.ArrayList();

    // Use this for initialization
    void Start () {
        weaponLevel = StrengthenData.Instance.GetAllIndex(0);
        allText[0].text = LevelUpData.Instance.GetWeaponsUpNeedGold(weaponLevel) + "";

        bloodLevel = StrengthenData.Instance.GetAllIndex(1);
        allText[1].text = LevelUpData.Instance.GetBloodUpNeedGold(bloodLevel) + "";

        skillColdLevel = StrengthenData.Instance.GetAllIndex(2);
        allText[2].text = LevelUpData.Instance.GetTimeLoseNeedGold(skillColdLevel) + "";

        skillDamageLevel = StrengthenData.Instance.GetAllIndex(3);
        allText[3].text = LevelUpData.Instance.GetSkillUpNeedGold(skillDamageLevel) + "";

        scoreLevel = StrengthenData.Instance.GetAllIndex(4);
        allText[4].text = LevelUpData.Instance.GetScoreUpNeedGold(scoreLevel) + "";

        introduce = info.GetComponentInChildren<Text>();
        // The description shows the bonus after the next purchase: level 0 gives x = 1, and "1" +
        // 1 + "0%" reads 110%; level 4 gives 150%; level 5 uses the fixed 150% text.
        float x = weaponLevel + 1;
        if (x > 5)
        {
            introduce.text = "基础攻击增加到150%";
        }
        else
        {
            introduce.text = "基础攻击增加到1" + x + "0%";
        }

        // The weapon track starts highlighted; ShowChangeImage moves the highlight later.
        changeImage[0].SetActive(true);

        CoinNotShow();
    }
	
	// Update is called once per frame
	void Update () {
        // Pips are rebuilt from StrengthenData every frame, so they follow the saved levels even
        // when those change outside this panel.
        SetActiveAllData(weaponImage, weaponLevel, 0);
        SetActiveAllData(bloodImage,bloodLevel,1);
        SetActiveAllData(skillImage, skillColdLevel, 2);
        SetActiveAllData(tackImage, skillDamageLevel, 3);
        SetActiveAllData(scoreImage, scoreLevel, 4);

        // The one-click upgrade button is turned off once all five tracks reach level 5.
        if (weaponLevel > 4 && bloodLevel > 4 && skillColdLevel > 4 && skillDamageLevel > 4 && scoreLevel > 4)
        {
            oneClick.interactable = false;
        }

    }

    void SetActiveAllData(GameObject[] levelImages,int level,int track)
    {
        // Reads the saved level for track itself and lights pips 0 through level - 1; a level of 5
        // also disables that track's button.
        level = StrengthenData.Instance.GetAllIndex(track);
        if (level > 0)
        {
            for (int i = 0; i < level; i++)
            {
                levelImages[i].SetActive(true);
                if (level == 5)
                {
                    button_1[track].interactable = false;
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
        // The price is indexed by the level before buying; at level 0, GetWeaponsUpNeedGold(0)
        // returns 1500.
        int cost = LevelUpData.Instance.GetWeaponsUpNeedGold(weaponLevel);

        // Affordability counts both gold pools; when the player is short, tips appear, a shop may
        // open after a delay, and nothing else changes.
        if (StaticData.gold + StaticData.otherGold < cost)
        {
            ShowTips();
            NotUseData(1, 1.5f);
            return;
        }
        
        GetImage(0);

        

        // Level 4 is the last step that can be bought: the clamp keeps weaponLevel at 4, and the
        // button is disabled and labeled as max before the level rises to 5 below.
        if (weaponLevel > 3)
        {
            weaponLevel = 4;

            button_1[0].interactable = false;
            btnText[0].text = "满 级";
        }

        // Shows the price for the following level; level + 1 is at most 5, which the six-entry
        // price table still covers.
        allText[0].text = LevelUpData.Instance.GetWeaponsUpNeedGold(weaponLevel + 1) + "";

        // The pip index is the level before the increment, so buying at level 2 lights the third
        // pip.
        weaponImage[weaponLevel].SetActive(true);

        ShowChangeImage(0);

        // The attack multiplier also comes from the level before the increment: level 0 sets 1.1
        // and level 4 sets 1.5.
        StaticData.attackDamage = LevelUpData.Instance.GetHitAndScoreUp(weaponLevel);

        StrengthenData.Instance.SaveAttackData(LevelUpData.Instance.GetHitAndScoreUp(weaponLevel));

        weaponLevel++;

        // After the increment, nums is one past the new level, so a new level of 1 reads 120%; the
        // final purchase (level 5, nums 6) shows 150% and hides the price icon.
        int nums = weaponLevel + 1;

        if (nums > 5)
        {
            introduce.text = "基础攻击增加到150%";
            coinImage[0].SetActive(false);
        }
        else
        {
            introduce.text = "基础攻击增加到1" + nums + "0%";
        }

        StrengthenData.Instance.SaveAllindex(0, weaponLevel);

        // The price is taken from gold, and the saved figure is the combined total of both pools.
        StaticData.gold -= cost;
        StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);

        GA.Buy("WeaponsUp", 1, cost);


        NotUseData(1, 1.5f);
    }

    /// <summary>
    /// 武器升级提示按钮
    /// </summary>
    public void WeaponsInfoClick()
    {
        // Info handlers change only the icon, the description and the highlight; they spend
        // nothing and leave the levels untouched.
        GetImage(0);

        if (isAllClick)
        {
            introduce.text = "基础攻击增加到150%";
        }
        else
        {
            int nums = weaponLevel + 1;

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
        int cost = LevelUpData.Instance.GetBloodUpNeedGold(bloodLevel);

        if (StaticData.gold + StaticData.otherGold < cost)
        {
            ShowTips();
            OtherNotUseData(4, 9);
            return;
        }


        GetImage(1);

       

        // Same clamp as the weapon track: the purchase made at level 4 is the last one.
        if (bloodLevel > 3)
        {
            bloodLevel = 4;

            button_1[1].interactable = false;
            btnText[1].text = "满 级";
        }

        allText[1].text = LevelUpData.Instance.GetBloodUpNeedGold(bloodLevel + 1) + "";

        bloodImage[bloodLevel].SetActive(true);

        ShowChangeImage(1);

        bloodLevel++;

        StrengthenData.Instance.SaveAllindex(1, bloodLevel);

        // Each level adds 100 to the health value. The shown cap is 1 + lifeBoold / 100, so a
        // value of 300 reads 4 points; anything above 8 shows 8 and hides the price icon.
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

        // This track, like skill cooldown, takes the price from otherGold rather than gold.
        StaticData.otherGold -= cost;
        StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);

        GA.Buy("BloodLife", 1, cost);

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
        int cost = LevelUpData.Instance.GetTimeLoseNeedGold(skillColdLevel);

        if (StaticData.gold + StaticData.otherGold < cost)
        {
            ShowTips();
           
            return;
        }

        GetImage(2);

        if (skillColdLevel > 3)
        {
            skillColdLevel = 4;

            button_1[2].interactable = false;
            btnText[2].text = "满 级";
        }

        allText[2].text = LevelUpData.Instance.GetTimeLoseNeedGold(skillColdLevel + 1) + "";

        skillImage[skillColdLevel].SetActive(true);

        ShowChangeImage(2);

        skillColdLevel++;

        // Each level adds 0.5 s to allSkillColdTime. The text shows the cooldown after one more
        // step, 10 - (time + 0.5). Starting from 0, purchases give 9, 8.5 and 8, then 7.5, which
        // is under 8 and shows 7s; the fifth gives 7, which also hides the price icon.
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

        StrengthenData.Instance.SaveAllindex(2, skillColdLevel);

        StaticData.otherGold -= cost;
        StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);

        GA.Buy("skillCold", 1, cost);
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
        int cost = LevelUpData.Instance.GetSkillUpNeedGold(skillDamageLevel);

        if (StaticData.gold + StaticData.otherGold < cost)
        {
            ShowTips();
           
            return;
        }


        GetImage(3);

        if (skillDamageLevel > 3)
        {
            skillDamageLevel = 4;

            button_1[3].interactable = false;
            btnText[3].text = "满 级";
        }

        allText[3].text = LevelUpData.Instance.GetSkillUpNeedGold(skillDamageLevel + 1) + "";

        tackImage[skillDamageLevel].SetActive(true);

        ShowChangeImage(3);


        // The level before the increment picks the multiplier for all three skill values: level 0
        // sets 1.2 and level 4 sets 3.
        StaticData.allSkillDamage = LevelUpData.Instance.GetSkillUp(skillDamageLevel);

        StaticData.chainSkill = LevelUpData.Instance.GetSkillUp(skillDamageLevel);
        StaticData.movingSDlSkill = LevelUpData.Instance.GetSkillUp(skillDamageLevel);

        StrengthenData.Instance.SaveChainSkillData(StaticData.chainSkill);
        StrengthenData.Instance.SaveSkillData(StaticData.movingSDlSkill);
        StrengthenData.Instance.SaveAllDamageData(StaticData.allSkillDamage);

        // The description previews skillUp at the new level: after buying at level 0, s = 1 gives
        // 1.5 and shows 150%. s = 5 would run past the five-entry table, so it takes the fixed
        // 300% text.
        int s = skillDamageLevel + 1;

        if (s > 4)
        {
            introduce.text = "技能攻击力增加到300%";
            coinImage[3].SetActive(false);
        }
        else
        {
            introduce.text = "技能攻击力增加到" + ((int)(LevelUpData.Instance.GetSkillUp(s) * 100)) + "%";
        }


        skillDamageLevel++;

        StrengthenData.Instance.SaveAllindex(3, skillDamageLevel);

        StaticData.gold -= cost;
        StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);

        GA.Buy("skillTack", 1, cost);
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
            // Uses skillUp at the current level, which matches what the buy handler shows after
            // its increment.
            int s = skillDamageLevel + 1;

            if (s > 4)
            {
                introduce.text = "技能攻击力增加到300%";
            }
            else
            {
                introduce.text = "技能攻击力增加到" + ((int)(LevelUpData.Instance.GetSkillUp(skillDamageLevel) * 100)) + "%";
            }
        }

        ShowChangeImage(3);
    }
    /// <summary>
    /// 得分加成按钮
    /// </summary>
    public void TheScoreClick()
    {
        int cost = LevelUpData.Instance.GetScoreUpNeedGold(scoreLevel);

        if (StaticData.gold + StaticData.otherGold < cost)
        {
            ShowTips();
           
            return;
        }

        GetImage(4);

        if (scoreLevel > 3)
        {
            scoreLevel = 4;
            
            button_1[4].interactable = false;
            btnText[4].text = "满 级";
        }

        allText[4].text = LevelUpData.Instance.GetScoreUpNeedGold(scoreLevel + 1) + "";

        scoreImage[scoreLevel].SetActive(true);

        ShowChangeImage(4);

        // The score bonus uses the same table as attack: level 0 sets 1.1, up to 1.5 at level 4.
        StaticData.addScore = LevelUpData.Instance.GetHitAndScoreUp(scoreLevel);

        StrengthenData.Instance.SaveAddScoreData(StaticData.addScore);

        scoreLevel++;

        // Same reading as the weapon text: a new level of 1 gives 120%, and level 5 shows 150% and
        // hides the price icon.
        int s = scoreLevel + 1;

        if (s > 5)
        {
            introduce.text = "得分加成增加到150%";
            coinImage[4].SetActive(false);
        }
        else
        {
            introduce.text = "得分加成增加到1" + s + "0%";
        }

        StrengthenData.Instance.SaveAllindex(4, scoreLevel);

        StaticData.gold -= cost;
        StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);

        GA.Buy("scodeAdd", 1, cost);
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
            int s = scoreLevel + 1;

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

    /// <summary>
    /// Applies the maxed look at startup for tracks already at level 5, because the buy handlers do
    /// this only when the last step is bought.
    /// </summary>
    void CoinNotShow()
    {
        if (weaponLevel > 4)
        {
            coinImage[0].SetActive(false);
            btnText[0].text = "满 级";
        }
        if (bloodLevel > 4)
        {
            coinImage[1].SetActive(false);
            btnText[1].text = "满 级";
        }
        if (skillColdLevel > 4)
        {
            coinImage[2].SetActive(false);
            btnText[2].text = "满 级";
        }
        if (skillDamageLevel > 4)
        {
            coinImage[3].SetActive(false);
            btnText[3].text = "满 级";
        }
        if (scoreLevel > 4)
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
        // Invoke looks ShowShop up by name, so renaming that method silently stops the shop from
        // opening.
        Invoke("ShowShop", 0.6f);
    }

    void ShowShop()
    {
        tips.SetActive(false);
        // The two flags are checked independently; if both are set, both shop panels open and this
        // panel is hidden.
        if (DeathScene.infoToShop_1)
        {
            gameObject.SetActive(false);
            shop_1.SetActive(true);

            
        }

        if (MenuScreenController.isStartShop)
        {
            // Records the x and y of the panel's rect before the panel is centred on screen.
            panelSize = new Vector2(shopPanel.rect.x, shopPanel.rect.y);
            gameObject.SetActive(false);
            IsInfoShow = true;
            shop.SetActive(true);
            shopPanel.position = (new Vector2(Screen.width / 2f, Screen.height / 2f));
        }

    }

    /// <summary>
    /// Leaves exactly one highlight active: the one at num.
    /// </summary>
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
