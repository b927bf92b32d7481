/*
 * Drives the end-of-run score panel. Awake hides every score row by zeroing its alpha and fills in
 * the per-category labels. SetScoreTexts then captures the run total, submits it, and schedules
 * iTween fades that reveal the rows one after another. iTween calls the FadeIn*, *Complete and
 * Update* methods by name on this GameObject, so renaming any of them breaks that step of the
 * sequence. The two count-up tweens read scoreToSubmit, which must be set before they run. The
 * rest of the class swaps between this panel and the info screen, tracks score-submission status
 * and retry, and captures screenshots for sharing.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DeathScene : SceneController
{
	[Header("Links")]
	public Text text;

	public Image image;

	[Header("Texts")]
	public Text restartBtnTxt;

	public Text quitBtnTxt;

	[Header("Scores")]
	public Text minionsScore;

	public Text minionsScoreDesc;

	public Image minionsScoreBorder;

	public Text bossesScore;

	public Text bossesScoreDesc;

	public Image bossesScoreBorder;

	public Text passiveScore;

	public Text passiveScoreDesc;

	public Image passiveScoreBorder;

	public Text activeScore;

	public Text activeScoreDesc;

	public Image activeScoreBorder;

	public Text bonusScore;

	public Text bonusScoreDesc;

	public Image bonusScoreBorder;

	public Text totalScore;

	public Text totalScoreDesc;

	public Image totalScoreBorder;

	public Text scoreText;

	public Text scoreTextDesc;

	public Image scoreTextBorder;

	[Header("ScoreStatus")]
	public GameObject scoreStatus;

	public GameObject scoreError;

	/// <summary>
	/// Run total captured once in SetScoreTexts; both count-up tweens animate towards this value.
	/// </summary>
	private int scoreToSubmit;

	private bool haveRegisteredListener;

	/// <summary>
	/// Relative file name handed to Application.CaptureScreenshot; the share code joins it to
	/// persistentDataPath to find the written file.
	/// </summary>
	private string screenshotPath = "HighscoreScreenshot.jpg";

	private string shareDefaultText = "Try and beat my highscore in Shooting Stars! shootingstars.example #ShootingStarsGame";

	/// <summary>
	/// Panel shown in place of this one by ChangeLayer and hidden again by TryAgain.
	/// </summary>
	public GameObject infoSreen;
	public GameObject frightSreen;
	/// <summary>
	/// Static, so it is shared by every instance and survives scene loads: true while the info
	/// screen replaces this panel, set back to false by TryAgain.
	/// </summary>
	public static bool infoToShop_1 = false;
	/// <summary>
	/// Starts every score row fully transparent so the staggered fades in SetScoreTexts can reveal
	/// them; each colour's RGB is copied so only alpha changes.
	/// </summary>
	private void Awake()
	{
		Init();
		minionsScore.color = new Color(minionsScore.color.r, minionsScore.color.g, minionsScore.color.b, 0.0f);
		minionsScoreDesc.color = new Color(minionsScoreDesc.color.r, minionsScoreDesc.color.g, minionsScoreDesc.color.b, 0.0f);
		minionsScoreBorder.color = new Color(minionsScoreBorder.color.r, minionsScoreBorder.color.g, minionsScoreBorder.color.b, 0f);
		bossesScore.color = new Color(bossesScore.color.r, bossesScore.color.g, bossesScore.color.b, 0f);
		bossesScoreDesc.color = new Color(bossesScoreDesc.color.r, bossesScoreDesc.color.g, bossesScoreDesc.color.b, 0f);
		bossesScoreBorder.color = new Color(bossesScoreBorder.color.r, bossesScoreBorder.color.g, bossesScoreBorder.color.b, 0f);
		passiveScore.color = new Color(passiveScore.color.r, passiveScore.color.g, passiveScore.color.b, 0f);
		passiveScoreDesc.color = new Color(passiveScoreDesc.color.r, passiveScoreDesc.color.g, passiveScoreDesc.color.b, 0f);
		passiveScoreBorder.color = new Color(passiveScoreBorder.color.r, passiveScoreBorder.color.g, passiveScoreBorder.color.b, 0f);
		activeScore.color = new Color(activeScore.color.r, activeScore.color.g, activeScore.color.b, 0f);
		activeScoreDesc.color = new Color(activeScoreDesc.color.r, activeScoreDesc.color.g, activeScoreDesc.color.b, 0f);
		activeScoreBorder.color = new Color(activeScoreBorder.color.r, activeScoreBorder.color.g, activeScoreBorder.color.b, 0f);
		bonusScore.color = new Color(bonusScore.color.r, bonusScore.color.g, bonusScore.color.b, 0f);
		bonusScoreDesc.color = new Color(bonusScoreDesc.color.r, bonusScoreDesc.color.g, bonusScoreDesc.color.b, 0f);
		bonusScoreBorder.color = new Color(bonusScoreBorder.color.r, bonusScoreBorder.color.g, bonusScoreBorder.color.b, 0f);
		totalScore.color = new Color(totalScore.color.r, totalScore.color.g, totalScore.color.b, 0f);
		totalScoreDesc.color = new Color(totalScoreDesc.color.r, totalScoreDesc.color.g, totalScoreDesc.color.b, 0f);
		totalScoreBorder.color = new Color(totalScoreBorder.color.r, totalScoreBorder.color.g, totalScoreBorder.color.b, 0f);
		scoreText.color = new Color(scoreText.color.r, scoreText.color.g, scoreText.color.b, 0f);
		scoreTextDesc.color = new Color(scoreTextDesc.color.r, scoreTextDesc.color.g, scoreTextDesc.color.b, 0f);
		scoreTextBorder.color = new Color(scoreTextBorder.color.r, scoreTextBorder.color.g, scoreTextBorder.color.b, 0f);
		// With the score prop active, each rate is shown scaled by 1.3; for example, a rate of 10
		// reads "count x 13".
		if (StartGameBuyProps.isScore) {
			minionsScore.text = GameController.Instance.MinionsKilled + " x " + (float)(GameController.pointsPerMinion * 1.3);
			bossesScore.text = GameController.Instance.BossesKilled + " x " + (float)(GameController.pointsPerBoss * 1.3);
			passiveScore.text = GameController.Instance.PassiveCollected + " x " + (float)(GameController.pointsPerPassive * 1.3);
			activeScore.text = GameController.Instance.ActiveCollected + " x " + (float)(GameController.pointsPerActive * 1.3);
			bonusScore.text = GameController.Instance.LongestCombo + " x " + (float)(GameController.bonusMultiplier * 1.3);
		} else {
			minionsScore.text = GameController.Instance.MinionsKilled + " x " + GameController.pointsPerMinion;
			bossesScore.text = GameController.Instance.BossesKilled + " x " + GameController.pointsPerBoss;
			passiveScore.text = GameController.Instance.PassiveCollected + " x " + GameController.pointsPerPassive;
			activeScore.text = GameController.Instance.ActiveCollected + " x " + GameController.pointsPerActive;
			bonusScore.text = GameController.Instance.LongestCombo + " x " + GameController.bonusMultiplier;
		}
		// Starts at 0; UpdateTotalScore counts it up once the total row has faded in.
		totalScore.text = "0";
	}

	public override void Init()
	{
		base.Init();
	}

	/// <summary>
	/// Daily runs go to the online service and also store the total as the last round, with the
	/// status indicator shown until ScoreSubmitted runs; other modes only record the score locally.
	/// </summary>
	private void SubmitScore()
	{
		if (ApplicationModel.CurrentGameMode == GameMode.DailyRun)
		{
			scoreStatus.SetActive(true);
			ApplicationModel.HighScore.LastRound = GameController.Instance.GetTotalScore();
			HighScoreService.Instance.AddScore(ApplicationModel.UserInfo.UserID, GameController.Instance.GetTotalScore(), ScoreSubmitted);
		}
		else
		{
			HighScoreService.Instance.AddLocalScore(GameController.Instance.GetTotalScore());
		}
	}

	/// <summary>
	/// Retry path after a failed online submission: hides the error, shows the status indicator
	/// again and resends the total read fresh from GameController, not scoreToSubmit.
	/// </summary>
	public void ScoreRetrySend()
	{
		scoreStatus.SetActive(true);
		scoreError.SetActive(false);
		HighScoreService.Instance.AddScore(ApplicationModel.UserInfo.UserID, GameController.Instance.GetTotalScore(), ScoreSubmitted);
	}

	/// <summary>
	/// Callback for both online sends: it always hides the status indicator and shows the error
	/// panel only on failure, from where ScoreRetrySend can resend.
	/// </summary>
	public void ScoreSubmitted(bool success)
	{
		scoreStatus.SetActive(false);
		if (!success)
		{
			scoreError.SetActive(true);
		}
	}

	public override void InitStaticI18N()
	{
	}

	public void GoHome()
	{
		Application.LoadLevelAsync(0);
	}

	/// <summary>
	/// Returns from the info screen to this panel and clears the static flag and all four
	/// StartGameBuyProps purchases, so the next run starts with none of them active.
	/// </summary>
	public void TryAgain()
	{
		infoSreen.SetActive(false);
		base.gameObject.SetActive(true);
		infoToShop_1 = false;
		StartGameBuyProps.isScore = false;
		StartGameBuyProps.isFright = false;
		StartGameBuyProps.isRandom = false;
		StartGameBuyProps.isShield = false;
	}
	/// <summary>
	/// Swaps this panel for the info screen, also hides the fright screen, and records the switch
	/// in infoToShop_1.
	/// </summary>
	public void ChangeLayer()
	{
		infoToShop_1 = true;
		base.gameObject.SetActive (false);
		infoSreen.SetActive (true);
		frightSreen.SetActive (false);
	}
	/// <summary>
	/// Must run after the run ends, because the total is read once here and submitted before any
	/// animation starts. Each row's text fades alpha 0 to 1 and its border 0.39 to 1 over 0.2 s,
	/// each row starting 0.2 s after the previous one: minions at 0 s through the score text at 1.2
	/// s, ending at 1.4 s.
	/// </summary>
	public void SetScoreTexts()
	{
		scoreToSubmit = GameController.Instance.GetTotalScore();
		SubmitScore();
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "onupdate", "FadeInMinionScore", "delay", 0f, "time", 0.2f));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0.39f, "to", 1f, "onupdate", "FadeInMinionScoreBorder", "delay", 0f, "time", 0.2f));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "onupdate", "FadeInBossesScore", "delay", 0.2f, "time", 0.2f));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0.39f, "to", 1f, "onupdate", "FadeInBossesScoreBorder", "delay", 0.2f, "time", 0.2f));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "onupdate", "FadeInPassiveScore", "delay", 0.4f, "time", 0.2f));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0.39f, "to", 1f, "onupdate", "FadeInPassiveScoreBorder", "delay", 0.4f, "time", 0.2f));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "onupdate", "FadeInActiveScore", "delay", 0.6f, "time", 0.2f));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0.39f, "to", 1f, "onupdate", "FadeInActiveScoreBorder", "delay", 0.6f, "time", 0.2f));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "onupdate", "FadeInBonusScore", "delay", 0.8f, "time", 0.2f));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0.39f, "to", 1f, "onupdate", "FadeInBonusScoreBorder", "delay", 0.8f, "time", 0.2f));
		// Only the total and score-text rows chain a count-up through oncomplete, after their
		// fades end at 1.2 s and 1.4 s.
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "onupdate", "FadeInTotalScore", "delay", 1f, "time", 0.2f, "oncomplete", "FadeInTotalScoreComplete"));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0.39f, "to", 1f, "onupdate", "FadeInTotalScoreBorder", "delay", 1f, "time", 0.2f));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 1f, "onupdate", "FadeInScoreText", "delay", 1.2f, "time", 0.2f, "oncomplete", "FadeInScoreTextComplete"));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0.39f, "to", 1f, "onupdate", "FadeInScoreTextBorder", "delay", 1.2f, "time", 0.2f));
	}

	/// <summary>
	/// Each FadeIn* handler receives the tweened alpha from iTween every frame and applies it to
	/// one row; text handlers set the value and its description, border handlers the frame image.
	/// </summary>
	public void FadeInMinionScore(float value)
	{
		minionsScore.color = new Color(minionsScore.color.r, minionsScore.color.g, minionsScore.color.b, value);
		minionsScoreDesc.color = new Color(minionsScoreDesc.color.r, minionsScoreDesc.color.g, minionsScoreDesc.color.b, value);
	}

	public void FadeInMinionScoreBorder(float value)
	{
		minionsScoreBorder.color = new Color(minionsScoreBorder.color.r, minionsScoreBorder.color.g, minionsScoreBorder.color.b, value);
	}

	public void FadeInBossesScore(float value)
	{
		bossesScore.color = new Color(bossesScore.color.r, bossesScore.color.g, bossesScore.color.b, value);
		bossesScoreDesc.color = new Color(bossesScoreDesc.color.r, bossesScoreDesc.color.g, bossesScoreDesc.color.b, value);
	}

	public void FadeInBossesScoreBorder(float value)
	{
		bossesScoreBorder.color = new Color(bossesScoreBorder.color.r, bossesScoreBorder.color.g, bossesScoreBorder.color.b, value);
	}

	public void FadeInPassiveScore(float value)
	{
		passiveScore.color = new Color(passiveScore.color.r, passiveScore.color.g, passiveScore.color.b, value);
		passiveScoreDesc.color = new Color(passiveScoreDesc.color.r, passiveScoreDesc.color.g, passiveScoreDesc.color.b, value);
	}

	public void FadeInPassiveScoreBorder(float value)
	{
		passiveScoreBorder.color = new Color(passiveScoreBorder.color.r, passiveScoreBorder.color.g, passiveScoreBorder.color.b, value);
	}

	public void FadeInActiveScore(float value)
	{
		activeScore.color = new Color(activeScore.color.r, activeScore.color.g, activeScore.color.b, value);
		activeScoreDesc.color = new Color(activeScoreDesc.color.r, activeScoreDesc.color.g, activeScoreDesc.color.b, value);
	}

	public void FadeInActiveScoreBorder(float value)
	{
		activeScoreBorder.color = new Color(activeScoreBorder.color.r, activeScoreBorder.color.g, activeScoreBorder.color.b, value);
	}

	public void FadeInBonusScore(float value)
	{
		bonusScore.color = new Color(bonusScore.color.r, bonusScore.color.g, bonusScore.color.b, value);
		bonusScoreDesc.color = new Color(bonusScoreDesc.color.r, bonusScoreDesc.color.g, bonusScoreDesc.color.b, value);
	}

	public void FadeInBonusScoreBorder(float value)
	{
		bonusScoreBorder.color = new Color(bonusScoreBorder.color.r, bonusScoreBorder.color.g, bonusScoreBorder.color.b, value);
	}

	public void FadeInTotalScore(float value)
	{
		totalScore.color = new Color(totalScore.color.r, totalScore.color.g, totalScore.color.b, value);
		totalScoreDesc.color = new Color(totalScoreDesc.color.r, totalScoreDesc.color.g, totalScoreDesc.color.b, value);
	}

	public void FadeInTotalScoreBorder(float value)
	{
		totalScoreBorder.color = new Color(totalScoreBorder.color.r, totalScoreBorder.color.g, totalScoreBorder.color.b, value);
	}

	public void FadeInTotalScoreComplete()
	{
		// Counts the total label from 0 to scoreToSubmit over 0.4 s through UpdateTotalScore.
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0, "to", scoreToSubmit, "time", 0.4f, "onupdate", "UpdateTotalScore"));
	}

	public void FadeInScoreTextComplete()
	{
		// Integer division: a total of 5000 counts up to 5000 / 2400 = 2, and any total below 2400
		// gives 0.
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0, "to", scoreToSubmit / 2400, "time", 0.4f, "onupdate", "UpdateScoreText"));
	}

	public void FadeInScoreText(float value)
	{
		scoreText.color = new Color(scoreText.color.r, scoreText.color.g, scoreText.color.b, value);
		scoreTextDesc.color = new Color(scoreTextDesc.color.r, scoreTextDesc.color.g, scoreTextDesc.color.b, value);
	}

	public void FadeInScoreTextBorder(float value)
	{
		scoreTextBorder.color = new Color(scoreTextBorder.color.r, scoreTextBorder.color.g, scoreTextBorder.color.b, value);
	}

	/// <summary>
	/// With the score prop active, shows the counted value scaled by 1.3 and truncated, so 7
	/// becomes 9; the score sent by SubmitScore is the unscaled total.
	/// </summary>
	public void UpdateTotalScore(int value)
	{
		if (StartGameBuyProps.isScore) {
			totalScore.text = (int)((value*1.3f)) + string.Empty;
		} else {
			totalScore.text = value + string.Empty;
		}
	}

	/// <summary>
	/// Applies the same 1.3 scaling and truncation as UpdateTotalScore to the score-text count.
	/// </summary>
	public void UpdateScoreText(int value)
	{
		if (StartGameBuyProps.isScore) {
			scoreText.text = (int)((value*1.3f)) + string.Empty;
		} else {
			scoreText.text = value + string.Empty;
		}
	}

	/// <summary>
	/// Polls every 0.5 s until the captured screenshot exists at the full persistent path. Deleting
	/// the old file before each capture makes this wait for the new image instead of finding an
	/// earlier one.
	/// </summary>
	private IEnumerator TweetScreenshot(string tweetText)
	{
		string fullScreenshotPath = Application.persistentDataPath + "/" + screenshotPath;
		while (!File.Exists(fullScreenshotPath))
		{
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Waits for the screenshot file in the same way as TweetScreenshot.
	/// </summary>
	private IEnumerator UpdateStatusWithScreenshot()
	{
		string fullScreenshotPath = Application.persistentDataPath + "/" + screenshotPath;
		while (!File.Exists(fullScreenshotPath))
		{
			yield return new WaitForSeconds(0.5f);
		}
	}

	private void DisplayFacebookUnavailablePopup()
	{
	}

	/// <summary>
	/// Deletes the previous capture first so the polling coroutines cannot pick up a stale image,
	/// then asks Unity to write a new one; File.Delete does not throw when the file is missing.
	/// </summary>
	public void FacebookShareScreenshot()
	{
		string fullScreenshotPath = Application.persistentDataPath + "/" + screenshotPath;
		File.Delete(fullScreenshotPath);
		Application.CaptureScreenshot(screenshotPath);
	}

	/// <summary>
	/// Runs the screenshot wait as a coroutine so the polling spreads across frames instead of
	/// blocking one.
	/// </summary>
	private void AndroidTweet(string tweetText)
	{
		StartCoroutine(TweetScreenshot(tweetText));
		return;
	}

	/// <summary>
	/// Same delete-then-capture sequence as FacebookShareScreenshot.
	/// </summary>
	public void TwitterShareScreenshot()
	{
		string fullScreenshotPath = Application.persistentDataPath + "/" + screenshotPath;
		File.Delete(fullScreenshotPath);
		Application.CaptureScreenshot(screenshotPath);
    }
}
