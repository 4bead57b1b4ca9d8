/*
 * Controls one reusable melee zombie. OnEnable dresses it in a skin that depends on the stage.
 * ZombieStatInit loads its stats from the zombie table and starts a short hidden spawn, after
 * which Update walks it toward a target point that is refreshed every 0.7 s. Touching the player
 * starts a bite loop in the Attack coroutine, and a guided bomb pulls the target onto itself.
 * Bullets and bomb blasts drain hp until the zombie dies and reports to the manager of the current
 * game mode. ZombieStatInit has to run before movement starts, because it finds the player and
 * sets the speeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyZombie : MonoBehaviour
{

    /// <summary>
    /// Found by name in ZombieStatInit and null before that; zombie_move and the bite damage both
    /// read it.
    /// </summary>
    Transform PlayerObj;
    private int attack_damage;


    /// <summary>
    /// total_hp is the table hp after the death-count reduction; cur_hp starts there, falls with
    /// each hit, and the zombie dies only once it drops below zero.
    /// </summary>
    private float total_hp;
    private float cur_hp;
    private float bullet_power;

    private bool isAttack;
    private bool isMove;

    /// <summary>
    /// Guards both hit branches, so a dead zombie cannot be killed again or reported to a manager
    /// twice.
    /// </summary>
    public bool isDeath;

    private float PlayerOffsetX;
    private int bomb_power;

    [SerializeField]
    private Animator Ani_Player;
    private bool isZombieMove;
    /// <summary>
    /// The point the zombie walks toward: a snapshot of the player's position taken by zombie_move,
    /// or the guided bomb's position while the zombie is inside its trigger.
    /// </summary>
    private Vector3 playerpos;

    private bool isGuidedBomb;

    /// <summary>
    /// Row index into the zombie data table; it must be set before ZombieStatInit reads it.
    /// </summary>
    public int ZomStat;
    private float move_speed;
    private float normal_speed;
    List<Dictionary<string, object>> data_zombie = new List<Dictionary<string, object>>();
    int drop_coin;

    private bool isGameStart;

    [SerializeField]
    private SpriteRenderer[] SkinBody;

    Dictionary<string, Sprite> Dic_ZombieIcon = new Dictionary<string, Sprite>();
    List<string> ResourceName = new List<string>();
    int ResourceMax;

    [SerializeField]
    private Animator Ani_DamageNum;
    [SerializeField]
    private GameObject DamageNum;
    /// <summary>
    /// Each Awake overwrites it, so it holds the zombie that woke most recently.
    /// </summary>
    public static EnemyZombie Instance = null;
    private void Awake()
    {
        Instance = this;
        isAttack = false;
        isZombieMove = true;
        isGuidedBomb = false;

        // Skin prefixes; OnEnable picks among the first ResourceMax of them.
        ResourceName.Clear();
        ResourceName.Add("Z001");
        ResourceName.Add("Z005");
        ResourceName.Add("Z006");
        ResourceName.Add("Z007");
        ResourceName.Add("Z008");

        // Indexes every sprite of the atlas by its name; Add throws if two sprites share a name.
        Sprite[] SpriteList = Resources.LoadAll<Sprite>("Atlases/Zombie_01");
        Dic_ZombieIcon.Clear();
        for (int i = 0, n = SpriteList.Length; i < n; i++)
        {
            Dic_ZombieIcon.Add(SpriteList[i].name, SpriteList[i]);
        }
    }
    private void OnEnable()
    {
        isMove = false;
        isDeath = false;


        int StageNo;

        // Play mode and survival mode keep separate stage counters.
        if (DataMgr.Instance.GameMode == "play")
        {
            StageNo = PlayerPrefs.GetInt("GameStage", 1);
        }
        else
        {
            StageNo = PlayerPrefs.GetInt("GameStageSurvival", 1);
        }

        // Example: stage 15 gives ResourceMax 3, so the skin comes from the first three prefixes;
        // from stage 31 on, all five can appear.
        if (StageNo < 6)
        {
            ResourceMax = 1;
        }
        else if (StageNo >= 6 && StageNo < 11)
        {
            ResourceMax = 2;
        }
        else if (StageNo >= 11 && StageNo < 21)
        {
            ResourceMax = 3;
        }
        else if (StageNo >= 21 && StageNo < 31)
        {
            ResourceMax = 4;
        }
        else
        {
            ResourceMax = 5;
        }

        string Resource;

        // Act type 8 always uses the first skin.
        if (EnemyActType.Instance.EnemyActTypeNo == 8)
        {
            Resource = ResourceName[0];
        }
        else
        {
            // The integer overload of Random.Range excludes its maximum, so the index runs from 0
            // to ResourceMax - 1.
            Resource = ResourceName[Random.Range(0, ResourceMax)];
        }

        // Each key is the prefix plus a body-part suffix. SkinBody needs at least nine renderers,
        // and a missing sprite makes the indexer throw.
        SkinBody[0].sprite = Dic_ZombieIcon[string.Format("{0}_arm", Resource)];
        SkinBody[1].sprite = Dic_ZombieIcon[string.Format("{0}_arm", Resource)];
        SkinBody[2].sprite = Dic_ZombieIcon[string.Format("{0}_face01", Resource)];
        SkinBody[3].sprite = Dic_ZombieIcon[string.Format("{0}_face02", Resource)];
        SkinBody[4].sprite = Dic_ZombieIcon[string.Format("{0}_face03", Resource)];
        SkinBody[5].sprite = Dic_ZombieIcon[string.Format("{0}_face04", Resource)];
        SkinBody[6].sprite = Dic_ZombieIcon[string.Format("{0}_body", Resource)];
        SkinBody[7].sprite = Dic_ZombieIcon[string.Format("{0}_leg", Resource)];
        SkinBody[8].sprite = Dic_ZombieIcon[string.Format("{0}_leg", Resource)];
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
        // Once cleared, isMove stays false after the game resumes until Spawn or Attack sets it
        // again.
        if (!isGameStart)
        {
            isMove = false;
        }
        if (isMove)
        {
            // Facing uses the cached target, not the live player, so the zombie faces where it is
            // actually walking.
            PlayerOffsetX = playerpos.x - transform.position.x;

            if (PlayerOffsetX < 0)
            {
                gameObject.transform.rotation = new Quaternion(0, 0, 0, 0);
            }
            else
            {
                gameObject.transform.rotation = new Quaternion(0, 180, 0, 0);
            }




            // Only one refresh can be pending: the flag is cleared here and set again by
            // zombie_move 0.7 s later. While a guided bomb holds the zombie, no refresh is
            // scheduled.
            if (!isGuidedBomb && isZombieMove)
            {
                Invoke("zombie_move", 0.7f);
                isZombieMove = false;
            }
            // Moves at most move_speed units per second and stops exactly on the target without
            // overshooting.
            transform.position = Vector3.MoveTowards(transform.position, playerpos, move_speed * Time.deltaTime);

        }
    }
    public void ZombieStatInit()
    {
        // A zero scale keeps the zombie invisible until Spawn restores it.
        gameObject.transform.localScale = new Vector2(0, 0);

        data_zombie = DataMgr.Instance.data_zombie;
        // These casts unbox, so the table cells must hold boxed ints. normal_speed is parsed from
        // its string form, so it accepts any numeric cell.
        attack_damage = (int)(data_zombie[ZomStat]["attack_damage"]);
        total_hp = (int)(data_zombie[ZomStat]["hp"]);

        // Example: hp 55 after one death becomes 55 - ceil(5.5) = 49; after two or more deaths it
        // becomes 55 - ceil(11) = 44.
        if (DataUserInfoMgr.Instance.StageDeathCnt == 1)
        {
            total_hp = total_hp - Mathf.Ceil(total_hp * 0.1f);
        }
        else if (DataUserInfoMgr.Instance.StageDeathCnt > 1)
        {
            total_hp = total_hp - Mathf.Ceil(total_hp * 0.2f);
        }
        cur_hp = total_hp;
        normal_speed = float.Parse(string.Format("{0}", data_zombie[ZomStat]["normal_speed"]));
        drop_coin = (int)data_zombie[ZomStat]["drop_coin"];

        drop_coin += int.Parse(DataMgr.Instance.GetPlayerCharacterData(2));
        // Example: a normal_speed of 2 gives a speed between 1.5 and 2.5, so zombies from the same
        // row move at different speeds.
        move_speed = normal_speed + Random.Range(-0.5f, 0.5f);
        bullet_power = float.Parse(DataMgr.Instance.GetPlayerWeaponGradeData(1));
        PlayerObj = GameObject.Find("Player").transform;

        playerpos = PlayerObj.position;
        bomb_power = DataUserInfoMgr.Instance.UserSubWeaponPower;
        StartCoroutine(Spawn());
    }
    public void ZombieInit()
    {
        // Undoes the death step that turned the collider into a trigger, and Rebind clears the
        // animator's death state; call it when reusing the zombie.
        transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = false;
        Ani_Player.Rebind();
    }
    /// <summary>
    /// Runs through Invoke. It resamples the player's position and allows the next refresh to be
    /// scheduled.
    /// </summary>
    void zombie_move()
    {
        playerpos = PlayerObj.position;
        isZombieMove = true;

    }

    private void OnCollisionEnter2D(Collision2D other)
    {

        if (other.gameObject.tag.Equals("player"))
        {
            isAttack = true;
            isMove = false;
            SoundMgr.Instance.ZomAttackPlaySound(0);
            // The first bite lands at once on contact; later bites come from Attack once per
            // second.
            PlayerObj.GetComponent<PlayerMgr>().PlayerDamage(attack_damage);
            // A chain still waiting from an earlier contact is stopped, so only one bites.
            StopCoroutine("Attack");
            StartCoroutine("Attack");
        }
    }
    private void OnCollisionStay2D(Collision2D other)
    {
        if (other.gameObject.tag.Equals("player"))
        {


            // The trigger is set again on every physics step while contact lasts.
            Ani_Player.SetTrigger("attack");

        

        }
    }
    private void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.tag.Equals("player"))
        {
            isAttack = false;
            // A new enumerator is passed here, so the running Attack coroutine is not stopped; it
            // ends itself by reading isAttack after its wait (a new contact stops it by name).
            StopCoroutine(Attack());
        }
    }

    /// <summary>
    /// Example: total_hp 10 and bullet_power 5 give 5, then 0 (still alive, damage animation), then
    /// -5, which kills.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {

        if (other.gameObject.tag.Equals("bullet") && !isDeath)
        {


            cur_hp -= bullet_power;

            if (cur_hp < 0)
            {
                isMove = false;
                isDeath = true;
                isAttack = false;
                // As a trigger the collider no longer blocks bodies, and isDeath makes later hits
                // ignored.
                transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;
                // Only play mode drops coins; survival mode only notifies its own manager.
                if (DataMgr.Instance.GameMode == "play")
                {
                    GameMgr.Instance.CoinActive(gameObject.transform.position, drop_coin);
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


        // Bomb blasts follow the same below-zero rule, using bomb_power.
        if (other.gameObject.tag.Equals("bombrange") && !isDeath)
        {
            cur_hp -= bomb_power;

            if (cur_hp < 0)
            {
                isMove = false;
                isDeath = true;
                isAttack = false;
                transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;


                Ani_Player.SetBool("death", true);
                Ani_Player.SetTrigger("zombiedeath");
                if (DataMgr.Instance.GameMode == "play")
                {
                    EnemyMgr.Instance.ZombieDeath();
                    GameMgr.Instance.CoinActive(gameObject.transform.position, drop_coin);
                }
                else
                {
                    SurvivalEnemyMgr.Instance.ZombieDeath();
                }
                SoundMgr.Instance.ZomDiePlaySound();
            }
            else
            {
                SoundMgr.Instance.ZomHitPlaySound();


                Ani_Player.SetTrigger("damage");

            }
        }

    }

    /// <summary>
    /// Each physics step overwrites the target with the bomb's position, and Update schedules no
    /// refresh meanwhile.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("bombguided"))
        {
            isGuidedBomb = true;
            playerpos = other.gameObject.transform.position;
        }
    }
    /// <summary>
    /// Once the flag is clear, the next Update schedules a refresh back toward the player.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("bombguided"))
        {
            isGuidedBomb = false;
        }
    }

    /// <summary>
    /// Bites again every second while isAttack holds; once contact has ended, the next tick resumes
    /// walking instead, unless the zombie has died.
    /// </summary>
    IEnumerator Attack()
    {
        yield return new WaitForSeconds(1.0f);
        // If the game has stopped by the end of the wait, the chain ends and isMove stays false.
        if (isGameStart)
        {
            // The attack sound plays on every tick, even when contact has already ended.
            SoundMgr.Instance.ZomAttackPlaySound(0);
            if (isAttack)
            {
                PlayerObj.GetComponent<PlayerMgr>().PlayerDamage(attack_damage);
                // Started by name so that a new contact can stop it by name.
                StartCoroutine("Attack");
            }
            else if (!isDeath)
            {
                isMove = true;

            }
        }

    }

    /// <summary>
    /// After 0.3 s the zombie is shown at full scale and starts walking.
    /// </summary>
    IEnumerator Spawn()
    {

        yield return new WaitForSeconds(0.3f);

        gameObject.transform.localScale = new Vector2(1, 1);
        isMove = true;
    }
}
