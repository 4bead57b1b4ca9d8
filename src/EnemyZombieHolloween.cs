/*
 * Drives a special zombie that reloads its stats every time it is enabled, walks toward the
 * player, bites on contact once per second and, on death, shows a gem and credits one to the user.
 * OnEnable calls ZombieStatInit, which hides the zombie and starts Spawn. Update moves the
 * transform toward playerpos, which zombie_move refreshes every 0.7 seconds unless a guided bomb
 * holds it. Collision callbacks set isAttack and run the self-restarting Attack coroutine, while
 * trigger callbacks apply bullet and bomb damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyZombieHolloween : MonoBehaviour
{
    public static EnemyZombieHolloween Instance = null;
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
        // ZombieStatInit replaces this value on every enable.
        ZomStat = 1;
    }

    void OnEnable()
    {
        isMove = false;
        isDeath = false;
        // Loading stats here means every re-enable resets hp, speed and target.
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

        if (!isGameStart)
        {
            isMove = false;
        }
        else if (!isAttack)
        {
            // Writes isMove from the game flag every frame but during contact, so setting isMove
            // false after death only holds until the next frame.
            isMove = true;
        }

        // The hp check keeps a dead zombie from turning or moving, because isMove returns to true
        // on the next frame.
        if (isMove)
        {
            if(cur_hp <= 0)
            {
                return;
            }

            // Facing is measured against playerpos, the current target, so the zombie also turns
            // toward a guided bomb.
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

            // Unlike a child-object chase, this moves the zombie itself toward the snapshot
            // target.
            transform.position = Vector3.MoveTowards(transform.position, playerpos, move_speed * Time.deltaTime);
        }
    }

    public void ZombieStatInit()
    {
        gameObject.transform.localScale = new Vector2(0.0f, 0.0f);

        // The row always comes from the GameStage key, even outside play mode. Stage 5 maps to 4 +
        // 1200 = 1204 and stage 101 to 100 + 1660 = 1760, so data_zombie must hold that many rows.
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
        // No death-count discount applies here; every enable starts at full table hp.
        total_hp = (int)data_zombie[ZomStat]["hp"];
        cur_hp = total_hp;
        normal_speed = float.Parse(string.Format("{0}", data_zombie[ZomStat]["normal_speed"]));
        drop_coin = (int)data_zombie[ZomStat]["drop_coin"];
        drop_coin = drop_coin + int.Parse(DataMgr.Instance.GetPlayerCharacterData(2));
        // The float Random.Range includes both ends, so a table speed of 2.0 gives between 1.5 and
        // 2.5 units per second.
        move_speed = normal_speed + Random.Range(-0.5f, 0.5f);
        bullet_power = float.Parse(DataMgr.Instance.GetPlayerWeaponGradeData(1));
        PlayerObj = GameObject.Find("Player").transform;
        playerpos = PlayerObj.position;
        bomb_power = DataUserInfoMgr.Instance.UserSubWeaponPower;

        StartCoroutine(Spawn());
    }

    public void ZombieInit()
    {
        // Makes the collider solid again after death turned it into a trigger, and rebinds the
        // animator to clear the death state.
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
            // The first bite lands immediately. Stopping and starting Attack by name keeps a
            // single bite loop running even on repeated contact.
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
            // This sets the attack trigger on every physics step while the two are touching.
            Ani_Player.SetTrigger("attack");
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.tag.Equals("player"))
        {
            // Clearing isAttack ends the loop: when the pending Attack wakes up, it resumes
            // movement instead of biting.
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
                // Death disables blocking, plays the death animation and sound, shows the gem and
                // adds one to UserGem.
                gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;
                Ani_Player.SetBool("death", true);
                Ani_Player.SetTrigger("zombiedeath");
                SoundMgr.Instance.ZomDiePlaySound();
                Gem.SetActive(true);
                DataUserInfoMgr.Instance.UserGem += 1;

                // Play mode records the kill with the isHolloweenGem flag; other modes increment
                // SurvivalGemCount instead.
                if (DataMgr.Instance.GameMode == "play")
                {
                    PlayerItemUI.Instance.GemTxtUpdate();
                    DataMgr.Instance.isHolloweenGem = true;
                }
                else
                {
                    SurvivalPlayerItemUI.Instance.GemTxtUpdate();
                    DataMgr.Instance.SurvivalGemCount += 1;
                }
            }
            else
            {
                SoundMgr.Instance.ZomHitPlaySound();
                Ani_Player.SetTrigger("damage");
            }
        }

        // A bomb blast follows the same path as a bullet hit, but subtracts bomb_power.
        if (other.gameObject.tag.Equals("bombrange") && isDeath==false)
        {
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

                if (DataMgr.Instance.GameMode == "play")
                {
                    PlayerItemUI.Instance.GemTxtUpdate();
                    DataMgr.Instance.isHolloweenGem = true;
                }
                else
                {
                    SurvivalPlayerItemUI.Instance.GemTxtUpdate();
                    DataMgr.Instance.SurvivalGemCount += 1;
                }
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
            // The target follows the guided bomb every physics step while they overlap.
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
        // If the game has stopped by the time the wait ends, the loop simply ends: no bite, no
        // restart and no change to isMove.
        yield return new WaitForSeconds(1.0f);

        if (isGameStart)
        {
            SoundMgr.Instance.ZomAttackPlaySound(0);

            if (isAttack)
            {
                PlayerObj.GetComponent<PlayerMgr>().PlayerDamage(attack_damage);
                // Restarting by name lets StopCoroutine("Attack") in OnCollisionEnter2D find and
                // stop this loop.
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
        // The zombie stays hidden for 0.3 seconds after stats load, then appears and becomes able
        // to move.
        yield return new WaitForSeconds(0.3f);
        this.gameObject.transform.localScale = new Vector2(1.0f, 1.0f);
        isMove = true;
    }
}
