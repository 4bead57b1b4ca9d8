/*
 * Shows the day-change popup's Image, and on GameStart hides it, disables this object and starts a
 * stage according to game mode; StageClear moves on to the next stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAnim : MonoBehaviour
{
    // Window 팝업 네이밍
    [SerializeField] GameObject DayChangePop;

    // 게임 타입에따라 시작
    public void GameStart()
    {
        DayChangePop.GetComponent<Image>().enabled = false;
        gameObject.SetActive(false);

        // Any mode other than "play" starts the survival stage instead.
        if (DataMgr.Instance.GameMode == "play")
        {
            GameMgr.Instance.StageStart();
        }
        else
        {
            SurvivalMgr.Instance.StageStart();
        }            
    }
    // 팝업 활성화
    public void DayChagePopOpen()
    {
        DayChangePop.GetComponent<Image>().enabled = true;
    }
    // 클리어 송출
    public void StageClear()
    {
        GameMgr.Instance.NextStage();
    }


}
