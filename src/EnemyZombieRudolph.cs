/*
 * Drives a reindeer-themed zombie that reloads its stats on every enable, walks toward the player
 * and bites on contact once per second. On death it shows a gem, adds one to UserGem, refreshes
 * PlayerItemUI and sets DataMgr.Instance.isRudolphGem in every game mode. OnEnable calls
 * ZombieStatInit, which hides the zombie and starts Spawn. Update moves the transform toward
 * playerpos, refreshed every 0.7 seconds by zombie_move unless a guided bomb holds it. Collision
 * callbacks run the self-restarting Attack loop, and trigger callbacks apply damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyZombieRudolph : MonoBehaviour
{
    public static EnemyZombieRudolph Instance = null;
    Transform PlayerObj;
    int attack_damage;
    float total_hp, cur_hp, bullet_power;
    bool isAttack, isMove;
    public bool isDeath;
    float PlayerOffsetX;
    int bomb_power;
    [SerializeField] Animator Ani_Player;
    [SerializeField] GameObject Gem;
    [SerializeField] Sprite GemPlus;
    bool isZombieMove;
    Vector3 playerpos;
    bool isGuidedBomb;
    public int ZomStat;
    float move_speed;
    float normal_speed;
    int drop_coin;
    bool isGameStart;
    List<Dictionary<string, object>> data_zombie = new List<Dictionary<string, object>>();

    private void Awake()
    {
        Instance = this;

        isAttack = false;
        isZombieMove = true;
        isGuidedBomb = false;
        isDeath = false;
        // ZombieStatInit replaces this on every enable.
        ZomStat = 1;
        
    }

    void OnEnable()
    {
        isMove = false;
        isDeath = false;
        // Stats load here, so each re-enable resets hp, speed and target.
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

        // isMove is recomputed every frame: false while the game is stopped, true whenever no bite
        // is in progress.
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
            // Because isMove comes back every frame, this hp check is what keeps a dead zombie
            // still.
            if(cur_hp <= 0)
            {
                return;
            }

            // Facing is measured against playerpos, so the zombie also turns toward a guided bomb.
            PlayerOffsetX = playerpos.x - transform.position.x;

            if (PlayerOffsetX < 0)
            {
                gameObject.transform.rotation = new Quaternion(0, 0, 0, 0);
            }
            else
            {
                gameObject.transform.rotation = new Quaternion(0, 180, 0, 0);
            }

            if (isGuidedBomb == false && isZombieMove)
            {
                Invoke("zombie_move", 0.7f);
                isZombieMove = false;
            }

            transform.position = Vector3.MoveTowards(transform.position, playerpos, move_speed * Time.deltaTime);
        }
    }

    public void ZombieStatInit()
    {
        gameObject.transform.localScale = new Vector2(0.0f, 0.0f);

        // The row index comes from GameStage: stage 5 gives 1204 and stage 101 gives 1760.
        if(PlayerPrefs.GetInt("GameStage", 1) > 100)
        {
            ZomStat = (PlayerPrefs.GetInt("GameStage", 1) - 1) + 1660;
        }
        else
        {
            ZomStat = (PlayerPrefs.GetInt("GameStage", 1) - 1) + 1200;
        }

        data_zombie = DataMgr.Instance.data_zombie;
        attack_damage = (int)data_zombie[ZomStat]["attack_damage"];

        total_hp = (int)data_zombie[ZomStat]["hp"];
        // Logs the loaded bite damage to the Unity console on every enable.
        Debug.Log(attack_damage);
        cur_hp = total_hp;
        normal_speed = float.Parse(string.Format("{0}", data_zombie[ZomStat]["normal_speed"]));
        drop_coin = (int)data_zombie[ZomStat]["drop_coin"];
        drop_coin = drop_coin + int.Parse(DataMgr.Instance.GetPlayerCharacterData(2));

        // The float Random.Range includes both ends, so a table speed of 2.0 becomes 1.5 to 2.5.
        move_speed = normal_speed + Random.Range(-0.5f, 0.5f);
        bullet_power = float.Parse(DataMgr.Instance.GetPlayerWeaponGradeData(1));
        PlayerObj = GameObject.Find("Player").transform;
        playerpos = PlayerObj.position;
        bomb_power = DataUserInfoMgr.Instance.UserSubWeaponPower;

        StartCoroutine(Spawn());
    }

    public void ZombieInit()
    {
        // Restores a solid collider and rebinds the animator, clearing the death state.
        gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = false;
        Ani_Player.Rebind();
    }

    void zombie_move()
    {
        playerpos = PlayerObj.position;

        isZombieMove = true;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag.Equals("player"))
        {
            // The first bite lands at once; restarting by name keeps only one Attack loop running.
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
            // Sets the attack trigger on every physics step of contact.
            Ani_Player.SetTrigger("attack");
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.tag.Equals("player"))
        {
            // With isAttack cleared, the pending Attack resumes movement instead of biting again.
            isAttack = false;
            StopCoroutine(Attack());
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("bullet") && isDeath==false)
        {
            cur_hp = cur_hp - bullet_power;

            if (cur_hp <= 0)
            {
                isMove = false;
                isDeath = true;
                isAttack = false;
                // Death stops blocking and movement, then plays the death animation and sound.
                gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;
                Ani_Player.SetBool("death", true);
                Ani_Player.SetTrigger("zombiedeath");
                SoundMgr.Instance.ZomDiePlaySound();
                Gem.SetActive(true);
                DataUserInfoMgr.Instance.UserGem += 1;
                // The gem text and isRudolphGem are updated whatever the game mode is.
                PlayerItemUI.Instance.GemTxtUpdate();
                DataMgr.Instance.isRudolphGem = true;
            }
            else
            {
                SoundMgr.Instance.ZomHitPlaySound();
                Ani_Player.SetTrigger("damage");
            }
        }

        if (other.gameObject.tag.Equals("bombrange") && isDeath==false)
        {
            // A bomb blast follows the same path as a bullet hit, but subtracts bomb_power.
            cur_hp = cur_hp - bomb_power;

            if (cur_hp <= 0)
            {
                isMove = false;
                isDeath = true;
                isAttack = false;
                
                gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;
                Ani_Player.SetBool("death", true);
                Ani_Player.SetTrigger("zombiedeath");
                SoundMgr.Instance.ZomDiePlaySound();

                Gem.SetActive(true);
                DataUserInfoMgr.Instance.UserGem += 1;
                PlayerItemUI.Instance.GemTxtUpdate();
                DataMgr.Instance.isRudolphGem = true;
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
            // The target follows the guided bomb every physics step while they overlap.
            isGuidedBomb = true;
            playerpos = other.gameObject.transform.position;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("bombguided"))
        {
            isGuidedBomb = false;
        }
    }

    IEnumerator Attack()
    {
        // If the game has stopped after the one-second wait, the loop ends without biting or
        // restarting.
        yield return new WaitForSeconds(1.0f);

        if (isGameStart)
        {
            SoundMgr.Instance.ZomAttackPlaySound(0);

            if (isAttack)
            {
                PlayerObj.GetComponent<PlayerMgr>().PlayerDamage(attack_damage);
                // Restarting by name lets OnCollisionEnter2D stop this loop with
                // StopCoroutine("Attack").
                StartCoroutine("Attack");
            }
            else
            {
                isMove = true;
            }
        }
    }

    IEnumerator Spawn()
    {
        // The zombie appears and can move 0.3 seconds after its stats load.
        yield return new WaitForSeconds(0.3f);
        this.gameObject.transform.localScale = new Vector2(1.0f, 1.0f);
        isMove = true;
    }
}
