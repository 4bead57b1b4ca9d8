/*
 * Runs the survival scene's round flow. Awake registers the static instance and clears the round's
 * gem count, and Start lowers the music, shows the day popup with the player's day-change
 * animation and starts a repeating 30-second gem-zombie timer. StageStart marks the game as
 * started and counts starts in PlayerPrefs and analytics, and GameOver mutes music and opens the
 * result popup, whose buttons leave by loading a scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary> 
/// SurvivalScene - 클래식 모드 Scene에 실제 게임 스크립트
/// </summary>
public class SurvivalMgr : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the most recently awakened instance is the one other scripts call, such as
	/// SurvivalPlayerItemUI leaving through Lobby.
	/// </summary>
	public static SurvivalMgr Instance = null;
	public bool isGameStart;			// 게임 시작버튼 클릭
	public bool isResult;				// 결과창 호출

	[SerializeField] private GameObject ResultPop;
	[SerializeField] private GameObject DayPop;
	[SerializeField] private List<RectTransform> rt_top_;
	private int GemZombieTime;

	[SerializeField] private Animator Ani_Player;

	void OnApplicationQuit()
	{
		DataUserInfoMgr.Instance.SaveUserDataClient();
	}

    /// <summary> Function : Awake</summary>
    void Awake()
	{
		Instance = this;
		isGameStart = false;
		isResult = false;
		DataUserInfoMgr.Instance.isFirstLobby = false;

		DataMgr.Instance.SurvivalGemCount = 0;
	}
	
    /// <summary> Function : Start</summary>
	void Start()
	{
		SoundMgr.Instance.BGMVolume(0.2f);
		DayPop.SetActive(true);
		Ani_Player.Play("DayChange", 0, 0.0f);
		StartCoroutine(GemZombieActive());
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
			SurvivalPlayerItemUI.Instance.PauseToggle();
	}

	public GameObject AdsLoad;

    #region == 현재 게임 판 상태 스크립트
    /// <summary> Function : 게임 시작버튼 클릭 UI</summary>
    public void StageStart()
	{
		int level = PlayerPrefs.GetInt("GameStage", 1);

		// Only saved stages above 5 add to AdsPlayCount; a missing key reads as stage 1.
		if (level > 5)
			PlayerPrefs.SetInt("AdsPlayCount", PlayerPrefs.GetInt("AdsPlayCount", 0) + 1);

		isGameStart = true;

		if (PlayerPrefs.GetInt("FB_Start_Ranking_First", 0) == 0)
		{
			// The flag is stored before logging, so the first-start event fires once per device's
			// saved data.
			PlayerPrefs.SetInt("FB_Start_Ranking_First", 1);
			TORREREN_AppHelper.Instance.FB_LogEvent("Start_Ranking_First");								// Fire Base Event - Picked First
			TORREREN_AppHelper.Instance.FA_LogEvent("Start_Ranking_First");
		}

		int cnt = PlayerPrefs.GetInt("FB_Start_Ranking", 0) + 1;
		PlayerPrefs.SetInt("FB_Start_Ranking", cnt);
		TORREREN_AppHelper.Instance.FB_LogEvent("Start_Ranking", "Count", cnt);					// Fire Base Event - Picked Count
		TORREREN_AppHelper.Instance.FA_LogEvent("Start_Ranking", "Count", cnt);
	}

	/// <summary> Function : 게임 오버 UI</summary>
	public void GameOver()
	{
		SoundMgr.Instance.BGMVolume(0.0f);
		ResultPop.SetActive(true);
	}

	public void Lobby()
	{
		SceneManager.LoadSceneAsync("LobbyScene");
	}

	public void ResultClose()
    {
		// Reloading the same scene runs Awake again, which resets the flags and gem count for the
		// next round.
		SceneManager.LoadScene("SurvivalScene");
	}
	#endregion

	IEnumerator GemZombieActive()
	{
		// WaitForSeconds uses scaled time, so the wait stalls while pause sets timeScale to 0;
		// each pass sets the flag and starts a fresh coroutine for the next 30 seconds.
		yield return new WaitForSeconds(30.0f);
		DataMgr.Instance.isGemZombieStage = true;
		StartCoroutine(GemZombieActive());
	}
}
