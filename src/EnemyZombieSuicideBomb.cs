/*
 * Runs an enemy that chases like the others but explodes on touching the player, damaging it once
 * and dying at once. Its stats come from data_zombie row ZomStat, which must be set before
 * ZombieStatInit runs. Hp is cut when the player has already died in the stage. A kill by bullet
 * or bombrange notifies the current mode's enemy manager and, in play mode, also drops coins
 * through GameMgr.CoinActive. The explosion path notifies the manager but drops no coins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyZombieSuicideBomb : MonoBehaviour
{
    public static EnemyZombieSuicideBomb Instance = null;

    Transform PlayerObj;                                                            // 플레이어 Transform

    int attack_damage;
    float total_hp;                                                                 // 좀비 체력
    float cur_hp;                                                                  // 좀비 현재 체력
    float bullet_power;

    /// <summary>
    /// Update only ever clears this, when the game stops; Spawn is what sets it, so movement does
    /// not resume by itself.
    /// </summary>
    bool isMove;

    float PlayerOffsetX;

    bool isGuidedBomb;
    float bomb_power;
	
    [SerializeField] Animator Ani_Player;

    List<Dictionary<string, object>> data_zombie = new List<Dictionary<string, object>>();

    bool isZombieMove;

    Vector3 playerpos;

    public int ZomStat;
    private float move_speed;
    private float normal_speed;

    public GameObject BombEff;
    private int drop_coin;

    public bool isDeath;

    bool isGameStart;
    void Awake()
    {
        Instance = this;
        isGuidedBomb = false;
        isZombieMove = true;
        isDeath = false;
    }

    private void OnEnable()
    {
        isMove = false;
        isDeath = false;
    }

    void Update()
    {
        if (DataMgr.Instance.GameMode == "play")
        {
            isGameStart = GameMgr.Instance.isGameStart;
        }
        else
        {
            isGameStart = SurvivalMgr.Instance.isGameStart;
        }

        if (!isGameStart)
        {
            isMove = false;
        }

        if (isMove)
        {
            // Facing follows the live player position, while movement follows the sampled
            // playerpos.
            PlayerOffsetX = PlayerObj.position.x - transform.position.x;

            if (PlayerOffsetX < 0)
            {
                gameObject.transform.rotation = new Quaternion(0, 0, 0, 0);
            }
            else
            {
                gameObject.transform.rotation = new Quaternion(0, 180, 0, 0);
            }

            if (!isGuidedBomb && isZombieMove)
            {
                Invoke("zombie_move", 0.7f);
                isZombieMove = false;
            }

            transform.position = Vector3.MoveTowards(transform.position, playerpos, move_speed * Time.deltaTime);
        }
    }

    public void ZombieStatInit()
    {
        gameObject.transform.localScale = new Vector2(0, 0);

        data_zombie = DataMgr.Instance.data_zombie;
        attack_damage = (int)data_zombie[ZomStat]["attack_damage"];
        total_hp = (int)data_zombie[ZomStat]["hp"];
        // With hp 25, one death gives 25 - ceil(2.5) = 22, and two or more give 25 - 5 = 20.
        if(DataUserInfoMgr.Instance.StageDeathCnt == 1)
        {
            total_hp = total_hp - Mathf.Ceil(total_hp * 0.1f);
        }
        else if(DataUserInfoMgr.Instance.StageDeathCnt > 1)
        {
            total_hp = total_hp - Mathf.Ceil(total_hp * 0.2f);
        }
        cur_hp = total_hp;                                          // 현재 좀비 체력을 전체 체력으로 초기화
        normal_speed = float.Parse(string.Format("{0}", data_zombie[ZomStat]["normal_speed"]));
        // No random spread is applied, so every spawn of a given row moves at the same speed.
        move_speed = normal_speed;
        drop_coin = (int)data_zombie[ZomStat]["drop_coin"];
        
        // The coin drop adds a bonus parsed from player character data, which must be an integer
        // string or int.Parse throws.
        drop_coin = drop_coin + int.Parse(DataMgr.Instance.GetPlayerCharacterData(2));
        bullet_power = float.Parse(DataMgr.Instance.GetPlayerWeaponGradeData(1));
        
        PlayerObj = GameObject.Find("Player").transform;
        
        playerpos = PlayerObj.position;
        bomb_power = DataUserInfoMgr.Instance.UserSubWeaponPower;

        StartCoroutine(Spawn());
    }

    /// <summary>
    /// Restores a solid collider, hides the explosion effect and resets the animator after a death.
    /// </summary>
    public void ZombieInit()
    {
        transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = false;
        BombEff.SetActive(false);
        Ani_Player.Rebind();
    }

    void zombie_move()
    {
        isZombieMove = true;
        playerpos = PlayerObj.position;
    }

    /// <summary>
    /// isDeath makes the explosion happen only once. Setting cur_hp to -1 leaves hp in the dead
    /// range, as after a kill.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag.Equals("player") && !isDeath)
        {
            isMove = false;
            isDeath = true;
            cur_hp = -1f;
            BombEff.SetActive(true);
            CameraCtrl.Instance.CameraShake();
            // Turning the collider into a trigger stops further collision callbacks with the
            // player.
            transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;


            // Notifies the manager for the current mode. This death path creates no coins.
            if (DataMgr.Instance.GameMode == "play")
            {
                EnemyMgr.Instance.ZombieDeath();
            }
            else
            {
                SurvivalEnemyMgr.Instance.ZombieDeath();
            }

            SoundMgr.Instance.ZomAttackPlaySound(2);
            Ani_Player.SetBool("death", true);
            Ani_Player.SetTrigger("zombiedeath");
            // Damage is applied last, after the effects and the manager notification.
            PlayerObj.GetComponent<PlayerMgr>().PlayerDamage(attack_damage);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("bullet") && !isDeath)
        {
            cur_hp = cur_hp - bullet_power;

            // The kill test is strictly below zero. Hp 8 with bullet_power 4 goes to 4, then to 0,
            // which still survives, then to -4.
            if (cur_hp < 0)
            {
                isMove = false;
                isDeath = true;
                transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;

                if (DataMgr.Instance.GameMode == "play")
                {
                    // Coins spawn at the death position only in play mode.
                    GameMgr.Instance.CoinActive(transform.position, drop_coin);
                    EnemyMgr.Instance.ZombieDeath();
                }
                else
                {
                    SurvivalEnemyMgr.Instance.ZombieDeath();
                }

                SoundMgr.Instance.ZomDiePlaySound();
                Ani_Player.SetBool("death", true);
                Ani_Player.SetTrigger("zombiedeath");
            }
            else
            {
                SoundMgr.Instance.ZomHitPlaySound();
                Ani_Player.SetTrigger("damage");
            }
        }

        if (other.gameObject.tag.Equals("bombrange") && !isDeath)
        {
            // bomb_power is the user's sub-weapon power, read once at stat init.
            cur_hp = cur_hp - bomb_power;

            if (cur_hp < 0)
            {
                isMove = false;
                isDeath = true;
                transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;

                if (DataMgr.Instance.GameMode == "play")
                {
                    GameMgr.Instance.CoinActive(transform.position, drop_coin);
                    EnemyMgr.Instance.ZombieDeath();
                }
                else
                {
                    SurvivalEnemyMgr.Instance.ZombieDeath();
                }

                SoundMgr.Instance.ZomDiePlaySound();
                Ani_Player.SetBool("death", true);
                Ani_Player.SetTrigger("zombiedeath");
            }
            else
            {
                SoundMgr.Instance.ZomHitPlaySound();
                Ani_Player.SetTrigger("damage");
            }
        }
    }


    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("bombguided"))
        {
            isGuidedBomb = true;
            // Retargets to the bomb on each physics step while inside its range.
            playerpos = other.gameObject.transform.position;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("bombguided"))
        {
            isGuidedBomb = false;
        }
    }

    /// <summary>
    /// Movement starts only here, 0.3 seconds after ZombieStatInit, when the enemy reappears at
    /// full scale.
    /// </summary>
    IEnumerator Spawn()
    {
        yield return new WaitForSeconds(0.3f);
        this.gameObject.transform.localScale = new Vector2(1f, 1f);
        isMove = true;
    }
}
