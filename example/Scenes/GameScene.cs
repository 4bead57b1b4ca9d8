// Host scene builder: GameScene, built in code as Unity would load the scene.
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// The key "GameScene" is the name that the load command and Host.Start must use.
    /// </summary>
    public static void Register() { Engine.RegisterScene("GameScene", Build); }

    static void Build()
    {
        GameObject player = StoryParts.Player();
        GameObject cam = Host.Obj("MainCamera", null, "MainCamera");
        cam.AddComponent<Camera>();
        // The camera is tagged MainCamera and follows the shared player built by StoryParts.
        cam.AddComponent<CameraCtrl>().Player = player;
        GameObject canvas = Host.Obj("Canvas");

        // 맵: BG 0..3, Map 0..9 (9번 맵에 자동차 두 대)
        MapControl map = Host.Obj("MapControl").AddComponent<MapControl>();
        // Fill creates the BG0..BG3 and Map0..Map9 children under MapControl, with types taken
        // from each field's element type.
        Host.Fill(map, ("BG", 4), ("Map", 10));
        // Each car gets two SpriteRenderer children, Img1 and Img2, which are later passed to
        // GameMgr as CarImg and CarImg2.
        Transform car1 = Car("Car1"), car2 = Car("Car2");

        GameObject barrier = Host.Obj("Barrier", null, "barrier");
        barrier.transform.position = new Vector3(0, -3, 0);
        // The barrier is a trigger at y = -3, tagged "barrier", so contacts with it arrive as
        // trigger events.
        barrier.AddComponent<BoxCollider2D>().isTrigger = true;
        barrier.AddComponent<Barrier>();
        GameObject guided = Host.Obj("GuidedBomb", null, "bombguided");
        guided.transform.position = new Vector3(3, 0, 0);
        guided.AddComponent<CircleCollider2D>().isTrigger = true;

        // 하루 시작/결과 팝업과 스테이지 클리어: 애니메이션 이벤트가 GameStart / StageClear 호출
        GameObject dayPop = Popup("DayPop", canvas, "GameStart");
        // Both popups end with GameStart; only StageClear ends differently.
        GameObject dayResultPop = Popup("DayResultPop", canvas, "GameStart");
        GameObject stageClear = Popup("StageClear", canvas, "StageClear");

        GameObject result = Host.Obj("ResultPop", canvas);
        result.SetActive(false);
        ResultPop rp = result.AddComponent<ResultPop>();
        // Fill must run before Hide, because Hide casts the named fields to GameObject and calls
        // SetActive; a field left null would throw there.
        Host.Fill(rp);
        Hide(rp, "ReplayTouch", "LobbyTouch");

        GameObject hud = Host.Obj("PlayerItemUI", canvas);
        PlayerItemUI ui = hud.AddComponent<PlayerItemUI>();
        Host.Fill(ui, ("sprite_Bomb", 3));
        Hide(ui, "PausePopup", "PauseTouch", "ResumeTouch", "LobbyTouch", "HPWarning");

        GameMgr gm = Host.Obj("GameMgr").AddComponent<GameMgr>();
        gm.Coin = CoinPrefab();
        Host.Set(gm, "DayTxt", Txt("DayTxt", dayPop));
        Host.Set(gm, "DayResultTxt", Txt("DayResultTxt", dayResultPop));
        // Index 0 is the day-start popup and index 1 the day-result popup.
        Host.Set(gm, "DayPop", new[] { dayPop, dayResultPop });
        Host.Set(gm, "ResultPop", result);
        Host.Set(gm, "CarObj", car1);
        Host.Set(gm, "CarObj2", car2);
        // Passing true includes inactive children, so each car always yields both Img1 and Img2.
        Host.Set(gm, "CarImg", car1.GetComponentsInChildren<SpriteRenderer>(true));
        Host.Set(gm, "CarImg2", car2.GetComponentsInChildren<SpriteRenderer>(true));
        Host.Set(gm, "mapControl_", map);
        Host.Set(gm, "Side_Shadow", Host.Obj("Side_Shadow", canvas).AddComponent<Image>());
        gm.AdsLoad = Host.Obj("AdsLoad", canvas);
        gm.AdsLoad.SetActive(false);
        // Fill runs last, so it only creates placeholders for GameMgr fields that the Set calls
        // above left empty.
        Host.Fill(gm);

        EnemyMgr em = Host.Obj("EnemyMgr").AddComponent<EnemyMgr>();
        em.Zombie = StoryParts.ZombiePrefabs();
        // Five spawn points, four near the corners and one below centre, each a child of EnemyMgr.
        Vector3[] zones = { new Vector3(-6, 8, 0), new Vector3(6, 8, 0), new Vector3(-7, -7, 0), new Vector3(7, -7, 0), new Vector3(0, -9, 0) };
        for (int i = 0; i < zones.Length; i++)
        {
            GameObject z = Host.Obj("RespawnZone" + i, em.gameObject);
            z.transform.position = zones[i];
            em.RespawnZone.Add(z);
        }
        em.ZombieGauge = Host.Obj("ZombieGauge", canvas);
        em.ZombieGaugeTxt = Txt("ZombieGaugeTxt", em.ZombieGauge);
        em.ZombieGaugeImg = new GameObject[3];
        // Exactly three gauge images, ZombieGaugeImg0 to ZombieGaugeImg2.
        for (int i = 0; i < 3; i++) em.ZombieGaugeImg[i] = Host.Obj("ZombieGaugeImg" + i, em.ZombieGauge);
        Host.Set(em, "StageClear", stageClear);
        Host.Set(em, "StageClearTxt", Txt("StageClearTxt", stageClear));
        // Each seasonal zombie starts inactive at (0, 8), as set by Seasonal.
        Host.Set(em, "HolloweenZombie", Seasonal(StoryParts.HolloweenZombie()));
        Host.Set(em, "SantaZombie", Seasonal(StoryParts.SantaZombie()));
        Host.Set(em, "RudolphZombie", Seasonal(StoryParts.RudolphZombie()));

        // 아이템 4개와 알림 (ItemHP.Notice = 같은 번호의 알림)
        ItemMgr im = Host.Obj("ItemMgr").AddComponent<ItemMgr>();
        Host.Fill(im, ("imgSprite", 4), ("imgNotiSprite", 4));
        im.HP = new ItemHP[4];
        im.HPNotice = new ItemNotice[4];
        // Items and notices are paired by index: ItemHP i shows ItemNotice i.
        for (int i = 0; i < 4; i++)
        {
            GameObject n = Host.Obj("ItemNotice" + i, canvas);
            n.SetActive(false);
            im.HPNotice[i] = n.AddComponent<ItemNotice>();
            Host.Fill(im.HPNotice[i]);
            GameObject h = Host.Obj("ItemHP" + i);
            // HP items start inactive with trigger colliders, so pickups arrive as trigger
            // contacts once they are shown.
            h.SetActive(false);
            h.AddComponent<CircleCollider2D>().isTrigger = true;
            im.HP[i] = h.AddComponent<ItemHP>();
            im.HP[i].Notice = n;
            // A fresh imgSprite child is created for each item, so the four items never share a
            // renderer.
            im.HP[i].imgSprite = Host.Obj("imgSprite", h).AddComponent<SpriteRenderer>();
        }
    }

    static GameObject Popup(string name, GameObject canvas, string endEvent)
    {
        GameObject p = Host.Obj(name, canvas);
        p.SetActive(false);
        p.AddComponent<Image>();
        // The UIAnim's DayChangePop is the popup object itself, not a child as in SurvivalScene.
        Host.Set(p.AddComponent<UIAnim>(), "DayChangePop", p);
        Animator a = p.AddComponent<Animator>();
        a.AddEvent(null, 0.2f, "DayChagePopOpen");
        // Events fire 0.2 s after the animator starts (DayChagePopOpen) and at 2 s (the given end
        // event), so the popup opens before the game or stage handler runs.
        a.AddEvent(null, 2f, endEvent);
        return p;
    }

    static Text Txt(string name, GameObject parent) { return Host.Obj(name, parent).AddComponent<Text>(); }

    static void Hide(Component c, params string[] fields)
    {
        foreach (string f in fields)
            ((GameObject)Host.Get(c, f)).SetActive(false);
    }

    static Transform Car(string name)
    {
        GameObject car = Host.Obj(name);
        Host.Obj("Img1", car).AddComponent<SpriteRenderer>();
        Host.Obj("Img2", car).AddComponent<SpriteRenderer>();
        return car.transform;
    }

    static GameObject Seasonal(GameObject z)
    {
        // All three seasonal zombies share the spawn point (0, 8).
        z.transform.position = new Vector3(0, 8, 0);
        return z;
    }

    // 코인 프리팹: CoinMgr(애니메이션 끝에 CoinAnimStart) > Coin(ItemCoin, 트리거) > Spin(Animator)
    static GameObject CoinPrefab()
    {
        GameObject root = Host.Obj("CoinItem");
        // The coin template stays inactive; GameMgr receives it as Coin.
        root.SetActive(false);
        CoinMgr cm = root.AddComponent<CoinMgr>();
        // After 0.5 s the root animator calls CoinAnimStart on the CoinMgr.
        root.AddComponent<Animator>().AddEvent(null, 0.5f, "CoinAnimStart");
        cm.Coin = Host.Obj("Coin", root);
        cm.Coin.AddComponent<CircleCollider2D>().isTrigger = true;
        cm.Coin.AddComponent<ItemCoin>();
        // The Spin animator starts disabled.
        Host.Obj("Spin", cm.Coin).AddComponent<Animator>().enabled = false;
        return root;
    }
}
