/*
 * Drives the WelcomeScene: choosing and saving the joystick layout, showing the starter set after
 * a delay, the game start that loads GameScene with the starter loadout, the sound option, and how
 * the chosen layout and coin count appear on the game HUD. Each test starts the scene, writes any
 * preferences before the first frame, and then reads scene objects, AudioSource state, PlayerPrefs
 * and the data singletons.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// WelcomeScene: joystick layout, starter set, game start, sound option.
public class WelcomeTests : HostTest
{
    void AssertJoyStick(int shown, string saved)
    {
        // Exactly one of the three buttons is active; left maps to 0, free to 1 and right to 2.
        for (int i = 0; i < 3; i++) Assert.Equal(i == shown, Find("JoyStickBtn" + i).activeSelf);
        Assert.Equal(saved, PlayerPrefs.GetString("UserOptionJoyStick"));
    }

    [Fact]
    public void JoyStickClickShowsButtonAndSavesLayout()
    {
        Start("WelcomeScene");
        Run("frames 1", "send WelcomeMgr JoyStickClick left");
        AssertJoyStick(0, "left");
        Run("send WelcomeMgr JoyStickClick right");
        AssertJoyStick(2, "right");
        Run("send WelcomeMgr JoyStickClick sideways");
        // An unknown layout name falls back to free.
        AssertJoyStick(1, "free");
    }

    [Fact]
    public void StartShowsStoredLayout()
    {
        Start("WelcomeScene");
        // The preference is written before the first frame, so the scene's start shows it.
        PlayerPrefs.SetString("UserOptionJoyStick", "right");
        Run("frames 1");
        AssertJoyStick(2, "right");
    }

    [Fact]
    public void StarterSetShowsAfterDelay()
    {
        Start("WelcomeScene");
        Run("frames 60");
        // The starter set appears between frame 60 and frame 70.
        Assert.False(Find("SelectObj").activeSelf);
        Run("frames 10");
        Assert.True(Find("SelectObj").activeSelf);
        Assert.True(Find("SelectEff").activeSelf);
        Assert.False(Find("SelectAnimObj").activeSelf);
        Assert.Equal("P000", Find("SelectImg").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void GameStartLoadsDayOneWithStarterLoadout()
    {
        Start("WelcomeScene");
        Run("frames 1", "send WelcomeMgr GameStart");
        // The start button is disabled at once, before the next scene loads.
        Assert.False(Find("PlayModeStartBtn").GetComponent<Button>().enabled);
        // The second AudioSource is the one that plays effects.
        Assert.Equal("start", Find("SoundMgr").GetComponents<AudioSource>()[1].LastPlayed);
        Run("frames 1");
        Assert.Contains("[scene] GameScene loaded", Log);
        Assert.Contains("[helper] FB Start_Stage Count=1", Log);
        DataMgr d = DataMgr.Instance;
        DataUserInfoMgr u = DataUserInfoMgr.Instance;
        Assert.Equal((0, 1), (u.UserSkin, u.UserWeaponId));
        Assert.Equal(("play", 1), (d.GameMode, d.DayState));
        Assert.Equal("P000", d.GetPlayerCharacterSkinData(0));
        Assert.Equal(new[] { "W001", "B001" }, new[] { d.GetPlayerWeaponData(0), d.GetPlayerWeaponData(1) });
        // The starter weapon's four grade values, read by index.
        Assert.Equal(new[] { "1", "10", "6", "0.3" }, Enumerable.Range(0, 4).Select(d.GetPlayerWeaponGradeData));
        Assert.Equal(new[] { "100", "3", "0" }, Enumerable.Range(0, 3).Select(d.GetPlayerCharacterData));
        Assert.Equal("60", d.GetPlayerSubWeaponData(1, 0));
        Assert.Equal(60, u.UserSubWeaponPower);
    }

    // DataMgr가 새 유저의 사운드를 켠다; "on"이 아니면 효과음은 건너뛰고 배경음은 음소거
    [Theory]
    [InlineData(null, 1)]
    [InlineData("off", 0)]
    public void SoundOptionPlaysOrSkipsEffects(string option, int played)
    {
        Start("WelcomeScene");
        if (option != null) PlayerPrefs.SetString("UserOptionSound", option);
        Run("frames 1", "send WelcomeMgr GameStart");
        AudioSource[] src = Find("SoundMgr").GetComponents<AudioSource>();
        Assert.Equal(played, src[1].PlayedCount);
        // The first AudioSource, the background music, is muted only when the effect was skipped.
        Assert.Equal(played == 0, src[0].mute);
        Assert.Equal(option ?? "on", PlayerPrefs.GetString("UserOptionSound"));
    }

    // 고른 조이스틱 배치와 코인(Crypt_Int를 거친 "#,###")이 게임 HUD에 보인다
    [Fact]
    public void HudShowsLayoutAndCoins()
    {
        Start("WelcomeScene");
        Run("frames 1", "send WelcomeMgr JoyStickClick right", "send DataMgr SetDataUserCoin 1500",
            "send WelcomeMgr GameStart", "frames 2");
        // The right layout places the game HUD joystick at x 210.
        Assert.Equal(210f, Find("JoyStickUI").transform.localPosition.x);
        Assert.Equal("1,500", Find("UserCoinTxt").GetComponent<Text>().text);
    }
}
