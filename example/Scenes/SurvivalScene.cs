// Host scene builder: SurvivalScene, built in code as Unity would load the scene.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class SurvivalScene
{
    public static void Register() { Engine.RegisterScene("SurvivalScene", Build); }

    static void Build()
    {
        GameObject player = StoryParts.Player();
        // Only CameraCtrl is added here; unlike GameScene there is no Camera component and no
        // MainCamera tag.
        Host.Obj("Main Camera").AddComponent<CameraCtrl>().Player = player;

        // 하루 시작 연출: DayChange 클립 이벤트가 UIAnim.DayChagePopOpen, GameStart 를 부른다
        GameObject day = Host.Obj("DayPop");
        day.SetActive(false);
        Animator dayAni = day.AddComponent<Animator>();
        dayAni.AddEvent("DayChange", 0.3f, "DayChagePopOpen");
        // DayChagePopOpen fires at 0.3 s into the DayChange clip, and GameStart at 1.5 s.
        dayAni.AddEvent("DayChange", 1.5f, "GameStart");
        GameObject dayImg = Host.Obj("DayChangePop", day);
        dayImg.AddComponent<Image>().enabled = false;
        // Here the UIAnim's DayChangePop is the DayChangePop child, whose image starts disabled.
        Host.Set(day.AddComponent<UIAnim>(), "DayChangePop", dayImg);

        GameObject result = Host.Obj("SurvivalResultPop");
        result.SetActive(false);
        SurvivalResultPop rp = result.AddComponent<SurvivalResultPop>();
        Host.Fill(rp);
        // The path lookup works because Fill names each created child after its field.
        Host.Find("SurvivalResultPop/ScoreGauge").AddComponent<Image>();
        // These lookups also depend on the Fill call above having created children with these
        // field names.
        Hide(result, "ReplayTouch", "LobbyTouch", "ScoreNewBest", "MissionComplete", "CompleteGiftBox", "GiftGem");

        GameObject mgr = Host.Obj("SurvivalMgr");
        SurvivalMgr sm = mgr.AddComponent<SurvivalMgr>();
        Host.Set(sm, "ResultPop", result);
        Host.Set(sm, "DayPop", day);
        Host.Set(sm, "Ani_Player", dayAni);
        // rt_top_ starts as an empty list.
        Host.Set(sm, "rt_top_", new List<RectTransform>());
        sm.AdsLoad = Host.Obj("AdsLoad", mgr);
        sm.AdsLoad.SetActive(false);

        GameObject ui = Host.Obj("SurvivalPlayerItemUI");
        Host.Fill(ui.AddComponent<SurvivalPlayerItemUI>(), ("sprite_Bomb", 3));
        Hide(ui, "PausePopup", "PauseTouch", "ResumeTouch", "LobbyTouch", "HPWarning");

        // 좀비 프리팹은 GameScene 과 같은 것 (index = EnemyActTypeNo), 젬 좀비는 씬의 할로윈 좀비
        GameObject enemies = Host.Obj("SurvivalEnemyMgr");
        SurvivalEnemyMgr em = enemies.AddComponent<SurvivalEnemyMgr>();
        em.Zombie = StoryParts.ZombiePrefabs();
        GameObject gem = StoryParts.HolloweenZombie();
        // The gem zombie starts inactive at (0, 6).
        gem.transform.position = new Vector3(0, 6, 0);
        Host.Set(em, "GemZombie", gem);
        // Each row holds the x and y of one of five spawn points.
        float[,] zones = { { -6, 4 }, { 6, 4 }, { -6, -4 }, { 6, -4 }, { 0, 8 } };
        for (int i = 0; i < zones.GetLength(0); i++)
        {
            GameObject z = Host.Obj("RespawnZone_" + i, enemies);
            z.transform.position = new Vector3(zones[i, 0], zones[i, 1], 0);
            em.RespawnZone.Add(z);
        }
    }

    static void Hide(GameObject parent, params string[] names)
    {
        // Host.Find throws when no object has that parent/child path.
        foreach (string n in names) Host.Find(parent.name + "/" + n).SetActive(false);
    }
}
