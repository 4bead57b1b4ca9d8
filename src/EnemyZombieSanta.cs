/*
 * Runs one chasing enemy whose stats come from a DataMgr table row picked by the saved GameStage.
 * OnEnable reloads the stats and hides the enemy at zero scale until Spawn restores it 0.3 seconds
 * later. Update moves it toward playerpos, and zombie_move resamples that target from the player
 * every 0.7 seconds unless a bombguided trigger supplies it. Contact with the player starts
 * Attack, which deals damage once per second while contact lasts. Bullet and bombrange hits lower
 * hp, and a kill shows the Gem object and adds 2 gems.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyZombieSanta : MonoBehaviour
{
    public static EnemyZombieSanta Instance = null;

    Transform PlayerObj;                                                            // 플레이어 Transform

    int attack_damage;
    float total_hp;                                                                 // 좀비 체력
    float cur_hp;                                                                  // 좀비 현재 체력
    float bullet_power;

    /// <summary>
    /// Set on player contact and cleared on exit. While it is true, Update leaves isMove off and
    /// Attack keeps chaining.
    /// </summary>
    bool isAttack;
    bool isMove;

    public bool isDeath;
    float PlayerOffsetX;

    int bomb_power;
	
    [SerializeField] Animator Ani_Player;

    [SerializeField] GameObject Gem;
    [SerializeField] Sprite GemPlus;

    List<Dictionary<string, object>> data_zombie = new List<Dictionary<string, object>>();

    /// <summary>
    /// Keeps only one zombie_move Invoke pending at a time: it is cleared when the Invoke is
    /// scheduled and set again when zombie_move runs.
    /// </summary>
    bool isZombieMove;

    /// <summary>
    /// A snapshot rather than a live position, so the enemy heads for where the player was at the
    /// last refresh.
    /// </summary>
    Vector3 playerpos;
    bool isGuidedBomb;

    public int ZomStat;
    private float move_speed;
    private float normal_speed;
    bool isGameStart;
    void Awake()
    {
        Instance = this;
        isAttack = false;
        isZombieMove = true;
        isGuidedBomb = false;
        isDeath = false;
        ZomStat = 1;
    }

    private void OnEnable()
    {
        isMove = false;
        isDeath = false;
        // Runs on every activation, so a reused enemy starts with full hp and freshly read stats.
        ZombieStatInit();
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

        // isMove is decided here each frame: off while the game is not running, on while it runs
        // with no attack in progress.
        if (!isGameStart)
        {
            isMove = false;
        }
        else if (!isAttack)
        {
            isMove = true;
        }

        if (isMove)
        {
            // A dead enemy stays put even if isMove is still true.
            if (cur_hp <= 0f)
            {
                return;
            }

            PlayerOffsetX = playerpos.x - transform.position.x;

            // A negative offset means the player is to the left. The other branch applies a
            // rotation about Y so the sprite faces the other way.
            if (PlayerOffsetX < 0)
            {
                gameObject.transform.rotation = new Quaternion(0, 0, 0, 0);
            }
            else
            {
                gameObject.transform.rotation = new Quaternion(0, 180, 0, 0);
            }

            // While a guided bomb sets the target, no refresh is scheduled, so the player's
            // position does not replace the bomb's.
            if (!isGuidedBomb && isZombieMove)
            {
                Invoke("zombie_move", 0.7f);
                isZombieMove = false;
            }

            // MoveTowards never overshoots the target. At speed 2 and 60 frames per second the
            // enemy moves about 0.033 units per frame.
            transform.position = Vector3.MoveTowards(transform.position, playerpos, move_speed * Time.deltaTime);
        }
    }

    public void ZombieStatInit()
    {
        gameObject.transform.localScale = new Vector2(0, 0);

        // Picks the data row. Stage 5 gives 5 - 1 + 1200 = 1204, and stage 101 gives 101 - 1 +
        // 1660 = 1760.
        if (PlayerPrefs.GetInt("GameStage", 1) > 100)
        {
            ZomStat = PlayerPrefs.GetInt("GameStage", 1) - 1 + 1660;
        }
        else
        {
            ZomStat = PlayerPrefs.GetInt("GameStage", 1) - 1 + 1200;
        }

        data_zombie = DataMgr.Instance.data_zombie;
        // Direct casts unbox the cell, so these cells must hold boxed ints or an
        // InvalidCastException is thrown.
        attack_damage = (int)data_zombie[ZomStat]["attack_damage"];
        total_hp = (int)data_zombie[ZomStat]["hp"];
        Debug.Log(attack_damage);
        cur_hp = total_hp;                                          // 현재 좀비 체력을 전체 체력으로 초기화
        // Formatting to a string first lets float.Parse accept the cell whether it is boxed as an
        // int or a float.
        normal_speed = float.Parse(string.Format("{0}", data_zombie[ZomStat]["normal_speed"]));
        drop_coin = (int)data_zombie[ZomStat]["drop_coin"];
        
        drop_coin = drop_coin + int.Parse(DataMgr.Instance.GetPlayerCharacterData(2));
        // Spreads speed per spawn: a normal_speed of 2 gives anything from 1.5 to 2.5.
        move_speed = normal_speed + Random.Range(-0.5f, 0.5f);
        bullet_power = float.Parse(DataMgr.Instance.GetPlayerWeaponGradeData(1));

        // Needs an object named exactly Player in the scene, or the .transform access throws.
        PlayerObj = GameObject.Find("Player").transform;

        playerpos = PlayerObj.position;
        bomb_power = DataUserInfoMgr.Instance.UserSubWeaponPower;

        StartCoroutine(Spawn());
    }

    /// <summary>
    /// Undoes a death by making the collider solid again and resetting the animator to its default
    /// state.
    /// </summary>
    public void ZombieInit()
    {
        transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = false;
        Ani_Player.Rebind();
    }

    void zombie_move()
    {
        playerpos = PlayerObj.position;
        isZombieMove = true;
    }

    /// <summary>
    /// First contact deals damage at once, then restarts Attack by name so only one damage loop
    /// runs.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag.Equals("player"))
        {
            isAttack = true;
            isMove = false;
            SoundMgr.Instance.ZomAttackPlaySound(0);
            PlayerObj.GetComponent<PlayerMgr>().PlayerDamage(attack_damage);
            StopCoroutine("Attack");
            StartCoroutine("Attack");
        }
    }

    private void OnCollisionStay2D(Collision2D other)
    {
        if (other.gameObject.tag.Equals("player"))
        {
            Ani_Player.SetTrigger("attack");
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.tag.Equals("player"))
        {
            isAttack = false;
            StopCoroutine(Attack());
        }
    }

    int drop_coin;

    /// <summary>
    /// Both branches share the isDeath guard, so hits after the kill are ignored.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("bullet") && !isDeath)
        {
            // With hp 10 and bullet_power 4, hp goes to 6, then 2, then -2, so the third hit
            // kills.
            cur_hp = cur_hp - bullet_power;

            if (cur_hp <= 0)
            {
                isMove = false;
                isDeath = true;
                isAttack = false;
                // A trigger collider no longer blocks other bodies, so the corpse stops pushing
                // against the player.
                transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;
                Ani_Player.SetBool("death", true);
                Ani_Player.SetTrigger("zombiedeath");
                SoundMgr.Instance.ZomDiePlaySound();
                Gem.SetActive(true);
                // The reward is fixed at 2 gems. isSantaGem records that the gem was earned;
                // StageStart clears it at the start of each stage.
                DataUserInfoMgr.Instance.UserGem += 2;
                PlayerItemUI.Instance.GemTxtUpdate();
                DataMgr.Instance.isSantaGem = true;
            }
            else
            {
                SoundMgr.Instance.ZomHitPlaySound();
                Ani_Player.SetTrigger("damage");
            }
        }

        if (other.gameObject.tag.Equals("bombrange") && !isDeath)
        {
            cur_hp = cur_hp - bomb_power;

            if (cur_hp <= 0)
            {
                isMove = false;
                isDeath = true;
                isAttack = false;
                transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;
                Ani_Player.SetBool("death", true);
                Ani_Player.SetTrigger("zombiedeath");
                SoundMgr.Instance.ZomDiePlaySound();
                Gem.SetActive(true);
                DataUserInfoMgr.Instance.UserGem += 2;
                PlayerItemUI.Instance.GemTxtUpdate();
                DataMgr.Instance.isSantaGem = true;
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
    /// Each pass waits 1 second, then chains a new pass if contact remains, or turns movement back
    /// on if it does not.
    /// </summary>
    IEnumerator Attack()
    {
        yield return new WaitForSeconds(1f);
        if (isGameStart)
        {
            SoundMgr.Instance.ZomAttackPlaySound(0);
            if (isAttack)
            {
                PlayerObj.GetComponent<PlayerMgr>().PlayerDamage(attack_damage);
                StartCoroutine("Attack");
            }
            else
            {
                isMove = true;
            }
        }
    }

    /// <summary>
    /// Grows the enemy back from the zero scale set in ZombieStatInit after 0.3 seconds.
    /// </summary>
    IEnumerator Spawn()
    {
        yield return new WaitForSeconds(0.3f);
        this.gameObject.transform.localScale = new Vector2(1f, 1f);
        isMove = true;
    }
}
