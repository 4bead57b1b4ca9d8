/*
 * xUnit tests for the lobby scene: daily login bonus, achievements, shop and paid products, reward
 * ads, skin and weapon selection, upgrade guides, ad prompts and the return from a run. Each test
 * starts the lobby through Lobby, then drives it with Run command strings or direct calls on
 * singletons. Results are read back from three places: the DataUserInfoMgr user state, the active
 * flags and texts of objects found by spec, and the shared Log lines. Yesterday writes a saved
 * connect file so that the next scene load sees a visit on the previous day.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test begins with Lobby, and Lobby(false) leaves the daily popup open, so checks on the
/// shop, ads and achievements run against a user who has already taken the day-1 bonus.
/// </summary>
public class LobbyTests : HostTest
{
    /// <summary>
    /// Each access reads the current singleton, so values set by scene code between Run calls are
    /// seen as they are when asserted.
    /// </summary>
    static DataUserInfoMgr U => DataUserInfoMgr.Instance;

    // new user; takes the daily bonus
    void Lobby(bool takeDaily = true)
    {
        Start("LobbyScene");
        Run("frames 2");
        if (takeDaily) Run("send DailyPop OnClickOk");
    }

    /// <summary>
    /// activeSelf is the object's own flag, so On can report true for an object whose parent is
    /// inactive.
    /// </summary>
    static bool On(string spec) => Find(spec).activeSelf;
    static string Txt(string spec) => Find(spec).GetComponent<Text>().text;
    /// <summary>
    /// The scroll tests compare this value against multiples of 207, the per-card step asserted
    /// after a single right arrow.
    /// </summary>
    static float X => Find("Scroll_Weapon/content").transform.localPosition.x;

    /// <summary>
    /// Hands the product id and a fixed receipt string straight to the helper's test delivery hook,
    /// so no store purchase flow runs.
    /// </summary>
    void Pay(string product) => TORREREN_AppHelper.Instance.DeliverPaidProductForTest(new Product(product, "receipt"));

    // last visit yesterday: the next lobby opens `day`
    void Yesterday(int day, int firstWeek)
    {
        // ConnectTime is set one day back, so the next lobby load treats this as a consecutive
        // visit and opens `day` with the given FirstWeek flag.
        var data = new Dictionary<string, object> { ["FirstWeek"] = firstWeek, ["Halloween"] = 0, ["ConnectDay"] = day, ["ConnectTime"] = DateTime.Now.AddDays(-1) };
#pragma warning disable SYSLIB0011
        // The BinaryFormatter obsolescence warning is suppressed only around this write; the file
        // is overwritten in DataDir, and the streak test writes it between the first lobby and the
        // reload.
        using (var f = File.Create(Path.Combine(DataDir, "ConnectSaveData.bytes"))) new BinaryFormatter().Serialize(f, data);
#pragma warning restore SYSLIB0011
    }

    [Fact]
    public void DailyBonus_OpensOnDay1_OkPaysSubWeaponAndNotAgainSameDay()
    {
        Lobby(false);
        // Day 1 shows dayObject_0 in state2 and dayObject_1 in state3, and dayObject_5 is hidden
        // while the first-week row is shown.
        Assert.True(On("DailyPop") && On("dayObject_0/state2") && On("dayObject_1/state3"));
        Assert.True(On("firstWeek_0") && !On("dayObject_5"));
        Run("send DailyPop OnClickOk");
        // Day 1 credits sub weapon "1", which reaches a count of 13; reloading the scene on the
        // same day must not open the popup again.
        Assert.True(!On("DailyPop") && U.UserSubWeaponCntList["1"] == 13);
        Run("load LobbyScene", "frames 2");
        Assert.False(On("DailyPop"));
    }

    [Fact]
    public void Achievements_RowPerGroup_KillAchievementMarkedAndClaimedOnce()
    {
        Lobby();
        Assert.False(On("LobbyUI/AchieveNotice"));
        Run("send AchieveOpenBtn OnClick");
        // One row per achievement group gives 9 rows; row #0 is the kill achievement, which starts
        // at 0/10 with its Disable overlay on.
        Assert.Equal(9, Find("AchievePop/Scroll_Item/content").transform.childCount);
        Assert.True(Txt("list(Clone)/AchieveCountTxt#0") == "0/10" && On("list(Clone)/Disable#0"));
        // Ten kill reports fill 0/10, so after the reload the notice is on and the row is
        // claimable.
        for (int i = 0; i < 10; i++) Run("send DataMgr SetZombieKillCnt");
        Run("send AchievePop CloseUp", "load LobbyScene", "frames 2");
        Assert.True(On("LobbyUI/AchieveNotice"));
        Run("send AchieveOpenBtn OnClick");
        Assert.False(On("list(Clone)/Disable#0"));
        // The claim button is pressed twice, but coins reach only 100 and the log line appears
        // once, so the second press pays nothing; the row then moves on to its next goal.
        Run("send list(Clone)/GetBtn#0 OnPointerUp", "send list(Clone)/GetBtn#0 OnPointerUp");
        Assert.Equal((100, "100"), (U.UserCoin, Txt("LobbyUI/UserCoinTxt")));
        Assert.Equal("Kill 50 zombies", Txt("list(Clone)/TitleTxt#0"));
        Assert.Equal(1, PlayerPrefs.GetInt("UserAchivementLv_1"));
        Assert.Single(Log, "[helper] FB Click_achievement_reward AchievementID=1");
    }

    [Fact]
    public void ShopBuyGold_TurnsGemsIntoCoins()
    {
        Lobby();
        Pay("zombie.50dia.aos");
        Assert.Equal("50", Txt("LobbyUI/UserGemTxt"));
        Run("send DataMgr ShopBuyGold 11");
        // 50 gems become 40, so ShopBuyGold 11 costs 10 gems for 1000 coins; the label shows the
        // value with a thousands separator.
        Assert.Equal((40, 1000), (U.UserGem, U.UserCoin));
        Assert.Equal("1,000", Txt("LobbyUI/UserCoinTxt"));
        Assert.Contains("[helper] store finish zombie.50dia.aos", Log);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ShopBuyPackage_GivesSkinAndWeapon(bool tabOpen)
    {
        Lobby();
        if (tabOpen) Run("send WeaponTabBtn OnClick");
        Pay("zombie.550dia.aos");
        Run("send DataMgr ShopBuyPackage 21");
        // The package adds skin "8" and weapon "9" and leaves 300 gems; with the weapon tab open,
        // card Weapon8 must unlock at once.
        Assert.Equal((300, 1, 1), (U.UserGem, U.UserSkinList["8"], U.UserWeaponList["9"]));
        if (tabOpen) Assert.False(On("Weapon8/LockObj"));
    }

    [Fact]
    public void RewardAd_Weapon_UnlocksThatWeapon()
    {
        Lobby();
        Run("send WeaponTabBtn OnClick");
        Assert.True(On("Weapon4/LockObj"));
        // Weapon cards are numbered id minus one across these tests (id 5 on Weapon4, id 2 on
        // Weapon1, WeaponCheck(7) on Weapon6).
        Run("send DataMgr ShowRewardAds weapon 5");
        Assert.Equal(1, U.UserWeaponList["5"]);
        // The ad weapon also becomes the one in use, which moves UseObj off Weapon0, and its
        // type-10 achievement counter rises to 1.
        Assert.True(!On("Weapon4/LockObj") && On("Weapon4/UseObj") && !On("Weapon0/UseObj"));
        Assert.Equal(1, PlayerPrefs.GetInt("UserAchivementTypeCount_10_5"));
        Assert.Contains("[helper] FB Complete_weapon", Log);
    }

    [Fact]
    public void RewardAd_Magnet_SetsMagnet()
    {
        Lobby();
        Run("send DataMgr ShowRewardAds magnet 0");
        Assert.True(U.UserMagnet == 1 && On("LobbyUI/MagnetItem"));
    }

    [Fact]
    public void RewardAd_Character_UnlocksSkin()
    {
        Lobby();
        Run("send DataMgr ShowRewardAds character 16");
        // Skin cards use the skin id directly, so skin 16 is card Skin16, and the type-7
        // achievement counter for it rises to 1.
        Assert.True(U.UserSkinList["16"] == 1 && !On("Skin16/Lock"));
        Assert.Equal(1, PlayerPrefs.GetInt("UserAchivementTypeCount_7_16"));
    }

    [Fact]
    public void RewardAd_WeaponUpgrade_RaisesGradeAndClearsGuide()
    {
        Lobby();
        // The guide is set first so that its reset to -1 by the upgrade can be seen.
        U.UpgradeGuideWeapon = 1;
        Run("send WeaponTabBtn OnClick");
        Run("send DataMgr ShowRewardAds weapon_upgrade 1");
        Assert.Equal((2, "Lv.2", -1), (U.UserWeaponUpgradeList["1"], Txt("Weapon0/GradeTxt"), U.UpgradeGuideWeapon));
    }

    [Fact]
    public void RewardAd_Special_PlaysOfferedLoadoutOnce()
    {
        Lobby();
        Run("send DataMgr ShowRewardAds special 0");
        Assert.True(U.isUserSpecial);
        // UserSkin and UserWeaponId hold the offered 16 and 17, while the Use fields stay at 0 and
        // 1; the magnet and DayState are also set before the game scene loads on the next frame.
        Assert.Equal((16, 17, 0, 1), (U.UserSkin, U.UserWeaponId, U.UserUseSkin, U.UserUseWeaponId));
        Assert.Equal((1, 1), (U.UserMagnet, DataMgr.Instance.DayState));
        Run("frames 1");
        Assert.Contains("[scene] GameScene loaded", Log);
    }

    [Fact]
    public void Restore_AnswersUnpaid_ChangesNothing()
    {
        Lobby();
        Run("send DataMgr IOS_Restore_NonConsumable");
        Assert.Contains("[helper] store restore: nothing paid", Log);
        // A restore with nothing paid must leave no-ads, gems and coins at zero.
        Assert.Equal((0, 0, 0), (U.UserNoAds, U.UserGem, U.UserCoin));
    }

    [Fact]
    public void PaidNoAds_And_LimitedPackage_AreDelivered()
    {
        Lobby();
        // The settings panel is moved to 500 so that delivering no-ads can be seen resetting it to
        // zero.
        Find("SettingPopPos").transform.localPosition = new Vector3(500, 0, 0);
        Pay("zombie.noads.aos");
        Assert.Equal((1, Vector3.zero), (U.UserNoAds, Find("SettingPopPos").transform.localPosition));
        Pay("zombie.limit_1.aos");
        Assert.Equal((2, 3, 50, 1000), (U.UserSkin, U.UserWeaponId, U.UserGem, U.UserCoin));
        // Both entries are flags, so the bitwise and is 1 only when both are 1.
        Assert.Equal(1, U.UserSkinList["2"] & U.UserWeaponList["3"]);
        Assert.Contains("[helper] store finish zombie.limit_1.aos", Log);
    }

    [Fact]
    public void SkinSelect_ViewButtonsInfoAndArrows()
    {
        Lobby();
        var ps = PlayerSelect.Instance;
        Assert.False(On("UseBtn") || On("BuyBtn"));
        Assert.True(On("Skin1/Lock") && !On("Skin0/Lock"));
        // The first right arrow lands on skin 1, which is locked and costs 300; CostIcon1 shows
        // instead of CostIcon0, and BuyDisable is on.
        Run("send PlayerSelect SkinRightMoveUp", "frames 20");
        Assert.Equal((1, 1), (ps.nowPlayerIdx, ps.GetIndex_NowPlayer()));
        Assert.True(On("BuyBtn") && On("BuyDisable") && On("CostIcon1") && !On("CostIcon0"));
        Assert.Equal(("300", "HP +10"), (Txt("CostTxt"), Txt("OptionTxt0")));
        Run("send PlayerSelect SkinLeftMoveUp", "frames 20", "send PlayerSelect SkinLeftMoveUp", "frames 20");
        Assert.Equal(0, ps.GetIndex_NowPlayer());
        // hidden skin 17 (not owned): the right arrow stops at 16
        ps.InitView();
        // The content is moved 15 cards to the right (15 × 207 = 3105); the next arrow shows
        // CostIcon2, and the one after stops at index 16 because skin 17 is hidden while not
        // owned.
        Find("PlayerSelect/Scroll_Player/content").GetComponent<RectTransform>().anchoredPosition = new Vector2(-207 * 15, 0);
        Run("send PlayerSelect SkinRightMoveUp", "frames 20");
        Assert.True(On("CostIcon2"));
        Run("send PlayerSelect SkinRightMoveUp", "frames 20");
        Assert.Equal(16, ps.GetIndex_NowPlayer());
    }

    [Fact]
    public void WeaponSelect_ArrowsScrollSnapAndCheck()
    {
        Lobby();
        Run("send WeaponTabBtn OnClick");
        Assert.Equal(0, X);
        Assert.True(On("Weapon0/UseObj") && !On("Weapon0/LockObj") && On("Weapon1/LockObj"));
        Run("send WeaponTab SkinLeftMoveUp", "frames 20");
        Assert.Equal(0, X);
        // A 300-pixel drag pulls the content to 570 after three frames, beyond the first card.
        Run("touch 300 0", "frames 3");
        Assert.Equal(570, X, 2);
        Run("frames 1");  // past the first card: stops at the edge
        Assert.Equal(0, X);
        Run("send WeaponTab SkinRightMoveUp", "frames 20");
        Assert.Equal(-207, X, 2);
        Run("touch -30 0", "frames 120");
        // A short left drag with 120 frames to settle must come to rest beyond card 1 and within
        // 1% of a whole multiple of 207.
        Assert.True(X < -207 && Math.Abs(X / 207 - Math.Round(X / 207)) < 0.01, "snapped at " + X);
        // without weapon 18 index 14 is the last step
        Find("Scroll_Weapon/content").GetComponent<RectTransform>().anchoredPosition = new Vector2(-207 * 14, 0);
        Run("send WeaponTab SkinRightMoveUp", "frames 20");
        // At -207 × 14 = -2898 the right arrow is a no-op, so index 14 is the last card.
        Assert.Equal(-207 * 14, X, 2);
        WeaponSelect.Instance.WeaponCheck(7);
        Assert.True(On("Weapon6/UseObj") && !On("Weapon0/UseObj"));
    }

    // start: new item > upgrade guide > welcome survival > weapon in use; index 15+ gives -2898
    [Theory]
    [InlineData(true, 5, -1, false, -621)]
    [InlineData(true, -1, -1, false, -414)]
    [InlineData(false, 5, 7, false, -1035)]
    [InlineData(false, -1, -1, true, 0)]
    [InlineData(false, -1, 18, false, -2898)]
    public void WeaponSelect_StartIndex(bool newItem, int newWeapon, int guideWeapon, bool welcomeSurvival, float x)
    {
        Lobby();
        // Weapon 4 is in use; each case expects a multiple of -207, such as -621 = 3 × -207, and a
        // guide on weapon 18 is clamped to index 14 (-2898).
        U.UserWeaponId = 4;
        U.isNewItem = newItem; U.NewItemWeaponId = newWeapon; U.UpgradeGuideWeapon = guideWeapon; U.isWelcomeSurvival = welcomeSurvival;
        Run("send WeaponTabBtn OnClick");
        Assert.Equal(x, X, 2);
    }

    // first week days 6/7 give weapon 11 / skin 10, later weeks gems; day 7 wraps to 1
    [Theory]
    [InlineData(2, 0, 0, 10, null, null, 3, 0)]
    [InlineData(4, 0, 5, 0, null, null, 5, 0)]
    [InlineData(6, 0, 0, 0, "11", null, 7, 0)]
    [InlineData(7, 0, 0, 0, null, "10", 1, 1)]
    [InlineData(7, 1, 100, 0, null, null, 1, 1)]
    public void DailyStreak_RewardsWrapAndFirstWeek(int day, int firstWeek, int gems, int sub2, string weapon, string skin, int nextDay, int nextFirst)
    {
        Lobby();
        Yesterday(day, firstWeek);
        Run("load LobbyScene", "frames 2");
        Assert.True(On("DailyPop"));
        Assert.Equal(firstWeek == 0, On("firstWeek_1"));
        // In the first week, days 6 and 7 use the firstWeek_0 and firstWeek_1 cells; any other
        // case uses dayObject_(day-1), so day 4 checks dayObject_3.
        Assert.True(On((day > 5 && firstWeek == 0 ? "firstWeek_" + (day - 6) : "dayObject_" + (day - 1)) + "/state2"));
        Run("send DailyPop OnClickOk");
        Assert.Equal((gems, sub2), (U.UserGem, U.UserSubWeaponCntList["2"]));
        if (weapon != null) Assert.Equal(1, U.UserWeaponList[weapon]);
        if (skin != null) Assert.False(On("Skin" + skin + "/Lock"));
        var saved = Find("DailyPop").GetComponent<DailyPopup>().UserData;
        // After day 7 the saved state wraps to day 1 and sets FirstWeek to 1; otherwise the day
        // goes up by one.
        Assert.Equal((nextDay, nextFirst), ((int)saved["ConnectDay"], (int)saved["FirstWeek"]));
    }

    [Fact]
    public void Achievement_LevelsUpToMaxAndGuardsClaims()
    {
        Lobby();
        // Type-10 count 5 for id 1 feeds the gun-grade row #4, while the kill row #0 stays at
        // zero.
        PlayerPrefs.SetInt("UserAchivementTypeCount_10_1", 5);
        Run("send AchieveOpenBtn OnClick");
        var kill = Find("list(Clone)#0").GetComponent<Achieve_Item>();
        var gun = Find("list(Clone)#4").GetComponent<Achieve_Item>();
        kill.GetUp();
        Assert.Equal(0, U.UserCoin);
        Assert.False(On("list(Clone)/Icon9#4"));
        for (int i = 0; i < 4; i++) gun.GetUp();
        // Four GetUp calls on the gun row give 600 coins but stop at level 3, so the last call
        // pays nothing; a GetUp on the unmet kill row paid 0.
        Assert.Equal((600, 3), (U.UserCoin, PlayerPrefs.GetInt("UserAchivementLv_5")));
        Assert.Equal("Gun 1 grade 5", Txt("list(Clone)/TitleTxt#4"));
        Assert.True(On("list(Clone)/AchieveBtn1#4") && On("list(Clone)/Icon10#4"));
        Assert.False(On("list(Clone)/AchieveBtn0#4") || On("list(Clone)/Icon9#4"));  // claim button and level badge gone
    }

    // guide: 1 next gun, 2 gun grade, 3 hp, 4 speed, 5 short of coins, 0 none
    [Theory]
    [InlineData(1, 0, 1, 1, 1, 0, -1)]
    [InlineData(3, 0, 1, 1, 1, 5, -1)]
    [InlineData(3, 500, 1, 1, 1, 1, 2)]
    [InlineData(3, 300, 1, 1, 1, 3, -1)]
    [InlineData(2, 1000, 1, 1, 1, 2, 1)]
    [InlineData(4, 200, 2, 2, 2, 4, -1)]
    public void UpgradeGuide_Cases(int stage, int coins, int gun, int grade, int hpLv, int guide, int guideWeapon)
    {
        Lobby();
        PlayerPrefs.SetInt("GameStage", stage);
        U.UserCoin = coins; U.UserWeaponList[gun.ToString()] = 1; U.UserWeaponUpgradeList[gun.ToString()] = grade; U.UserHPLv = hpLv;
        // isFirstLobby is cleared so that the reload runs the guide check; for example, stage 3
        // with 500 coins gives guide 1 on weapon 2, and with 300 coins gives guide 3.
        U.isFirstLobby = false;
        Run("load LobbyScene", "frames 2");
        Assert.Equal((guide, guideWeapon), (U.UpgradeGuide, U.UpgradeGuideWeapon));
    }

    // the stage's row, only while neither its skin nor its weapon is owned
    [Theory]
    [InlineData(1, null, null, 1)]
    [InlineData(2, "3", null, 0)]
    [InlineData(101, null, null, 0)]
    public void LimitedShopId(int stage, string ownSkin, string ownWeapon, int id)
    {
        Lobby();
        PlayerPrefs.SetInt("GameStage", stage);
        if (ownSkin != null) U.UserSkinList[ownSkin] = 1;
        if (ownWeapon != null) U.UserWeaponList[ownWeapon] = 1;
        Run("send DataMgr CheckLimitedShopId");
        // The answer is read from the last log line, so nothing may log after CheckLimitedShopId;
        // owning skin 3 at stage 2, or being at stage 101, gives 0.
        Assert.Equal("CheckLimitedShopId returned " + id, Log.Last());
    }

    [Fact]
    public void MoreGameAndReview_PromptAfterEnoughCounts()
    {
        Lobby();
        var shown = Enumerable.Range(0, 7).Select(_ => DataMgr.Instance.ShowMoreGame()).ToArray();
        // Only the sixth of seven calls prompts, and the popup is logged once.
        Assert.Equal(new[] { false, false, false, false, false, true, false }, shown);
        Assert.Single(Log, "[helper] more-game popup");
        PlayerPrefs.SetInt("ReviewCount", 2);
        // ReviewCount 2 alone does not prompt; with ReviewBestCount 1 set as well, the review is
        // shown.
        Assert.False(DataMgr.Instance.ShowReview());
        PlayerPrefs.SetInt("ReviewBestCount", 1);
        Assert.True(DataMgr.Instance.ShowReview());
    }

    // interstitial 1 s later when no-ads is off and plays >= ad_config_interad (3)
    [Theory]
    [InlineData(0, 3, true)]
    [InlineData(0, 2, false)]
    [InlineData(1, 3, false)]
    public void Interstitial_AfterEnoughPlays(int noAds, int plays, bool shown)
    {
        Lobby();
        Run("send LobbyUI GameStart", "frames 1");
        U.UserNoAds = noAds;
        PlayerPrefs.SetInt("AdsPlayCount", plays);
        DataMgr.Instance.ShowInterstitialAdsCheck();
        // The AdsLoad cover appears at once when an ad is due; 70 frames later it is gone, and the
        // count resets to 0 only if the ad was shown.
        Assert.Equal(shown, On("AdsLoad"));
        Run("frames 70");
        Assert.Equal(shown, Log.Contains("[helper] interstitial ad shown"));
        Assert.False(On("AdsLoad"));
        Assert.Equal(shown ? 0 : plays, PlayerPrefs.GetInt("AdsPlayCount"));
    }

    [Theory]
    [InlineData(true, 0, "[helper] banner shown")]
    [InlineData(true, 1, null)]
    [InlineData(false, 1, "[helper] banner hidden")]
    public void BannerOnPause_HiddenForNoAds(bool show, int noAds, string line)
    {
        Lobby();
        U.UserNoAds = noAds;
        DataMgr.Instance.ShowInterstitialBannerAds(show);
        // LastOrDefault gives null when no banner line was logged, which is the expected result
        // for show with no-ads on.
        Assert.Equal(line, Log.LastOrDefault(l => l.Contains("banner")));
    }

    // skin 1 (300), weapon 2 (500), its grade 2 (800); refused while short
    [Fact]
    public void SkinAndWeapon_BuyUseUpgrade_PlayUsesThem()
    {
        Lobby();
        // The first buy is refused because the user has no coins; 1600 = 300 + 500 + 800 covers
        // the skin, the weapon and one upgrade, so the second upgrade is refused at 0 coins and
        // the grade stays at 2.
        Run("send PlayerSelect SkinRightMoveUp", "frames 20", "send PlayerSelect SkinBuy");
        Assert.True(On("Skin1/Lock"));
        U.UserCoin = 1600;
        Run("send PlayerSelect SkinBuy", "send PlayerSelect SkinUse", "send WeaponTabBtn OnClick");
        Run("send Weapon1 WeaponBuy", "send Weapon1 WeaponUpgrade", "send Weapon1 WeaponUpgrade");
        Assert.True(!On("Skin1/Lock") && !On("UseBtn") && On("Weapon1/UseObj") && !On("Weapon0/UseObj"));
        Assert.Equal((1, 2, 2, 0, "Lv.2"), (U.UserSkin, U.UserWeaponId, U.UserWeaponUpgradeList["2"], U.UserCoin, Txt("Weapon1/GradeTxt")));
        Run("send Weapon0 WeaponUse", "send LobbyUI GameStart");
        // After Weapon0 is put back in use, GameStart sets play mode and DayState 1, and shows the
        // W001 sprite in the top weapon image.
        Assert.Equal(("play", 1, 1, "12", "W001"), (DataMgr.Instance.GameMode, DataMgr.Instance.DayState, U.Log_Play_Cont_PlayMode,
            DataMgr.Instance.GetPlayerWeaponGradeData(1), Find("TopWeaponImg").GetComponent<Image>().sprite.name));
        Run("frames 1");
        Assert.Contains("[scene] GameScene loaded", Log);
    }

    [Fact]
    public void BackFromRun_NewItemMarkAndUpgradeNoti()
    {
        Lobby();
        Assert.False(On("UpgradeNoti"));
        PlayerPrefs.SetInt("GameStage", 2);
        U.UserCoin = 500;
        // One run at stage 2 followed by the return marks skin 1 and weapon 2 as new items, and
        // the 500 coins make the upgrade notice show.
        Run("send LobbyUI GameStart", "frames 1", "send GameMgr Lobby", "frames 2");
        Assert.True(On("NewItemNotice") && On("UpgradeNoti"));
        Assert.Equal((1, 2, 1), (U.NewItemSkinId, U.NewItemWeaponId, PlayerSelect.Instance.nowPlayerIdx));
        Run("send UpgradeNoti UpgradeNotiClose");
        Assert.False(On("UpgradeNoti"));
    }
}
