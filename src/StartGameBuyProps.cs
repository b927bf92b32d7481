/*
 * Runs a pre-game prop shop. Each of the four buy methods compares the combined gold (gold plus
 * otherGold) with its price in needGold. On success it deducts the price, adds one to a
 * PlayerPrefs counter, refreshes the labels, saves the new total and reports the purchase. When
 * funds fall short, a tip shows for 0.6 s, then this panel hides and the shop opens centred on
 * screen. The static prop flags are cleared on Start.
 */
using UnityEngine;
using UnityEngine.UI;
using Umeng;

public class StartGameBuyProps : MonoBehaviour
{

    /// <summary>
    /// Prices by index: 0 score, 1 random food, 2 invincibility, 3 armor.
    /// </summary>
    private int[] needGold = new int[] { 500, 1000, 2000, 1000 };
    public Button[] propBtn;
    public static bool isScore;
    public static bool isShield;
    public static bool isRandom;
    public static bool isFright;
    public Text scoreNum;
    public Text randomFoodNum;
    public Text kingNum;
    public Text ArmoredNum;
    public Text score;

    public static Vector2 shopPanelSize;
    public static bool isAction;

    public GameObject tips;
    public GameObject shop;
    public RectTransform shopPanel;

    private void Start()
    {
        isScore = false;
        isRandom = false;
        isFright = false;
        isShield = false;

        // Unset counters read as 10.
        scoreNum.text = PlayerPrefs.GetInt("scoreCount", 10).ToString();
        randomFoodNum.text = PlayerPrefs.GetInt("randomCount", 10).ToString();
        // The shown invincibility count adds KingOfFrightNum to kingCount.
        kingNum.text = (PlayerPrefs.GetInt("kingCount", 10) + PlayerPrefs.GetInt("KingOfFrightNum")).ToString();
        ArmoredNum.text = PlayerPrefs.GetInt("armoredCount", 10).ToString();
        score.text = (StaticData.gold + StaticData.otherGold).ToString();
    }

    private void Update()
    {
    }

    //增分数
    public void ScoreAddProp()
    {
        if (StaticData.gold + StaticData.otherGold >= needGold[0])
        {
            // Affordability uses the combined total, but the price comes only out of gold. gold
            // can therefore drop below zero when otherGold makes up the difference.
            StaticData.gold = StaticData.gold - needGold[0];
            // Adding and later subtracting 121 nets to the stored value plus one. For example, the
            // default 10 becomes 131, then 132, and 11 is saved.
            int count = PlayerPrefs.GetInt("scoreCount", 10) + 121;
            ++count;
            PlayerPrefs.SetInt("scoreCount", count - 121);
            scoreNum.text = (count - 121).ToString();

            StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
            score.text = (StaticData.gold + StaticData.otherGold).ToString();
            GA.Buy("scode", 1, needGold[0]);
        }
        else
        {
            ShowTips();
        }
    }

    //召唤食物
    public void RadomFoodProp()
    {
        if (StaticData.gold + StaticData.otherGold >= needGold[1])
        {
            // This prop takes its price from otherGold instead of gold.
            StaticData.otherGold = StaticData.otherGold - needGold[1];
            int count = PlayerPrefs.GetInt("randomCount", 10) + 21;
            ++count;
            PlayerPrefs.SetInt("randomCount", count - 21);
            randomFoodNum.text = (count - 21).ToString();

            StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
            score.text = (StaticData.gold + StaticData.otherGold).ToString();
            GA.Buy("randomFood", 1, needGold[1]);
        }
        else
        {
            ShowTips();
        }
    }

    //不怕死(无敌)
    public void KingOfFightProp()
    {
        if (StaticData.gold + StaticData.otherGold >= needGold[2])
        {
            StaticData.gold = StaticData.gold - needGold[2];
            // The saved kingCount absorbs KingOfFrightNum. For example, kingCount 10 with
            // KingOfFrightNum 2 saves and shows 13.
            int count = PlayerPrefs.GetInt("kingCount", 10) + PlayerPrefs.GetInt("KingOfFrightNum") + 34;
            ++count;
            PlayerPrefs.SetInt("kingCount", count - 34);
            kingNum.text = (count - 34).ToString();

            StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
            score.text = (StaticData.gold + StaticData.otherGold).ToString();
            GA.Buy("kingOfFright", 1, needGold[2]);
        }
        else
        {
            ShowTips();
        }
    }

    //防御罩
    public void BodyArmorProp()
    {
        if (StaticData.gold + StaticData.otherGold >= needGold[3])
        {
            StaticData.otherGold = StaticData.otherGold - needGold[3];
            int count = PlayerPrefs.GetInt("armoredCount", 10) + 68;
            ++count;
            PlayerPrefs.SetInt("armoredCount", count - 68);
            ArmoredNum.text = (count - 68).ToString();

            StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
            score.text = (StaticData.gold + StaticData.otherGold).ToString();
            GA.Buy("bodyArmor", 1, needGold[3]);
        }
        else
        {
            ShowTips();
        }
    }

    void ShowTips()
    {
        tips.SetActive(true);
        // The call is by name and waits 0.6 s of scaled time.
        Invoke("ShowShop", 0.6f);
    }
    void ShowShop()
    {
        tips.SetActive(false);
        // Records the rect's x and y, its minimum corner relative to the pivot, before the panel
        // is moved.
        shopPanelSize = new Vector2(shopPanel.rect.x, shopPanel.rect.y);
        this.gameObject.SetActive(false);
        isAction = true;
        shop.SetActive(true);
        // Centres the panel in screen pixels.
        shopPanel.position = new Vector2(Screen.width / 2f, Screen.height / 2f);

    }
}
