/*
 * Drives one weapon card in the lobby, keyed by its serialized WeaponId, against the per-user
 * tables in DataUserInfoMgr, whose string keys are that id in decimal. Enabling the card redraws
 * its lock, level and in-use marks. The use, buy and upgrade buttons each check ownership, where a
 * value of 1 means owned, and the price from DataMgr.GetWeaponCost before charging through
 * LobbyUI.
 */
using System.Collections.Generic;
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

        // Any value other than 1 counts as not owned, so the lock shows.
        LockObj.SetActive(DataUserInfoMgr.Instance.UserWeaponList[key] != 1);
        GradeTxt.text = string.Format("Lv.{0}", DataUserInfoMgr.Instance.UserWeaponUpgradeList[key]);
    }

    public void WeaponCheck(int weapon_id)
    {
        UseObj.SetActive(weapon_id == WeaponId);
    }

    // 사용 버튼: 보유 무기를 사용 무기로
    public void WeaponUse()
    {
        if (DataUserInfoMgr.Instance.UserWeaponList[string.Format("{0}", WeaponId)] != 1)
            return;

        DataUserInfoMgr.Instance.UserWeaponId = WeaponId;
        DataUserInfoMgr.Instance.SaveUserDataClient();
        WeaponSelect.Instance.WeaponCheck(WeaponId);
        PlayerSelect.Instance.SkinWeaponImgChange(WeaponId);
    }

    // 구매 버튼: 잠긴 무기를 1 등급 가격으로 (재화가 모자라면 안 됨)
    public void WeaponBuy()
    {
        Dictionary<string, int> cost = DataMgr.Instance.GetWeaponCost(WeaponId, 1);

        // cost["type"] picks the currency and cost["cost"] the amount, which is compared with what
        // PlayerSelect.UserMoney reports for that currency.
        if (DataUserInfoMgr.Instance.UserWeaponList[string.Format("{0}", WeaponId)] == 1 || cost["cost"] > PlayerSelect.UserMoney(cost["type"], cost["cost"]))
            return;

        LobbyUI.Instance.BuyItemGoldUpdate(cost["cost"], cost["type"]);
        // Unlike WeaponUpgrade, nothing here writes UserWeaponList or calls SaveUserDataClient.
        WeaponSelect.Instance.WeaponADUpdate(WeaponId);
    }

    // 업그레이드 버튼: 보유 무기를 다음 등급으로 (마지막 등급이거나 재화가 모자라면 안 됨)
    public void WeaponUpgrade()
    {
        string key = string.Format("{0}", WeaponId);
        int grade = DataUserInfoMgr.Instance.UserWeaponUpgradeList[key];

        // Example: with WeaponGradeLvTotalCnt 5, grades 1 to 4 may upgrade and grade 5 stops here.
        // The price is the one for the grade being reached, grade + 1.
        if (DataUserInfoMgr.Instance.UserWeaponList[key] != 1 || grade >= DataMgr.Instance.WeaponGradeLvTotalCnt[key])
            return;

        Dictionary<string, int> cost = DataMgr.Instance.GetWeaponCost(WeaponId, grade + 1);
        if (cost["cost"] > PlayerSelect.UserMoney(cost["type"], cost["cost"]))
            return;

        LobbyUI.Instance.BuyItemGoldUpdate(cost["cost"], cost["type"]);
        DataUserInfoMgr.Instance.UserWeaponUpgradeList[key] = grade + 1;
        // The guide fields are cleared to 0 and -1 before the save, so they are stored along with
        // the new grade.
        DataUserInfoMgr.Instance.UpgradeGuide = 0;
        DataUserInfoMgr.Instance.UpgradeGuideWeapon = -1;
        DataUserInfoMgr.Instance.SaveUserDataClient();
        DataMgr.Instance.SetAchivementTypeCount(10, WeaponId, 1);
        // Only the level text changes on an upgrade, since ownership and the in-use weapon stay as
        // they were.
        InitView();
    }
}
