using UnityEngine;

/// <summary>
/// Player targeting and sub weapon (bomb). Shots reach zombies as "bullet"-tagged contacts.
/// </summary>
public class PlayerFire : MonoBehaviour
{
    public static PlayerFire Instance = null;

    public GameObject TargetEnemy;

    // 폭탄 오브젝트 (tag "bombrange", CircleCollider2D trigger, BombAniEvent)
    [SerializeField] GameObject BombObj;

    void Awake()
    {
        Instance = this;
        TargetEnemy = null;
    }

    void Update()
    {
        TargetEnemy = FindTarget();
    }

    /// <summary>
    /// Nearest living zombie within the weapon's fire range; a dead zombie's collider is a trigger or off.
    /// </summary>
    GameObject FindTarget()
    {
        float range = float.Parse(DataMgr.Instance.GetPlayerWeaponGradeData(2));
        GameObject target = null;
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("enemy");
        for (int i = 0; i < enemies.Length; i++)
        {
            BoxCollider2D col = enemies[i].GetComponent<BoxCollider2D>();
            if (col == null || !col.enabled || col.isTrigger)
                continue;

            float dist = Vector3.Distance(transform.position, enemies[i].transform.position);
            if (dist <= range)
            {
                range = dist;
                target = enemies[i];
            }
        }
        return target;
    }

    public void BombFire()
    {
        int id = DataUserInfoMgr.Instance.UserSubWeaponId;

        if (DataMgr.Instance.GameMode == "play")
            PlayerItemUI.Instance.BombUse();
        else
            SurvivalPlayerItemUI.Instance.BombUse();
        PlayerPrefs.SetInt("SubWeaponUseCnt", PlayerPrefs.GetInt("SubWeaponUseCnt", 0) + 1);

        // Restarted so the blast animation and trigger run again.
        BombObj.SetActive(false);
        BombObj.transform.position = TargetEnemy != null ? TargetEnemy.transform.position : transform.position;
        BombObj.GetComponent<CircleCollider2D>().radius = float.Parse(DataMgr.Instance.GetPlayerSubWeaponData(id, 1));
        BombObj.GetComponent<BombAniEvent>().SetSpriteBomb(id);
        BombObj.SetActive(true);
    }
}
