using UnityEngine;

/// <summary>
/// LobbyScene - 광고 보상 "special": 한 판만 제공 스킨/무기로 플레이 (끝나면 GameMgr 가 되돌림)
/// </summary>
public class SpecialMgr : MonoBehaviour
{
    public static SpecialMgr Instance = null;

    [SerializeField]
    private int SpecialSkinId;                               // 제공 스킨
    [SerializeField]
    private int SpecialWeaponId;                             // 제공 무기

    void Awake()
    {
        Instance = this;
    }

    public void AdsReward()
    {
        // 유저 본래 스킨/무기는 UserUseSkin/UserUseWeaponId 에 보관
        DataUserInfoMgr.Instance.UserUseSkin = DataUserInfoMgr.Instance.UserSkin;
        DataUserInfoMgr.Instance.UserUseWeaponId = DataUserInfoMgr.Instance.UserWeaponId;
        DataUserInfoMgr.Instance.isUserSpecial = true;
        DataUserInfoMgr.Instance.UserSkin = SpecialSkinId;
        DataUserInfoMgr.Instance.UserWeaponId = SpecialWeaponId;

        // 데이터 준비, DayState 1, GameScene
        LobbyUI.Instance.GameStart();
    }
}
