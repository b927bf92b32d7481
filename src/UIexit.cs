/*
 * Handles the exit popup. Escape calls the Android exit bridge when StaticData.isQuik is set. The
 * popup's buttons either quit the app or hide the popup and set the time scale back to 1.
 */
using UnityEngine;

public class UIexit : MonoBehaviour
{
    public GameObject UIpro;      //退出弹窗

    void Start()
    {

    }

    #region 关闭游戏
    public void closegame()
    {
        Application.Quit();
    }

    public void onclosegame()
    {
        UIpro.SetActive(false);
        Time.timeScale = 1;
    }
    #endregion

    void Update()
    {
        if (StaticData.isQuik && Input.GetKeyDown(KeyCode.Escape))
        {
            AndroidManager.GetInstance().CallJavaExitGame();
        }
    }

    public GamePhase CurrentGamePhase { get; set; }
}
