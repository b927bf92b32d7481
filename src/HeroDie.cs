/*
 * Runs the hero's death screen: on a real death it opens the revive panel, pauses the game and
 * shows an ad. On a fake death it finishes the fake death and locks the skill buttons for 11
 * seconds. Declining the revive cancels the pending pause, resumes time and starts the game-over
 * routine.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroDie : MonoBehaviour {

    [Header("SkillButton")]
    public Button chainSkill;
    public Button movingSDLSkill;
    public Button shield;
    /// <summary>
    /// 充能选择面板
    /// </summary>
    public GameObject reborn;
    /// <summary>
    /// 充能选择框架
    /// </summary>
    public GameObject reborn_1;
    public GameObject onlyShield;
    public GameObject onlyHero;
    /// <summary>
    /// Static, so it stays set across instances and scene loads until something else writes it.
    /// </summary>
    public static bool heroIsDead = false;
    bool IsRebron;
    public GameObject shieldone;
    public void HandleDeathScene()
    {
        if (!HeroController.Instance.HeroHealth.FakeDead)
        {
            reborn_1.SetActive(true);
            iTween.ScaleTo(reborn, Vector2.one, 0.5f);
            // The pause is delayed 0.5 s, the same length as the panel's scale tween.
            Invoke("GamePause", 0.5f);//延时执行游戏暂停
            AndroidManager.GetInstance().ShowAD();//广告展示函数
        }
        else
        {
            HeroController.Instance.HeroHealth.FakeDeathAnimationDone();
            SkillBthControl();
            // Invoke runs on scaled time, so the 11-second lock lasts longer if timeScale is
            // reduced.
            Invoke("BthControl", 11f);
        }
    }

    public void ResurrectDone()
    {
        HeroController.Instance.HeroHealth.ResurrectDone();
    }

    public void ShowUnicornSpeechBubble()
    {
        GameController.Instance.DisplayUnicornBubble(I18N.Instance.Get("resurrect"), 0);
    }

    public void HideUnicornSpeechBubble()
    {
        GameController.Instance.HideUnicornBubble();
    }

    private void GamePause()
    {
        Time.timeScale = 0;
    }

    public void LoadStartGameOverLayOver()
    {
        heroIsDead = true;
        reborn_1.SetActive(false);
        // Cancels the pending pause so a quick decline does not freeze the game after it resumes.
        CancelInvoke("GamePause");
        Time.timeScale = 1;//游戏逻辑时间继续运行
        StartCoroutine(HeroController.Instance.HeroHealth.StartGameOverLayOver());//启动“一段时间后开始Game Over”协助
        GameController.Instance.pauseBtn.gameObject.SetActive(false);
    }

    public void RebronClick()
    {
        AndroidManager.GetInstance().CallJavaTile();//广告调用代码
        Umeng.GA.Pay(2d, Umeng.GA.PaySource.AppStore, "rebron", 1, 0d);
    }
    private void SkillBthControl()
    {
        chainSkill.interactable = false;
        movingSDLSkill.interactable = false;
        shield.interactable = false;
    }

    private void BthControl()
    {
        chainSkill.interactable = true;
        movingSDLSkill.interactable = true;
        shield.interactable = true;
    }

    public bool isClickRebron;
    private void Update()
    {
        // While isClickRebron is set, shieldone is moved to onlyHero's position every frame.
        if (isClickRebron &&shieldone !=null)
        {
            shieldone.transform.position = onlyHero.transform.position;
        }
    }
}
