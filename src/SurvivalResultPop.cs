/*
 * Builds the survival result screen each time the popup is enabled. The run's kill count is
 * compared with the best count stored in PlayerPrefs. A higher count, or a first one, becomes the
 * new best and is submitted to the ranking service and, when signed in, to the platform
 * leaderboard. Both counts become 0..1 ratios that fill the score gauge and place the player and
 * best markers. Gem rewards and the run are logged, user data is saved, and the button handlers
 * close the popup and hand control to SurvivalMgr for a replay or the lobby.
 */
using System.Security.Cryptography;

using UnityEngine;

using Common;
using UnityEngine.UI;
using DG.Tweening;

public class SurvivalResultPop : MonoBehaviour
{
    //Map46에서는 도전 목표를 좀비 킬 수로 통일 
    [SerializeField] Text ZombieKillTxt;                    //Zombie 킬수 Text

    //랭킹이 높으면 표시 ................
    [SerializeField] GameObject ScoreGauge;                 //ScoreGauge
    [SerializeField] Text MissionKillTxt;                   //미션 클리어 조건  Text
    [SerializeField] GameObject MissionComplete;            //MissionComplete Image
    [SerializeField] GameObject MissionGauge;               //도전의 미션 Image
    [SerializeField] Text MissionGaugeTxt;                  //도전 미션 확율 
    [SerializeField] GameObject PlayerObj;                  //플레이어의 위치를 Image 
    [SerializeField] GameObject ReplayTouch;                //다시하기 버튼 터치시 

    [SerializeField] GameObject ScoreNewBest;                   //새로운 베스트 이미지 
    [SerializeField] GameObject ScoreBest;                      //베스트 이미지 

    [SerializeField] GameObject LobbyTouch;                 //로비가기 버튼 터치시
    [SerializeField] GameObject GiftBox;                   // 도전 미션 잠금이미지
    [SerializeField] GameObject CompleteGiftBox;           // 도전 미션 오픈이미지 
    [SerializeField] Text UIGemText;                          // 다이아몬드 UI

    private float MissionGaugePer;                              // 도전 미션의 %비 
    /// <summary>
    /// Both ratios are 0..1 fractions of the gauge, and where they are derived they are rounded
    /// down to whole percents.
    /// </summary>
    private float ScoreGaugePer;                                // 랭킹 %
    private float BestScoreGaugePer;                            // 베스트 랭킹 %
    
    [SerializeField] Text Txt_Gem;                             // 젬갯수 표시

    [SerializeField] GameObject GiftGemBoxDisable;             //젬박스2 
    [SerializeField] GameObject GiftGemBox;                    //젬박스 
    [SerializeField] GameObject GiftGem;                     //젬 이펙트 


    void Awake()
    {

    }

