/*
 * Drives the lobby's top bar and start buttons. Start refreshes the coin and gem text, the
 * notices, the magnet marker, the weapon picture and the Halloween rewards, and opens the daily
 * popup when it is due. Other lobby screens call the public refresh methods after they change
 * DataUserInfoMgr values. GameStart and SurvivalStart both go through PlayDataSet, which copies
 * the saved skin, weapon, sub weapon and levels into DataMgr before the next scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// LobbyScene - 로비 상단 UI (코인/젬, 알림 표시, 자석, 무기 이미지), 플레이/서바이벌 시작
/// </summary>
public class LobbyUI : MonoBehaviour
{
    public static LobbyUI Instance = null;

    [SerializeField] private Text UserCoinTxt;
    [SerializeField] private Text UserGemTxt;
    [SerializeField] private GameObject AchieveNotice;      // 받을 수 있는 업적 알림
    [SerializeField] private GameObject NewItemNotice;      // 새 아이템 알림
    [SerializeField] private GameObject MagnetItem;         // 자석 사용 표시
    [SerializeField] private Image TopWeaponImg;            // 상단 무기 이미지
    [SerializeField] private DailyPopup DailyPop;           // 출석 보너스
    [SerializeField] private GameObject UpgradeNoti;        // 업그레이드 안내 (UpgradeNoti)

    public Transform SettingPopPos;
    public GameObject HolloweenWeapon;
    public GameObject HolloweenSkin;
    public GameObject HolloweenSkinDot;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // 플레이 후 돌아온 로비: 새 아이템, 업그레이드 안내 (1~4) 확인 후 스킨 화면을 다시 맞춤
        if (!DataUserInfoMgr.Instance.isFirstLobby)
        {
            DataMgr.Instance.NewItemOpenChk();
            DataMgr.Instance.UpgradeGuideChk();
            // For example, an UpgradeGuide of 3 shows the notice, while 0 or 5 hides it.
            UpgradeNoti.SetActive(DataUserInfoMgr.Instance.UpgradeGuide > 0 && DataUserInfoMgr.Instance.UpgradeGuide < 5);
            PlayerSelect.Instance.InitView();
        }

        GoldUpdate();
        GemUpdate();
        SubMenuUpdate();
        MagnetItemCheck();
        TopWeaponImgChange(DataUserInfoMgr.Instance.UserWeaponId);

        // 출석 보상으로 받은 할로윈 무기(18)/스킨(17)만 보임
        HolloweenWeapon.SetActive(DataUserInfoMgr.Instance.UserWeaponList["18"] == 1);
        // Both this and the weapon line above index by key, so the weapon table must hold gun_id
        // 18 and the skin table skin_id 17, or the indexer throws and the rest of Start is
        // skipped.
        HolloweenSkin.SetActive(DataUserInfoMgr.Instance.UserSkinList["17"] == 1);

        int day;
        if (DailyPop.IsOpen(out day))
        {
            DailyPop.DailyOpen(day);
        }
    }

    public void GoldUpdate()
    {
        UserCoinTxt.text = MoneyText(DataUserInfoMgr.Instance.UserCoin);
    }

    public void GemUpdate()
    {
        UserGemTxt.text = MoneyText(DataUserInfoMgr.Instance.UserGem);
    }

    // "#,###" 은 0 을 빈 문자열로 출력하므로 0 은 따로 처리
    public static string MoneyText(int value)
    {
        if (value == 0)
            return "0";

        AppDefine.Crypt_Int num = new AppDefine.Crypt_Int();
        num.Number = value;
        // With the separator, 1234567 becomes "1,234,567".
        return string.Format("{0:#,###}", num.Number);
    }

    // type 1 젬, 2 코인으로 지불
    public void BuyItemGoldUpdate(int price, int type)
    {
        // Nothing here checks the balance; callers such as PlayerSelect.SkinBuy check first. Any
        // other type value changes nothing but still refreshes both texts, and this method does
        // not write the save file.
        if (type == 1)
            DataUserInfoMgr.Instance.UserGem = DataUserInfoMgr.Instance.UserGem - price;
        else if (type == 2)
            DataUserInfoMgr.Instance.UserCoin = DataUserInfoMgr.Instance.UserCoin - price;

        GoldUpdate();
        GemUpdate();
    }

    public void SubMenuUpdate()
    {
        AchieveNotice.SetActive(AchieveClaimCheck());
        NewItemNotice.SetActive(DataUserInfoMgr.Instance.NewItemSkinId > -1 || DataUserInfoMgr.Instance.NewItemWeaponId > -1);
    }

    // 그룹마다 아직 받지 않은 첫 단계가 목표에 도달했는지 (Achieve_Item 과 같은 기준)
    private bool AchieveClaimCheck()
    {
        // Each row is split on commas: column 0 names its claimed flag, columns 4 and 5 name its
        // progress count, and column 6 is the goal, which int.Parse needs to be a whole number.
        foreach (KeyValuePair<string, List<string>> Data in DataMgr.Instance.AchievementData)
        {
            foreach (string row in Data.Value)
            {
                string[] textData = row.Split(',');
                if (PlayerPrefs.GetInt(string.Format("UserAchivement_{0}", textData[0]), 0) < 1)
                {
                    if (PlayerPrefs.GetInt(string.Format("UserAchivementTypeCount_{0}_{1}", textData[4], textData[5]), 0) >= int.Parse(textData[6]))
                        return true;
                    // Only the first unclaimed row of a group is checked. For example, with row A
                    // claimed and row B at goal 10, a count of 12 returns true, while a count of 9
                    // moves on to the next group.
                    break;
                }
            }
        }
        return false;
    }

    public void AchieveNoticeHide()
    {
        AchieveNotice.SetActive(false);
    }

    public void MagnetItemCheck()
    {
        MagnetItem.SetActive(DataUserInfoMgr.Instance.UserMagnet == 1);
    }

    public void TopWeaponImgChange(int weapon_id)
    {
        TopWeaponImg.sprite = GetSprite(DataMgr.Instance.GetWeaponResourceName(weapon_id));
    }

    private static Sprite[] LobbySprites;

    // 로비 스프라이트 (PlayerSelect 도 사용)
    public static Sprite GetSprite(string sprite_name)
    {
        if (LobbySprites == null)
            LobbySprites = Resources.LoadAll<Sprite>("Atlases/Lobby");
        // The atlas loads once and stays cached in the static field across scenes; a name with no
        // match gives null, which leaves the Image with no sprite.
        return System.Array.Find(LobbySprites, s => s.name == sprite_name);
    }

    // 플레이 버튼 - 저장된 스킨/무기로 스토리 모드 시작 (WelcomeMgr.GameStart 와 같음)
    public void GameStart()
    {
        // GameStage falls back to stage 1 when it has never been stored.
        PlayDataSet(PlayerPrefs.GetInt("GameStage", 1));
        DataMgr.Instance.GameMode = "play";
        DataMgr.Instance.DayState = 1;

        // The count rises in memory only and reaches the file with the next DataUserInfoMgr save.
        int cnt = DataUserInfoMgr.Instance.Log_Play_Cont_PlayMode + 1;
        DataUserInfoMgr.Instance.Log_Play_Cont_PlayMode = cnt;
        TORREREN_AppHelper.Instance.FB_LogEvent("Start_Stage", "Count", cnt);
        TORREREN_AppHelper.Instance.FA_LogEvent("Start_Stage", "Count", cnt);
        SceneManager.LoadSceneAsync("GameScene");
    }

    // 서바이벌 버튼 - 서바이벌은 항상 1 스테이지부터
    public void SurvivalStart()
    {
        // Keeps the stored survival stage equal to the stage passed to PlayDataSet below.
        PlayerPrefs.SetInt("GameStageSurvival", 1);
        PlayDataSet(1);
        DataMgr.Instance.GameMode = "survival";
        DataMgr.Instance.SurvivalDataInit();
        SceneManager.LoadSceneAsync("SurvivalScene");
    }

    private void PlayDataSet(int stage)
    {
        // Must run before the scene load, because PlayerMgr.Start reads the character data that
        // SetUserCharacter prepares. The weapon grade comes from UserWeaponUpgradeList under the
        // weapon id, and the sub weapon power is column 0 of the sub weapon data, parsed as an
        // int.
        SoundMgr.Instance.AppPlaySound("start");

        DataMgr.Instance.SetUserCharacterSkin(DataUserInfoMgr.Instance.UserSkin);
        DataMgr.Instance.SetUserWeapon(DataUserInfoMgr.Instance.UserWeaponId, DataUserInfoMgr.Instance.UserWeaponUpgradeList[string.Format("{0}", DataUserInfoMgr.Instance.UserWeaponId)]);
        DataMgr.Instance.SetUserSubWeapon(stage);
        DataMgr.Instance.SetUserSubWeaponPower(int.Parse(DataMgr.Instance.GetPlayerSubWeaponData(DataUserInfoMgr.Instance.UserSubWeaponId, 0)));
        DataMgr.Instance.SetUserCharacter(DataUserInfoMgr.Instance.UserHPLv, DataUserInfoMgr.Instance.UserSpeedLv, DataUserInfoMgr.Instance.UserBonusCoinLv);
    }
}
