/*
 * On Start, sets the VIP gift button from PlayerPrefs. If the purchase marker equals 222 and
 * GetDayTime matches today's day of the month, the button is disabled. It shows 已购买 the first time
 * and 已领取 after that. A marker of 0 leaves the button as it is, and any other value shows 领取.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// VIP礼包按钮显示状态
/// </summary>
public class VIPGiftButtonShow : MonoBehaviour
{
    /// <summary>
    /// VIP礼包按钮
    /// </summary>
    public Button buyVIPGiftButton;
    public Text buyVIPGiftText;

	void Start () 
    {
        SetButtonActive();
	}

    private void SetButtonActive()
    {
        DateTime days = DateTime.Now;
        //如果购买VIP之后点击返回再回来是不显示“已领取”的
        if (PlayerPrefs.GetInt("BuyVIPnum") == 222 && PlayerPrefs.GetInt("GetDayTime") == days.Day)
        {
            if (PlayerPrefs.GetInt("oneVIP", 1) == 1)
            {
                buyVIPGiftText.text = "已购买";
                // Overwriting oneVIP sends later visits to the 已领取 branch.
                PlayerPrefs.SetInt("oneVIP", 10000);
            }
            else
            {
                buyVIPGiftText.text = "已领取";
            }
            buyVIPGiftButton.GetComponent<Button>().interactable = false;
        }
        else if (PlayerPrefs.GetInt("BuyVIPnum") == 0)
        {
        }
        else
        {
            buyVIPGiftText.text = "领取";
        }
    }

	void Update () {
	
	}
}