    private void OnEnable()
    {
        DataMgr.Instance.ShowInterstitialAdsCheck();
        SoundMgr.Instance.AppPlaySound( "end" );
        float fCount = DataMgr.Instance.SurvivalZombiekillCount;

        //도전 회득시 NEW merge
        if (DataUserInfoMgr.Instance.UserWelcomeSurvivalState == (int)ClassUserWelcomeSurvivalState.NEW)
        {
            DataUserInfoMgr.Instance.isWelcomeSurvival = true;
            // Because the state moves from NEW to OPEN and is saved at once, this block runs only
            // for the first result after the state becomes NEW.
            DataUserInfoMgr.Instance.UserWelcomeSurvivalState = (int)ClassUserWelcomeSurvivalState.OPEN;

            DataUserInfoMgr.Instance.SaveUserDataClient();
        }


        // The #,### pattern prints no digits for zero, so zero is written directly; 12345 shows as
        // 12,345.
        if (fCount == 0)
        { 
            ZombieKillTxt.text = "0" ;
        }
        else
        {
            ZombieKillTxt.text = string.Format("{0:#,###}", fCount);
        }

        //랭킹 부분 
        float fBestCount = PlayerPrefs.GetInt("UserSurvivalBestKillCnt", 0);
        // PlayerPrefs returns 0 when no best is stored, so a first run takes the else branch and
        // becomes the best, even with zero kills.
        if (fBestCount > 0)
        {
            //베스트 랭킹 갱신
            if (fCount > fBestCount)
            {
                // Only a strictly higher count replaces the best; a tie takes the else branch,
                // where both ratios are 1.
                PlayerPrefs.SetInt("UserSurvivalBestKillCnt", (int)fCount);
                ScoreNewBest.SetActive(true);
                ScoreGaugePer = 1f;
                // Example: a best of 40 and a run of 50 give floor(80) * 0.01 = 0.8, which puts
                // the best marker at x = -231 + 344 = 113.
                BestScoreGaugePer = Mathf.Floor(fBestCount / fCount * 100) * 0.01f;

                PlayerPrefs.SetInt("ReviewBestCount", PlayerPrefs.GetInt("ReviewBestCount", 0) + 1);

                TORREREN_AppHelper.Instance.Rank_BestUpdate((int)fCount, delegate (bool _result, string _data)
                {

                });

                //구글 플레이 로그인 되었으면 리더보드에 점수 기록 (도전 탈출 도전)
                if (TORREREN_AppHelper.Instance.isLoginGPGS_AGC)
                {
                    //안드로이드
                    if (Application.platform == RuntimePlatform.Android)
                        TORREREN_AppHelper.Instance.GPGS_AGC_SendLeaderboardScore((int)fCount, "YOUR_GPGS_LEADERBOARD_ID");

                    //iOS
                    else if (Application.platform == RuntimePlatform.IPhonePlayer)
                        TORREREN_AppHelper.Instance.GPGS_AGC_SendLeaderboardScore((int)fCount, "TORREREN_Zom_ZombiesKill");
                }
            }
            else //이전 베스트랭킹 보여줌
            {
                // Example: a best of 200 and a run of 150 give 0.75; a run of zero kills gives 0.
                ScoreGaugePer = Mathf.Floor(fCount / fBestCount * 100) * 0.01f;
                BestScoreGaugePer = 1f;
            }
            // Maps ratio 0..1 to x -231..199, truncated to a whole number; in the first-best
            // branch below, this marker is not moved.
            ScoreBest.transform.localPosition = new Vector2((int)( -231f + (430f * BestScoreGaugePer)), -83.6f);
        }
        else
        {
            
            PlayerPrefs.SetInt("UserSurvivalBestKillCnt", (int)fCount);
            ScoreNewBest.SetActive(true);
            ScoreGaugePer = 1f;
            BestScoreGaugePer = 0f;

            TORREREN_AppHelper.Instance.Rank_BestUpdate((int)fCount, delegate (bool _result, string _data)
            {

            });

            //구글 플레이 로그인 되었으면 리더보드에 점수 기록 (도전 탈출 도전)
            if (TORREREN_AppHelper.Instance.isLoginGPGS_AGC)
            {
                //안드로이드
                if (Application.platform == RuntimePlatform.Android)
                    TORREREN_AppHelper.Instance.GPGS_AGC_SendLeaderboardScore((int)fCount, "YOUR_GPGS_LEADERBOARD_ID");

                //iOS
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                    TORREREN_AppHelper.Instance.GPGS_AGC_SendLeaderboardScore((int)fCount, "TORREREN_Zom_ZombiesKill");
            }
        }

        // The score fill always follows ScoreGaugePer, while PlayerObj follows it only above 0.08.
        ScoreGauge.GetComponent<Image>().fillAmount = ScoreGaugePer;

        if (ScoreGaugePer > 0.08f)
        {
            // Maps 0..1 to x -271..233; a ratio of 0.75 gives -271 + 378 = 107.
            float fXPos = -271f + (504f * ScoreGaugePer);
            PlayerObj.transform.localPosition = new Vector3(fXPos, 22f, 0);
        }
        else
        {
            // At 0.08 the mapping would give about -231, and any lower ratio holds the marker at a
            // fixed -233.
            PlayerObj.transform.localPosition = new Vector3(-233f, 22f, 0);
        }

        var gem = DataMgr.Instance.SurvivalGemCount;
        // A gem reward replaces both gift box images with the gem effect and is logged to both
        // analytics services.
        if (gem > 0)
        {
            Txt_Gem.text = string.Format("+{0}", gem);
            GiftGemBoxDisable.SetActive(false);
            GiftGemBox.SetActive(false);
            GiftGem.SetActive(true);

            TORREREN_AppHelper.Instance.FB_LogEvent("Play_RankingReward", "Dia", gem);
            TORREREN_AppHelper.Instance.FA_LogEvent("Play_RankingReward", "Dia", gem);
        }

        TORREREN_AppHelper.Instance.FB_LogEvent("Play_Ranking", "Play", fCount);
        TORREREN_AppHelper.Instance.FA_LogEvent("Play_Ranking", "Play", fCount);


        DataUserInfoMgr.Instance.SaveUserDataClient();
    }

    /// <summary>
    /// Switches the mission display to its completed look: the complete badge and the opened gift
    /// box on, the locked gift box off.
    /// </summary>
    void MissionCompleteAnim()
    {
        MissionComplete.SetActive(true);
        GiftBox.SetActive(false);
        CompleteGiftBox.SetActive(true);
    }

    public void ReplayBtnDown()
    {
        ReplayTouch.SetActive(true);
    }

    public void ReplayBtnUp()
    {
        // Replay lowers the background music to 0.2, while the lobby path stops it.
        SoundMgr.Instance.BGMVolume(0.2f);
        ReplayTouch.SetActive(false);
        // The popup is deactivated before SurvivalMgr is called, so the next activation runs
        // OnEnable again and rebuilds the whole result.
        gameObject.SetActive(false);
        SurvivalMgr.Instance.ResultClose();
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
        SurvivalMgr.Instance.Lobby();
    }
}
