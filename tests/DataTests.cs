/*
 * Checks two things. CSVReader.Read gives each cell a typed value (int, float or string). The
 * welcome scene sets up a new user with fixed starter tables, and keeps saved changes across a
 * second start. Scenes and frames are driven through HostTest's Start and Run command strings.
 */
using UnityEngine;
using Xunit;

// CSVReader typing and DataUserInfoMgr's new user, save and load.
public class DataTests : HostTest
{
    /// <summary>
    /// Assert.IsType demands the exact runtime type, so a boxed 10 read as double or int would fail
    /// the float case even where Assert.Equal might look close.
    /// </summary>
    [Theory]
    [InlineData("weapon", 0, "gun_id", 1)]
    [InlineData("weapon", 0, "fire_speed", 10f)]
    [InlineData("weapon", 0, "gun_resource_name", "W001")]
    public void CsvValuesAreTyped(string file, int row, string column, object expected)
    {
        object v = CSVReader.Read(file)[row][column];
        Assert.IsType(expected.GetType(), v);
        Assert.Equal(expected, v);
    }

    [Fact]
    public void NewUserGetsStarterSetAndTableKeys()
    {
        Start("WelcomeScene");
        Run("frames 1");
        DataUserInfoMgr u = DataUserInfoMgr.Instance;
        // The skin table holds 18 keys counted from "0"; only skin "0" is owned (1) and the last,
        // "17", is not (0).
        Assert.Equal(18, u.UserSkinList.Count);
        Assert.Equal(1, u.UserSkinList["0"]);
        Assert.Equal(0, u.UserSkinList["17"]);
        // Weapon keys run from "1" to "18": the first is owned, the last is not, and every weapon
        // starts at upgrade level 1.
        Assert.Equal(18, u.UserWeaponList.Count);
        Assert.Equal((1, 0), (u.UserWeaponList["1"], u.UserWeaponList["18"]));
        Assert.All(u.UserWeaponUpgradeList.Values, g => Assert.Equal(1, g));
        // A new user starts with 3 of sub-weapon 1 and none of 2 or 3; later tests lean on this
        // count of 3.
        Assert.Equal((3, 0, 0), (u.UserSubWeaponCntList["1"], u.UserSubWeaponCntList["2"], u.UserSubWeaponCntList["3"]));
        Assert.Equal((0, 0, 1, 1), (u.UserCoin, u.UserGem, u.UserHPLv, u.UserSubWeaponId));
        Assert.Equal((-1, -1, -1), (u.NewItemSkinId, u.NewItemWeaponId, u.UpgradeGuideWeapon));
        Assert.Equal((1, 3, false), (u.ad_config_active, u.ad_config_interad, u.isXmas));
    }

    [Fact]
    public void SecondStartFindsSavedUser()
    {
        Start("WelcomeScene");
        // One frame lets the scene's managers start before DataMgr.SetDataUserCoin is sent the
        // argument 500.
        Run("frames 1", "send DataMgr SetDataUserCoin 500");
        DataUserInfoMgr u = DataUserInfoMgr.Instance;
        u.UserSkin = 3;
        u.UserWeaponId = 2;
        u.UserWeaponList["2"] = 1;
        u.UserWeaponUpgradeList["2"] = 4;
        u.isFirstLobby = false;
        // Saving happens only through this message; the direct field changes above reach the store
        // only here.
        Run("send DataUserInfoMgr SaveUserDataClient");

        // The second Start loads the scene again against the same stored data, so the values are
        // read back from the save.
        Start("WelcomeScene");
        u = DataUserInfoMgr.Instance;
        Assert.Equal((500, 3, 2), (u.UserCoin, u.UserSkin, u.UserWeaponId));
        Assert.Equal((1, 4), (u.UserWeaponList["2"], u.UserWeaponUpgradeList["2"]));
        Assert.Equal(18, u.UserSkinList.Count);
        // The test expects isFirstLobby back as true even though it was set to false before
        // saving.
        Assert.True(u.isFirstLobby);
    }
}
