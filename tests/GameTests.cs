/*
 * Plays story mode end to end through the test host. Play starts the welcome screen, stores the
 * day in GameStage, runs an optional setup on the saved user, then presses start and waits out the
 * intro. Zombies count as alive while active, tagged enemy and with a solid BoxCollider2D; a
 * trigger collider is taken as the mark of death. Shots, bites, pickups and blasts are driven as
 * contacts between named objects, and time is advanced in frames at 60 a second. Helpers kill
 * whole waves (KillWave), a number of zombies (KillTo) or waves until a given type shows up
 * (Reach).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Story mode (GameScene): entered from the welcome screen's start button, as a new user or one saved at a later day.
public class GameTests : HostTest
{
    // 시작 버튼 → 인트로 끝 (setup: 저장된 유저 상태)
    void Play(int day = 1, System.Action setup = null)
    {
        Start("WelcomeScene");
        // GameStage is written after the welcome scene is up but before GameStart, so the game
        // scene starts on this day; setup runs at the same point, so its changes to the saved user
        // are in place when GameScene loads.
        PlayerPrefs.SetInt("GameStage", day);
        setup?.Invoke();
        // 130 frames, a little over 2 s at 60 frames a second, carry the run past the intro so the
        // game has started when the test goes on.
        Run("send WelcomeMgr GameStart", "frames 130");
    }

    // 살아 있는 좀비 (충돌체가 트리거가 아님)
    static List<GameObject> Alive(int type = -1) => Engine.AllObjects.Where(o => o.activeInHierarchy && o.CompareTag("enemy")
        && (type < 0 ? o.name.StartsWith("Zombie") : o.name == "Zombie" + type + "(Clone)")
        && !o.GetComponent<BoxCollider2D>().isTrigger).ToList();

    /// <summary>
    /// Each hit is one enter contact between the player's Shot child and the zombie, named through
    /// Ref, so times is the number of hits.
    /// </summary>
    void Shoot(GameObject z, int times = 1) { for (int i = 0; i < times; i++) Run("contact Player/Shot " + Ref(z)); }

    static string Txt(string path) => Find(path).GetComponent<Text>().text;
    /// <summary>
    /// Looked up on every use, so it finds the new Player after GameScene reloads.
    /// </summary>
    static PlayerMgr Hp => Find("Player").GetComponent<PlayerMgr>();

    // 모든 살아 있는 좀비를 죽일 때까지 쏜다; 죽인 수
    int KillWave()
    {
        // The list of living zombies is taken once, so zombies spawned while this runs are neither
        // shot nor counted; each one is shot until its collider turns trigger.
        int kills = 0;
        foreach (GameObject z in Alive())
        {
            while (!z.GetComponent<BoxCollider2D>().isTrigger) Shoot(z);
            kills++;
        }
        return kills;
    }

    [Fact]
    public void DayOneRunsWaveByWaveToDayTwo()
    {
        Play();
        Assert.False(Find("DayPop").activeSelf);
        Assert.Equal("DAY 1", Txt("DayPop/DayTxt"));
        Assert.True(Find("GameMgr").GetComponent<GameMgr>().isGameStart);
        Run("frames 60");
        // 60 frames after the intro is one second of play.
        Assert.Equal(3, Alive(0).Count);  // wave 1: 3 walkers
        GameObject z = Alive(0)[0];
        Shoot(z, 3);
        Assert.False(z.GetComponent<EnemyZombie>().isDeath);  // 30 hp - 3 x 10 = 0: still alive
        Shoot(z);
        Assert.True(z.GetComponent<EnemyZombie>().isDeath);
        // Day 1 counts 7 zombies in all: 3 in wave 1 and 4 in wave 2, as the later Alive counts
        // show.
        Assert.Equal("1/7", Txt("ZombieGauge/ZombieGaugeTxt"));
        // Two frames let the dropped coin appear; its Coin child touching the player's CoinRange
        // collects it, worth 5 on the HUD.
        Run("frames 2", "contact CoinItem(Clone)/Coin Player/CoinRange");
        Assert.Equal("5", Txt("PlayerItemUI/UserCoinTxt"));
        // The two walkers left in wave 1 die here, making 3 kills.
        Assert.Equal(2, KillWave());
        Run("frames 150");
        Assert.Equal(4, Alive(0).Count);  // wave 2 after wave 1 is dead
        // Three of wave 2's four die, making 6 kills and leaving one zombie standing.
        KillTo(3);
        Run("frames 200");
        Assert.Equal("6/7", Txt("ZombieGauge/ZombieGaugeTxt"));
        Assert.False(Find("StageClear").activeSelf);  // not before the last kill
        Assert.Equal(1, KillWave());
        Assert.Equal("7/7", Txt("ZombieGauge/ZombieGaugeTxt"));
        Assert.Equal(7, PlayerPrefs.GetInt("UserZombieKillCnt"));
        // The stage-clear panel needs 125 frames after the last kill; the next 150 frames load
        // GameScene again for day 2.
        Run("frames 125");
        Assert.True(Find("StageClear").activeSelf);
        Assert.Equal("Day 1", Txt("StageClear/StageClearTxt"));
        Run("frames 150");
        // The first load came from Play, so a count of 2 means day 2 started by reloading the same
        // scene.
        Assert.Equal(2, Log.Count(l => l == "[scene] GameScene loaded"));
        Assert.Equal(2, PlayerPrefs.GetInt("GameStage"));
        Assert.Equal("DAY 2", Txt("DayResultPop/DayResultTxt"));
        // The gauge starts over at 0 against day 2's total of 9.
        Assert.Equal("0/9", Txt("ZombieGauge/ZombieGaugeTxt"));
        Run("frames 200");
        Assert.Equal(3, Alive(0).Count);
    }

    // 그 종류의 좀비가 나올 때까지 앞 웨이브를 처치한다
    void Reach(int type)
    {
        // At most 40 rounds of killing the current wave and waiting half a second. It stops as
        // soon as a zombie of the asked type is alive. It does not fail if none appears, so the
        // caller's Alive(type)[0] is where such a case would throw.
        for (int n = 0; n < 40 && Alive(type).Count == 0; n++) { KillWave(); Run("frames 30"); }
    }

    [Theory]
    [InlineData(2, 1, 1)]  // gunner: one aimed shot
    [InlineData(4, 5, 3)]  // big gunner: a spread of three
    public void GunnerFiresAtPlayerInRangeAndItsBulletHurts(int day, int type, int bullets)
    {
        Play(day);
        Reach(type);
        Run("frames 30");
        GameObject g = Alive(type)[0];
        string name = type == 5 ? "zombiebullet_big(Clone)" : "zombiebullet(Clone)";
        // Before the player is in range, no bullet of this kind is active anywhere.
        Assert.DoesNotContain(Engine.AllObjects, o => o.activeInHierarchy && o.name == name);
        // The gunner's EnemyFire child touching the Player stands for the player coming into
        // range; one frame later the gunner has fired.
        Run("contact " + Ref(g.GetComponentInChildren<EnemyFire>().gameObject) + " Player", "frames 1");
        Assert.True(g.GetComponent<EnemyZombieGun>().isShoot);
        var shots = Engine.AllObjects.Where(o => o.activeInHierarchy && o.name == name).ToList();
        Assert.Equal(bullets, shots.Count);
        // The bullet's Bullet child is the part that spins, so its z angle is compared separately
        // from the bullet's own position.
        Transform spin = shots[0].GetComponent<EnemyBulletMove>().Bullet.transform;
        (float z0, Vector3 p0) = (spin.eulerAngles.z, shots[0].transform.position);
        Run("frames 10");
        Assert.NotEqual(z0, spin.eulerAngles.z);  // iTween spin
        Assert.NotEqual(p0, shots[0].transform.position);
        Run("contact " + Ref(shots[0]) + " Player");
        // One bullet costs 10 of the player's 100 hp and switches the bullet off.
        Assert.Equal(90, Hp.cur_hp);
        Assert.False(shots[0].activeSelf);
    }

    [Fact]
    public void BombZombiesBlastTheirNeighbourhoodOnce()
    {
        Play(3);
        Reach(2);
        GameObject s = Alive(2)[0];
        Run("contact " + Ref(s) + " Player");  // suicide bomber blows on touch
        // The bomber's touch costs 10 hp.
        Assert.Equal(90, Hp.cur_hp);
        Assert.True(s.GetComponent<EnemyZombieSuicideBomb>().isDeath);
        CameraCtrl cam = Find("MainCamera").GetComponent<CameraCtrl>();
        Assert.True(cam.isShake);
        Run("frames 30");
        Assert.False(cam.isShake);
        // Within 30 frames the shake is over and the camera sits 30 units back from the player at
        // the origin.
        Assert.Equal(new Vector3(0, 0, -30), cam.transform.position);  // follows the player
        Reach(3);
        GameObject b = Alive(3)[0];
        // A plain enter contact with the bomb zombie costs 10 hp and sets off its bomb.
        Run("contact " + Ref(b) + " Player");  // explodes: its collider turns into the blast
        Assert.Equal(90, Hp.cur_hp);
        Assert.True(b.GetComponent<EnemyBomb>().isBomb);
        // Two stay contacts inside the blast together cost only 10 more, 90 to 80: the blast hurts
        // once, not on every stay.
        Run("contact " + Ref(b) + " Player stay", "contact " + Ref(b) + " Player stay");
        Assert.Equal(80, Hp.cur_hp);
    }

    [Fact]
    public void AutoBombCountsDownAndBlows()
    {
        Play(5);
        Reach(9);
        GameObject a = Alive(9)[0];
        TextMesh count = a.GetComponentInChildren<TextMesh>(true);
        var seen = new List<string>();
        // Up to 300 frames (5 s). An entry is kept only while the count is shown and only when the
        // count text or hp differs from the last one kept, so each step of the countdown and each
        // hit appears once.
        for (int i = 0; i < 300 && !a.GetComponent<EnemyZombieAutoBomb>().isDeath; i++)
        {
            Run("frames 1");
            string now = count.text + ":" + Hp.cur_hp;
            if (count.gameObject.activeSelf && (seen.Count == 0 || seen[^1] != now)) seen.Add(now);
        }
        Assert.Equal(new[] { "3:100", "2:100", "1:100", "1:90" }, seen);  // the blast (3 s) hurts within 3 units before the count ends
        Assert.False(count.gameObject.activeSelf);
        // 13 is day 5's total, the same total that DaySixCountsTowardTheInterstitial kills to
        // clear the day.
        Assert.Equal("5/13", Txt("ZombieGauge/ZombieGaugeTxt"));  // its own blast counts as a kill
    }

    [Fact]
    public void AnAutoBombShotDeadBeforeItsBlastHurtsNoOne()
    {
        Play(5);
        Reach(9);
        GameObject a = Alive(9)[0];
        TextMesh count = a.GetComponentInChildren<TextMesh>(true);
        // Waits until the countdown shows 1, then shoots the auto-bomb dead before its blast goes
        // off.
        for (int i = 0; i < 300 && count.text != "1"; i++) Run("frames 1");
        while (!a.GetComponent<BoxCollider2D>().isTrigger) Shoot(a);
        Run("frames 60");  // past the blast's 3 s, before the pool takes it back
        Assert.Equal(100, Hp.cur_hp);
        Assert.False(Find("MainCamera").GetComponent<CameraCtrl>().isShake);
    }

    // A contact that ends and comes back within a second keeps one bite a second, and the zombie stands while it bites
    [Theory]
    [InlineData("Zombie0(Clone)#0", false, false, false)]
    [InlineData("EnemyZombieHolloween", true, false, false)]
    [InlineData("EnemyZombieSanta", true, false, true)]
    [InlineData("EnemyZombieRudolph", false, true, true)]
    public void TouchingAgainWithinASecondKeepsOneBiteChain(string zombie, bool seasonal, bool rudolph, bool xmas)
    {
        Play();
        // These flags choose which zombie this case bites with; the Santa and Rudolph cases also
        // switch isXmas on.
        DataUserInfoMgr.Instance.isXmas = xmas;
        DataMgr.Instance.isHolloweenZombieStage = seasonal;
        DataMgr.Instance.isRudolphZombieStage = rudolph;
        Run("frames 90");
        // Enter, 30 frames, exit, 10 frames, enter again: the second touch comes 40 frames (2/3 s)
        // after the first, inside the one-second gap.
        Run("contact " + zombie + " Player", "frames 30", "contact " + zombie + " Player exit", "frames 10", "contact " + zombie + " Player");
        Vector3 p = Find(zombie).transform.position;
        Run("frames 70");
        // Starting from 100: 10 for each of the two touches and 10 for one bite a second later, so
        // 70.
        Assert.Equal(70, Hp.cur_hp);  // two touches and one bite a second later
        // The position is taken after the second touch; it must not change while the zombie bites.
        Assert.Equal(p, Find(zombie).transform.position);
    }

    [Fact]
    public void AWalkerShotDeadWhileBitingStaysWhereItFell()
    {
        Play();
        Run("frames 30");
        GameObject z = Alive(0)[0];
        Run("contact " + Ref(z) + " Player", "frames 30");
        // Four shots kill a day-1 walker: three bring it to 0 hp and the fourth takes it below, as
        // DayOneRunsWaveByWaveToDayTwo shows.
        Shoot(z, 4);
        Vector3 p = z.transform.position;
        Run("frames 50");  // the bite's next tick comes before the pool takes it back
        Assert.Equal(p, z.transform.position);
    }

    [Fact]
    public void DecoyLuresAWalkerAndTheBarrierPushesIt()
    {
        Play();
        Run("frames 30");
        GameObject z = Alive(0)[0];
        // Two stay contacts with GuidedBomb a second apart, then 15 s, long enough for the walker
        // to reach the decoy.
        Run("contact " + Ref(z) + " GuidedBomb stay", "frames 60", "contact " + Ref(z) + " GuidedBomb stay", "frames 900");  // the slowest walker from the farthest zone
        // The decoy stands at (3, 0, 0), where the walker must have stopped.
        Assert.True(Vector3.Distance(z.transform.position, new Vector3(3, 0, 0)) < 0.1f);
        // Once the contact with the decoy ends, 10 s bring the walker back to the player at the
        // origin.
        Run("contact " + Ref(z) + " GuidedBomb exit", "frames 600");
        Assert.True(Vector3.Distance(z.transform.position, Vector3.zero) < 0.1f);  // back on the player
        Run("contact Barrier " + Ref(z) + " stay");
        // A single stay contact from the Barrier puts the walker at (0, -2.5, 0).
        Assert.Equal(new Vector3(0, -2.5f, 0), z.transform.position);
    }

    [Fact]
    public void BitesEndTheRunAndRetryReplaysTheDayWhileLobbyLeaves()
    {
        Play();
        Run("frames 30");
        List<GameObject> zs = Alive(0);
        Shoot(zs[0], 4);
        // One walker is killed and its coin collected (5 coins). A second walker then bites for
        // 420 frames (7 s). That is the touch plus seven bites a second at 10 each, taking 100 hp
        // to 20.
        Run("frames 2", "contact CoinItem(Clone)/Coin Player/CoinRange", "contact " + Ref(zs[1]) + " Player", "frames 420");
        Assert.Equal(20, Hp.cur_hp);  // a bite a second
        // At 20 hp the low-HP warning shows, but the run is not over yet.
        Assert.True(Find("PlayerItemUI/HPWarning").activeSelf);
        Assert.False(Find("ResultPop").activeSelf);
        // Two more seconds of bites take hp to 0; by then the result panel is up.
        Run("frames 120");
        Assert.True(Hp.isDeath);
        Assert.True(Find("ResultPop").activeSelf);
        Assert.Equal("DAY 1", Txt("ResultPop/DayTxt"));
        // The result panel reports the one walker killed and the 5 coins collected in this run.
        Assert.Equal("1", Txt("ResultPop/ZombieKillTxt"));
        Assert.Equal("5", Txt("ResultPop/CoinTxt"));
        // Replay loads GameScene again, clears the run's kill and coin counts and keeps the stage
        // at 1.
        Run("send ResultPop ReplayBtnUp", "frames 1");
        Assert.Equal(2, Log.Count(l => l == "[scene] GameScene loaded"));
        Assert.Equal(0, PlayerPrefs.GetInt("UserZombieKillCnt"));
        Assert.Equal(0, PlayerPrefs.GetInt("UserGetConin"));
        Assert.Equal(1, PlayerPrefs.GetInt("GameStage"));
        Run("frames 130");
        Assert.Equal("DAY 1", Txt("DayResultPop/DayResultTxt"));
        Assert.Equal(100, Hp.cur_hp);
        // PlayerDamage 100 empties a full 100 hp at once; 150 frames are enough for the result
        // panel to open.
        Run("send Player PlayerDamage 100", "frames 150");
        Assert.True(Find("ResultPop").activeSelf);
        // Leaving for the lobby also zeroes the stored kill count.
        Run("send ResultPop LobbyBtnUp", "frames 2");
        Assert.Contains("[scene] LobbyScene loaded", Log);
        Assert.Equal(0, PlayerPrefs.GetInt("UserZombieKillCnt"));
    }

    [Fact]
    public void HpItemAppearsWithItsNoticeAndRefillsThePlayer()
    {
        Play(1, () => DataUserInfoMgr.Instance.UserSubWeaponCntList["1"] = 10);  // full of bombs: only HP items come
        Run("frames 30");
        string z = Ref(Alive(0)[0]);
        // Touching for 100 frames costs the touch and one bite, 20 hp in all, leaving the player
        // short of full hp.
        Run("contact " + z + " Player", "frames 100", "contact " + z + " Player exit");
        Assert.Equal(80, Hp.cur_hp);
        ItemHP item = null;
        // Up to 14 waits of 10 s each for ItemMgr to switch one of its pooled HP items on.
        for (int i = 0; i < 14 && item == null; i++)
        {
            Run("frames 600");
            item = Find("ItemMgr").GetComponent<ItemMgr>().HP.FirstOrDefault(h => h.gameObject.activeSelf);
        }
        Assert.NotNull(item);
        Assert.Equal(0, item.itemID);
        Assert.True(item.Notice.activeSelf);
        Assert.Equal("imgNotiSprite0", item.Notice.GetComponentInChildren<SpriteRenderer>(true).sprite.name);
        // The item must appear exactly at one of EnemyMgr's respawn-zone positions.
        Assert.Contains(item.transform.position, Find("EnemyMgr").GetComponent<EnemyMgr>().RespawnZone.Select(r => r.transform.position));
        Run("contact " + Ref(item.gameObject) + " Player");
        // Touching the HP item fills hp back to total_hp and hides the item together with its
        // notice.
        Assert.Equal(Hp.total_hp, Hp.cur_hp);
        Assert.False(item.gameObject.activeSelf);
        Assert.False(item.Notice.activeSelf);
    }

    [Fact]
    public void AmmoItemAddsABombToTheHud()
    {
        Play();
        // The first pooled item is set to id 1 and switched on by hand, so the test does not wait
        // for a drop.
        ItemHP item = Find("ItemMgr").GetComponent<ItemMgr>().HP[0];
        item.itemID = 1;
        item.gameObject.SetActive(true);
        Run("contact " + Ref(item.gameObject) + " Player");
        // A new user holds 3 bombs, so picking one up makes 4, both in the data and on the HUD.
        Assert.Equal((4, "4"), (DataUserInfoMgr.Instance.UserSubWeaponCntList["1"], Txt("PlayerItemUI/Txt_BombCnt")));
        Assert.False(item.gameObject.activeSelf);
    }

    // 폭탄 버튼: 서브웨폰 1은 타겟이 있을 때만 발사
    [Fact]
    public void BombButtonFiresAtTheTargetOnly()
    {
        Play();
        // Sent before any target exists, the button leaves the Bomb object inactive and uses no
        // bomb.
        Run("send PlayerItemUI BombFire");
        Assert.False(Find("Bomb").activeSelf);
        WaitTarget();
        Run("send PlayerItemUI BombFire");
        // One of the starting 3 bombs is used, leaving 2 in the data and on the HUD.
        Assert.Equal((2, "2"), (DataUserInfoMgr.Instance.UserSubWeaponCntList["1"], Txt("PlayerItemUI/Txt_BombCnt")));
        // The bomb is placed at the current target's position.
        Assert.Equal(PlayerFire.Instance.TargetEnemy.transform.position, Find("Bomb").transform.position);
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        Play();
        Run("frames 30");
        GameObject z = Alive(0)[0];
        // Escape and one frame open the pause popup and set timeScale to 0.
        Run("key Escape", "frames 1");
        Assert.True(Find("PlayerItemUI/PausePopup").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Vector3 p = z.transform.position;
        Run("frames 60");
        // With timeScale at 0 the walker does not move over 60 frames.
        Assert.Equal(p, z.transform.position);
        Run("key Escape", "frames 1");
        Assert.False(Find("PlayerItemUI/PausePopup").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Run("frames 10");
        // After resuming, 10 frames are enough to move it.
        Assert.NotEqual(p, z.transform.position);
    }

    [Theory]
    [InlineData(1, 1, 1, false)]
    [InlineData(5, 3, 9, true)]  // map 9: two cars
    public void MapShowsTheDaysBackgroundAndProps(int day, int bg, int map, bool cars)
    {
        Play(day);
        // Exactly one of BG0 to BG3 and one of Map0 to Map9 is active: the ones given for the day.
        for (int i = 0; i < 4; i++) Assert.Equal(i == bg, Find("MapControl/BG" + i).activeSelf);
        for (int i = 0; i < 10; i++) Assert.Equal(i == map, Find("MapControl/Map" + i).activeSelf);
        Assert.Equal(cars, Find("Car1").activeSelf && Find("Car2").activeSelf);
        // On map 9 the second car's image carries a car_0 sprite.
        if (cars) Assert.StartsWith("car_0", Find("Car2/Img2").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Theory]
    [InlineData(false, "EnemyZombieHolloween", 1)]
    [InlineData(true, "EnemyZombieSanta", 2)]
    public void AfterThreeMinutesTheNextDayBringsTheSeasonalZombie(bool xmas, string name, int gems)
    {
        Play();
        DataUserInfoMgr.Instance.isXmas = xmas;
        Run("frames 10800");  // 180 s of play
        Assert.False(Find(name).activeSelf);
        // Clears whatever is alive, waiting 30 frames between waves, until no zombie is left.
        while (Alive().Count > 0) { KillWave(); Run("frames 30"); }
        // 450 frames carry the run through the stage clear into day 2.
        Run("frames 450");
        Assert.Equal(2, PlayerPrefs.GetInt("GameStage"));
        GameObject s = Find(name);
        Assert.True(s.activeSelf);
        Assert.Equal(xmas, Find("EnemyZombieRudolph").activeSelf);  // Xmas: Rudolph after 120 s
        // Three hits on the seasonal zombie by name kill it. It pays 1 gem when it is the
        // Halloween zombie and 2 when it is Santa, shown on the HUD and by its Gem child.
        for (int i = 0; i < 3; i++) Run("contact Player/Shot " + name);
        Assert.Equal(gems, DataUserInfoMgr.Instance.UserGem);
        Assert.Equal(gems.ToString(), Txt("PlayerItemUI/UserGemTxt"));
        Assert.True(Find(name + "/Gem").activeSelf);
        Run("frames 70");
        Assert.False(s.activeSelf);  // hidden after its death animation
    }

    // ---- rules the jobs rest on ----

    int KillTo(int n)
    {
        int kills = 0;
        // At most 100 rounds. A round with no living zombie waits 30 frames for the next wave; any
        // other round shoots the first living zombie dead. The result is the number killed, which
        // is smaller than n only if the rounds run out.
        for (int t = 0; t < 100 && kills < n; t++)
        {
            List<GameObject> a = Alive();
            if (a.Count == 0) { Run("frames 30"); continue; }
            while (!a[0].GetComponent<BoxCollider2D>().isTrigger) Shoot(a[0]);
            kills++;
        }
        return kills;
    }

    [Fact]
    public void AWaveOfTypeTwoWaitsForEveryZombieBefore()
    {
        Play(5);
        // Reach leaves wave 2 alive when it stops.
        Reach(9);  // wave 2: two type-8 walkers and the auto-bomb
        Run("frames 120");
        Assert.Equal(2, Alive(8).Count);
        Assert.Empty(Alive(1));  // wave 3 (gunners) not yet
        // Three kills empty wave 2; only then do wave 3's two gunners come.
        KillTo(3);
        Run("frames 150");
        Assert.Equal(2, Alive(1).Count);
    }

    [Theory]
    [InlineData(2, 1, 3)]  // gunner: dies at zero (the walker below zero: DayOne...)
    [InlineData(3, 2, 4)]  // suicide bomber
    [InlineData(3, 3, 4)]  // bomb zombie
    [InlineData(5, 9, 4)]  // auto-bomb
    public void ShotsToKillFollowEachKindsDeathRule(int day, int type, int shots)
    {
        Play(day);
        Reach(type);
        GameObject z = Alive(type)[0];
        // One shot short of the count leaves the collider solid; the next shot turns it to a
        // trigger.
        Shoot(z, shots - 1);
        Assert.False(z.GetComponent<BoxCollider2D>().isTrigger);
        Shoot(z);
        Assert.True(z.GetComponent<BoxCollider2D>().isTrigger);
        // 70 frames cover the death animation, after which the zombie goes back to the pool
        // inactive.
        Run("frames 70");
        Assert.False(z.activeSelf);  // back in the pool after the death animation
    }

    [Theory]
    [InlineData(5, "ZombieGaugeImg0")]  // 50%
    [InlineData(6, "ZombieGaugeImg1")]  // over 50% to 80%
    [InlineData(9, "ZombieGaugeImg2")]  // over 80%
    public void GaugeShowsOneOfThreeImages(int kills, string shown)
    {
        Play(3);
        KillTo(kills);
        // Day 3 counts 10 zombies, so ZombieGaugePer is kills / 10. For example, 5 kills gives 0.5
        // and image 0, 6 gives 0.6 and image 1, and 9 gives 0.9 and image 2.
        for (int i = 0; i < 3; i++) Assert.Equal("ZombieGaugeImg" + i == shown, Find("ZombieGauge/ZombieGaugeImg" + i).activeSelf);
        // Compared to 3 decimal places, since the share is stored as a float.
        Assert.Equal(kills / 10f, PlayerPrefs.GetFloat("ZombieGaugePer"), 3);
    }

    /// <summary>
    /// Base hp 30: one stage death takes 10% off (30 − 3 = 27), two or more take 20% off (30 − 6 =
    /// 24), for walkers and gunners alike.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 0, 30f)]
    [InlineData(1, 0, 1, 27f)]  // one death: 10% off, rounded up
    [InlineData(1, 0, 2, 24f)]  // more: 20% off
    [InlineData(2, 1, 2, 24f)]
    public void StageDeathsCutZombieHp(int day, int type, int deaths, float hp)
    {
        // StageDeathCnt is set before GameStart, so the zombies' hp is cut from their first spawn.
        Play(day, () => DataUserInfoMgr.Instance.StageDeathCnt = deaths);
        Reach(type);
        Component z = Alive(type)[0].GetComponent(type == 0 ? typeof(EnemyZombie) : typeof(EnemyZombieGun));
        // Host.Get reads the component's total_hp value, which the test cannot reach directly.
        Assert.Equal(hp, (float)Host.Get(z, "total_hp"));
    }

    [Fact]
    public void DaySixCountsTowardTheInterstitial()
    {
        // AdsPlayCount starts one short of ad_config_interad, which is 3 for a new user, so the
        // next day counted reaches it.
        Play(5, () => PlayerPrefs.SetInt("AdsPlayCount", DataUserInfoMgr.Instance.ad_config_interad - 1));
        // Thirteen kills clear day 5, whose total is 13.
        KillTo(13);
        Run("frames 500");  // day 5 cleared (not counted), day 6 starts (counted)
        Assert.Equal(6, PlayerPrefs.GetInt("GameStage"));
        // 620 frames of bites empty 100 hp and open the result panel; the bite test needed 540
        // frames for the same.
        Run("contact " + Ref(Alive(0)[0]) + " Player", "frames 620");
        Assert.True(Find("ResultPop").activeSelf);
        // The run's end on day 6 shows the interstitial ad, reported in the helper's log.
        Assert.Contains("[helper] interstitial ad shown", Log);
    }

    [Fact]
    public void ClearingDayElevenEndsTheWelcomeBonus()
    {
        // The welcome bonus and magnet type 2 are set before the run, so clearing day 11 is what
        // resets them.
        Play(11, () => { DataUserInfoMgr.Instance.isWelcomeBonus = true; DataUserInfoMgr.Instance.UserMagnetType = 2; });
        // Day 11 counts 7 zombies, and all 7 must die.
        Assert.Equal(7, KillTo(7));
        Run("frames 300");
        Assert.False(DataUserInfoMgr.Instance.isWelcomeBonus);
        Assert.Equal(0, DataUserInfoMgr.Instance.UserMagnetType);
        Assert.Equal("DAY 11", Txt("DayResultPop/DayResultTxt"));  // the last day plays again
    }

    [Fact]
    public void GunnerBulletHurtsInTheFrameItAppears()
    {
        Play(2);
        Reach(1);
        // The fire contact, one frame, then the new bullet touching the Player, named by its clone
        // name and index #0; nothing else runs between the bullet appearing and the hit.
        Run("frames 30", "contact " + Ref(Alive(1)[0].GetComponentInChildren<EnemyFire>().gameObject) + " Player", "frames 1", "contact zombiebullet(Clone)#0 Player");
        Assert.Equal(90, Hp.cur_hp);
    }
}
