using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Story result popup (GameMgr.GameOver opens it): day, kills and coins of the run, replay by reward ad, lobby.
/// </summary>
public class ResultPop : MonoBehaviour
{
    public static ResultPop Instance = null;

    [SerializeField] Text DayTxt;                   // 현재 Day
    [SerializeField] Text ZombieKillTxt;            // 좀비 킬수
    [SerializeField] Text CoinTxt;                  // 획득 코인
    [SerializeField] Image ZombieGauge;             // 스테이지 진행률
    [SerializeField] GameObject ReplayTouch;
    [SerializeField] GameObject LobbyTouch;

    void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        DataMgr.Instance.ShowInterstitialAdsCheck();
        SoundMgr.Instance.AppPlaySound("end");

        DayTxt.text = string.Format("DAY {0}", PlayerPrefs.GetInt("GameStage", 1));
        ZombieKillTxt.text = string.Format("{0}", PlayerPrefs.GetInt("UserZombieKillCnt", 0));
        CoinTxt.text = string.Format("{0}", PlayerPrefs.GetInt("UserGetConin", 0));
        ZombieGauge.fillAmount = PlayerPrefs.GetFloat("ZombieGaugePer", 0f);
    }

    public void ReplayBtnDown()
    {
        ReplayTouch.SetActive(true);
    }

    public void ReplayBtnUp()
    {
        ReplayTouch.SetActive(false);
        // 보상형 광고 시청 후 Replay() 호출
        DataMgr.Instance.ShowRewardAds("replay", 0);
    }

    public void Replay()
    {
        SoundMgr.Instance.BGMVolume(0.2f);
        gameObject.SetActive(false);
        GameMgr.Instance.ResultClose();
    }

    public void LobbyBtnDown()
    {
        LobbyTouch.SetActive(true);
    }

    public void LobbyBtnUp()
    {
        SoundMgr.Instance.BGMStopSound();
        LobbyTouch.SetActive(false);
        gameObject.SetActive(false);
        GameMgr.Instance.Lobby();
    }
}
