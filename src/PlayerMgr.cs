using UnityEngine;

/// <summary>
/// Player HP: takes damage from zombies and bullets, dies once at 0, and takes HP / bomb pickups.
/// </summary>
public class PlayerMgr : MonoBehaviour
{
    public static PlayerMgr Instance = null;

    public int total_hp;
    public int cur_hp;
    public bool isDeath;

    void Awake()
    {
        Instance = this;
        isDeath = false;
    }

    void Start()
    {
        // hp + skin add_hp, prepared by DataMgr.SetUserCharacter before the scene loads.
        total_hp = int.Parse(DataMgr.Instance.GetPlayerCharacterData(0));
        cur_hp = total_hp;
    }

    public void PlayerDamage(int damage)
    {
        if (isDeath)
            return;

        cur_hp -= damage;
        if (cur_hp <= 0)
        {
            cur_hp = 0;
            isDeath = true;
            // Zombies of the replayed day lose hp by this count.
            DataUserInfoMgr.Instance.StageDeathCnt += 1;

            if (DataMgr.Instance.GameMode == "play")
            {
                GameMgr.Instance.isGameStart = false;
                GameMgr.Instance.isResult = true;
                GameMgr.Instance.GameOver();
            }
            else
            {
                SurvivalMgr.Instance.isGameStart = false;
                SurvivalMgr.Instance.isResult = true;
                SurvivalMgr.Instance.GameOver();
            }
        }
        HPWarningCheck();
    }

    public void HPItem()
    {
        cur_hp = total_hp;
        HPWarningCheck();
    }

    public void BombItem(int id)
    {
        string key = string.Format("{0}", id);
        DataUserInfoMgr.Instance.UserSubWeaponCntList[key] = DataUserInfoMgr.Instance.UserSubWeaponCntList[key] + 1;

        if (DataMgr.Instance.GameMode == "play")
            PlayerItemUI.Instance.UpdateBombUICount();
        else
            SurvivalPlayerItemUI.Instance.UpdateBombUICount();
    }

    // 체력 30% 이하 경고
    void HPWarningCheck()
    {
        string type = cur_hp <= total_hp * 0.3f ? "on" : "off";
        if (DataMgr.Instance.GameMode == "play")
            PlayerItemUI.Instance.HPWarningUI(type);
        else
            SurvivalPlayerItemUI.Instance.HPWarningUI(type);
    }
}
