using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// LobbyScene - WeaponSelect 스크롤의 무기 카드
/// </summary>
public class ScrollItem_Weapon : MonoBehaviour
{
    [SerializeField]
    private int WeaponId;                                    // 무기 id
    [SerializeField]
    private GameObject LockObj;                              // 잠금 표시
    [SerializeField]
    private Text GradeTxt;                                   // 등급
    [SerializeField]
    private GameObject UseObj;                               // 사용중 표시

    void OnEnable()
    {
        InitView();
        WeaponCheck(DataUserInfoMgr.Instance.UserWeaponId);
    }

    public void InitView()
    {
        string key = string.Format("{0}", WeaponId);

        LockObj.SetActive(DataUserInfoMgr.Instance.UserWeaponList[key] != 1);
        GradeTxt.text = string.Format("Lv.{0}", DataUserInfoMgr.Instance.UserWeaponUpgradeList[key]);
    }

    public void WeaponCheck(int weapon_id)
    {
        UseObj.SetActive(weapon_id == WeaponId);
    }
}
