/*
 * Drives the SurvivalScene from the lobby: entry and intro timing, zombie waves and kill counting,
 * the gem zombie, bomb rules, the joystick layout, the HP warning, pause, and the death result
 * with its best-record branches. Enter starts the lobby, can store a joystick preference, and
 * presses the survival button; later commands run from there. The helpers read live scene and
 * singleton state, and assertions on PlayerPrefs and on the Host log check persistence and ranking
 * calls. Across these tests the timings treat 60 frames as one second.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// SurvivalScene: entry from the lobby, waves and kills, gem zombie, bombs, HUD, death and result.
public class SurvivalTests : HostTest
{
    // The lobby's survival button, then the day-change intro (GameStart at 1.5 s)
    void Enter(string joystick = null)
    {
        Start("LobbyScene");
        Run("frames 1");
        // The preference is written after the lobby's first frame but before the button press, so
        // the survival scene reads it when it loads.
        if (joystick != null) PlayerPrefs.SetString("UserOptionJoyStick", joystick);
        Run("send LobbyUI SurvivalStart", "frames 1");
    }

    /// <summary>
    /// Only active objects tagged enemy whose BoxCollider2D is not a trigger count; every active
    /// enemy must have a BoxCollider2D or GetComponent returns null and this throws.
    /// </summary>
    static GameObject[] Alive() => Engine.AllObjects.Where(g => g.activeInHierarchy && g.tag == "enemy" && !g.GetComponent<BoxCollider2D>().isTrigger).ToArray();
    /// <summary>
    /// Ref gives the NAME#k spec, so each contact hits exactly this zombie. Four contacts are the
    /// default because a plain zombie survives three and dies on the fourth.
    /// </summary>
    void Shoot(GameObject z, int n = 4) { for (int i = 0; i < n; i++) Run("contact Player/Shot " + Ref(z)); }
    static int Kills => DataMgr.Instance.SurvivalZombiekillCount;
    static bool Active(string spec) => Find(spec).activeSelf;
    static Text Txt(string spec) => Find(spec).GetComponent<Text>();

    /// <summary>
    /// A contact to start the bites, then 660 frames for them to take the player's HP to zero.
    /// </summary>
    void Die(string zombie) { Run("contact " + zombie + " Player", "frames 660"); }

    [Fact]
    public void SurvivalButtonEntersAndIntroStartsRound()
    {
        Enter();
        Assert.Contains("[scene] SurvivalScene loaded", Log);
        Assert.NotEqual("play", DataMgr.Instance.GameMode);
        Run("frames 30");
        // At 30 frames the day-change pop-up is showing and the round has not begun; by 100 frames
        // the intro is over.
        Assert.True(Find("DayPop/DayChangePop").GetComponent<Image>().enabled);
        Assert.False(SurvivalMgr.Instance.isGameStart);
        Run("frames 70");
        Assert.True(SurvivalMgr.Instance.isGameStart);
        Assert.False(Active("DayPop"));
        // the first zombie comes in at one of the scene's five respawn zones, any of them
        Assert.Contains(Alive().Single().transform.position, Enumerable.Range(0, 5).Select(i => Find("RespawnZone_" + i).transform.position));
        Assert.Contains("[helper] FB Start_Ranking_First", Log);
        Assert.Contains("[helper] FA Start_Ranking Count=1", Log);
    }

    [Fact]
    public void WavesSpawnKillsCountAndClearedStageGoesOn()
    {
        Enter();
        Run("frames 150");
        GameObject[] zs = Alive();
        // After 150 frames three plain zombies, with act type 0, are alive.
        Assert.Equal(3, zs.Length);
        Assert.All(zs, z => Assert.Equal(0, z.GetComponent<EnemyActType>().EnemyActTypeNo));
        Shoot(zs[0], 3);
        Assert.Equal(0, Kills);
        Shoot(zs[0], 1);
        Assert.Equal(1, Kills);
        // stage 1 holds 7 zombies; then stage 2 (waves 101, 103, 110) spawns gunners
        for (int i = 0; i < 20 && Kills < 7; i++) { foreach (GameObject z in Alive()) Shoot(z); Run("frames 90"); }
        Assert.Equal(7, Kills);
        Run("frames 240");
        Assert.Equal(2, PlayerPrefs.GetInt("GameStageSurvival"));
        // Stage 2 reports 9 enemies in total.
        Assert.Equal(9, DataMgr.Instance.EnemyStageSurvivalTotalCnt);
        Assert.NotEmpty(Alive());
    }

    [Fact]
    public void GemZombieEvery30SecondsAddsGemWhenKilled()
    {
        Enter();
        // 1740 frames is 29 s; the gem zombie is in by 31 s.
        Run("frames 1740");
        Assert.False(Active("EnemyZombieHolloween"));
        Run("frames 120");
        Assert.True(Active("EnemyZombieHolloween"));
        Run("frames 30");
        // The gem zombie dies after three shots, and one gem shows up in the round count, the
        // user's total and the HUD.
        Shoot(Find("EnemyZombieHolloween"), 3);
        Assert.Equal(1, DataMgr.Instance.SurvivalGemCount);
        Assert.Equal(1, DataUserInfoMgr.Instance.UserGem);
        Assert.Equal("1", Txt("SurvivalPlayerItemUI/UserGemTxt").text);
        Run("frames 70");
        Assert.False(Active("EnemyZombieHolloween"));
        // the result shows the round's gem reward
        Run("send Player PlayerDamage 1000", "frames 1");
        Assert.Equal("+1", Txt("SurvivalResultPop/Txt_Gem").text);
        Assert.True(Active("SurvivalResultPop/GiftGem"));
        Assert.False(Active("SurvivalResultPop/GiftGemBox"));
        Assert.Contains("[helper] FA Play_RankingReward Dia=1", Log);
    }

    [Fact]
    public void BombButtonSpendsBombAndBlastKillsZombie()
    {
        Enter();
        WaitTarget();
        GameObject target = PlayerFire.Instance.TargetEnemy;
        Run("send SurvivalPlayerItemUI BombFire");
        // The HUD text follows the stored bomb count.
        Assert.Equal(2, DataUserInfoMgr.Instance.UserSubWeaponCntList["1"]);
        Assert.Equal("2", Txt("SurvivalPlayerItemUI/Txt_BombCnt").text);
        Assert.True(Active("Bomb"));
        Assert.Equal(target.transform.position, Find("Bomb").transform.position);
        Assert.Equal(2f, Find("Bomb").GetComponent<CircleCollider2D>().radius);
        // Contact between the bomb and the targeted zombie kills it straight away.
        Run("contact Bomb " + Ref(target));
        Assert.Equal(1, Kills);
        Run("frames 40");
        Assert.False(Active("Bomb"));
    }

    // Sub-weapon 1 fires only at a target; 2 and 3 fire anyway (at the player); none fires without bombs
    [Theory]
    [InlineData(1, 3, false, false)]
    [InlineData(1, 0, true, false)]
    [InlineData(2, 1, false, true)]
    public void BombRules(int id, int count, bool target, bool fires)
    {
        Start("LobbyScene");
        DataUserInfoMgr.Instance.UserSubWeaponId = id;
        DataUserInfoMgr.Instance.UserSubWeaponCntList[id.ToString()] = count;
        // 100 frames passes the 1.5 s intro, so the round is running when the button is pressed.
        Run("frames 1", "send LobbyUI SurvivalStart", "frames 100");
        if (target) WaitTarget();
        // Confirms the case's precondition: whether a zombie is targeted when the button is
        // pressed.
        Assert.Equal(target, PlayerFire.Instance.TargetEnemy != null);
        Run("send SurvivalPlayerItemUI BombFire");
        Assert.Equal(fires, Active("Bomb"));
        // The count goes down by one only when a bomb fires.
        Assert.Equal(fires ? count - 1 : count, DataUserInfoMgr.Instance.UserSubWeaponCntList[id.ToString()]);
        // A bomb lands on the target if there is one, and otherwise on the player.
        if (fires) Assert.Equal((target ? PlayerFire.Instance.TargetEnemy : Find("Player")).transform.position, Find("Bomb").transform.position);
    }

    [Theory]
    [InlineData("left", -210f, 246f)]
    [InlineData("right", 210f, -246f)]
    [InlineData("free", 0f, 246f)]
    public void JoystickLayoutFromPrefs(string type, float joy, float bomb)
    {
        Enter(type);
        Assert.Equal(joy, Find("SurvivalPlayerItemUI/JoyStickUI").transform.localPosition.x);
        // Left and right mirror each other, with the joystick at ±210 and the bomb button at ∓246;
        // free keeps the bomb on the right and centres the joystick.
        Assert.Equal(bomb, Find("SurvivalPlayerItemUI/BombUI").transform.localPosition.x);
    }

    [Fact]
    public void HPWarningAtThirtyPercent()
    {
        Enter();
        Run("frames 150");
        // a bite on contact, then one each second (10 hp)
        Run("contact " + Ref(Alive()[0]) + " Player", "frames 310");
        Assert.Equal(40, PlayerMgr.Instance.cur_hp);
        Assert.False(Active("SurvivalPlayerItemUI/HPWarning"));
        Run("frames 60");
        Assert.Equal(30, PlayerMgr.Instance.cur_hp);
        // The warning stays hidden at 40 HP and shows once HP reaches 30.
        Assert.True(Active("SurvivalPlayerItemUI/HPWarning"));
    }

    [Fact]
    public void PauseResumeAndLobby()
    {
        Enter();
        Run("frames 100", "send SurvivalPlayerItemUI Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("SurvivalPlayerItemUI/PausePopup"));
        // Escape closes the pause pop-up and sets the time scale back to 1.
        Run("key Escape", "frames 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("SurvivalPlayerItemUI/PausePopup"));
        // The button needs both its down and up messages before the lobby loads.
        Run("key Escape", "frames 1", "send SurvivalPlayerItemUI LobbyBtnDown", "send SurvivalPlayerItemUI LobbyBtnUp", "frames 1");
        Assert.Equal("[scene] LobbyScene loaded", Log.Last(l => l.StartsWith("[scene]")));
        Assert.Equal(1f, Time.timeScale);
        // a later run starts after its intro
        Run("send LobbyUI SurvivalStart", "frames 100");
        Assert.True(SurvivalMgr.Instance.isGameStart);
    }

    [Fact]
    public void DeathShowsResultThenReplayAndLobby()
    {
        Enter();
        Run("frames 150");
        GameObject[] zs = Alive();
        Shoot(zs[0]);
        Shoot(zs[1]);
        // Two kills, then death by the third zombie, so the result shows 2 and sets it as the new
        // best.
        Die(Ref(zs[2]));
        Assert.True(PlayerMgr.Instance.isDeath);
        Assert.True(Active("SurvivalResultPop"));
        Assert.Equal("2", Txt("SurvivalResultPop/ZombieKillTxt").text);
        Assert.True(Active("SurvivalResultPop/ScoreNewBest"));
        Assert.Equal(2, PlayerPrefs.GetInt("UserSurvivalBestKillCnt"));
        // The first death opens the welcome-survival state.
        Assert.Equal((int)ClassUserWelcomeSurvivalState.OPEN, DataUserInfoMgr.Instance.UserWelcomeSurvivalState);
        Assert.True(DataUserInfoMgr.Instance.isWelcomeSurvival);
        Assert.Contains("[helper] ranking best 2", Log);
        Assert.Contains("[helper] FA Play_Ranking Play=2", Log);

        Run("send SurvivalResultPop ReplayBtnDown", "send SurvivalResultPop ReplayBtnUp", "frames 1");
        Assert.Equal(2, Log.Count(l => l == "[scene] SurvivalScene loaded"));
        // Replaying reloads the scene, and the kill count starts from 0.
        Assert.Equal(0, Kills);
        Assert.False(Active("SurvivalResultPop"));
        Run("frames 150");
        Assert.Contains("[helper] FA Start_Ranking Count=2", Log);
        // The first-start ranking event is logged once only, while the start count reaches 2.
        Assert.Single(Log, "[helper] FB Start_Ranking_First");
        Shoot(Alive()[0]);
        Die(Ref(Alive()[0]));
        Assert.Equal("1", Txt("SurvivalResultPop/ZombieKillTxt").text);

        Run("send SurvivalResultPop LobbyBtnDown", "send SurvivalResultPop LobbyBtnUp", "frames 1");
        Assert.Equal("[scene] LobbyScene loaded", Log.Last(l => l.StartsWith("[scene]")));
    }

    // best, kills -> new best mark, gauge fill, stored best, old-best marker x, ReviewBestCount
    [Theory]
    [InlineData(0, 0, true, 1f, 0, -231f, 0)]
    [InlineData(5, 8, true, 1f, 8, 35f, 1)]
    [InlineData(8, 5, false, 0.62f, 8, 199f, 0)]
    [InlineData(5, 5, false, 1f, 5, 199f, 0)]
    public void BestRecordBranches(int best, int kills, bool newBest, float fill, int stored, float bestX, int review)
    {
        Enter();
        // The best and the kill count are set just after entry, before the round's frames run, so
        // the result uses these values.
        PlayerPrefs.SetInt("UserSurvivalBestKillCnt", best);
        DataMgr.Instance.SurvivalZombiekillCount = kills;
        Run("frames 100", "send Player PlayerDamage 1000", "frames 1");
        Assert.Equal(newBest, Active("SurvivalResultPop/ScoreNewBest"));
        Assert.Equal(fill, Find("SurvivalResultPop/ScoreGauge").GetComponent<Image>().fillAmount, 3);
        Assert.Equal(stored, PlayerPrefs.GetInt("UserSurvivalBestKillCnt"));
        // With a best of 0 there is nothing to mark, so the marker's x is checked only when best >
        // 0.
        if (best > 0) Assert.Equal(bestX, Find("SurvivalResultPop/ScoreBest").transform.localPosition.x);
        Assert.Equal(review, PlayerPrefs.GetInt("ReviewBestCount", 0));
        // The player marker's x is −271 + 504 × fill; for example a fill of 0.62 gives 41.48. At a
        // fill of 0.08 or less it stays at −233.
        Assert.Equal(fill > 0.08f ? -271f + 504f * fill : -233f, Find("SurvivalResultPop/PlayerObj").transform.localPosition.x, 2);
        Assert.Equal(newBest ? 1 : 0, Log.Count(l => l.StartsWith("[helper] ranking best")));
    }
}
