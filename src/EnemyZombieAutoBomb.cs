/*
 * Controls one reusable self-destructing zombie. It walks at the player and, once within
 * BombTimeDistance, stops and counts down on a floating counter before it explodes. ZombieStatInit
 * loads its stats and starts the hidden 0.3 s spawn, and Update then steers it toward a target
 * refreshed every 0.4 s. On arrival Update starts two coroutines: BombTimer ticks the displayed
 * count down and then calls Bomb, while BombAttack shakes the camera and damages a player who is
 * nearby. A bullet or a bomb blast can kill it first, which hides the counter, cancels the pending
 * blast and reports the death to the current mode's manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyZombieAutoBomb : MonoBehaviour
{
    Transform PlayerObj;
    /// <summary>
    /// The damage BombAttack deals to a player within 3 units.
    /// </summary>
    public int attack_damage;


    private float total_hp;
    private float cur_hp;
    private float bullet_power;
    private bool isMove;

    public bool isDeath;

    private float PlayerOffsetX;

    private bool isAttack;
    private bool isGuidedBomb;
    private float bomb_power;

    [SerializeField]
    private Animator Ani_Player;

    public int ZomStat;
    private float move_speed;
    private float normal_speed;
    List<Dictionary<string, object>> data_zombie = new List<Dictionary<string, object>>();

    private bool isZombieMove;
    private Vector3 playerpos;

    /// <summary>
    /// Shown for the whole countdown and hidden when it ends or the zombie is killed.
    /// </summary>
    public GameObject BombEff;

    private int drop_coin;
    private bool isGameStart;


 
    /// <summary>
    /// Holds the TextMesh that displays the remaining count.
    /// </summary>
    [SerializeField]
    private GameObject BombTime;
   /// <summary>
   /// The starting count. Each step takes 1.1 s, so the countdown lasts BombCount * 1.1 s.
   /// </summary>
   [SerializeField]
    private int BombCount;

    private int BombTimeCount;

    /// <summary>
    /// The distance to the live player at which the countdown starts.
    /// </summary>
    [SerializeField]
    private float BombTimeDistance;

    private float player_distance;

    public static EnemyZombieAutoBomb Instance = null;
    private void Awake()
    {
        Instance = this;
        isGuidedBomb = false;
        isDeath = false;
        isAttack = false;
        isZombieMove = true;
    }
    private void OnEnable()
    {
        isDeath = false;
        isMove = false;

      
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
            // Unlike the plain zombie, this one faces the live player, not the cached target.
            PlayerOffsetX = PlayerObj.position.x - transform.position.x;

            if (PlayerOffsetX < 0)
            {
                gameObject.transform.rotation = new Quaternion(0, 0, 0, 0);
                // The counter gets the same turn as the body.
                BombTime.transform.localRotation = new Quaternion(0, 0, 0, 0);
            }
            else
            {
                gameObject.transform.rotation = new Quaternion(0, 180, 0, 0);
                BombTime.transform.localRotation = new Quaternion(0, 180, 0, 0);
            }




            if (!isGuidedBomb && isZombieMove)
            {
                Invoke("zombie_move", 0.4f);
                isZombieMove = false;
            }
            transform.position = Vector3.MoveTowards(transform.position, playerpos, move_speed * Time.deltaTime);


            // Measured to the live player, not to the target point.
            player_distance = Vector3.Distance(gameObject.transform.position, PlayerObj.position);

            if (player_distance < BombTimeDistance)
            {
 
         
          



                // Clearing isMove makes this branch run once per approach; the zombie stands still
                // while it counts down.
                isMove = false;


                 BombTimeCount = BombCount;
               BombTime.transform.GetComponent<TextMesh>().text = string.Format("{0}", BombTimeCount);
                BombTime.SetActive(true);
                BombEff.SetActive(true);
                StartCoroutine(BombTimer());
                // Blast damage runs on its own 3 s timer, independent of the counter, so the two
                // timings must be kept in step by hand. Being shot dead first stops it.
                StartCoroutine("BombAttack");
            }
        }
    }


    public void ZombieStatInit()
    {
        gameObject.transform.localScale = new Vector2(0, 0);

        data_zombie = DataMgr.Instance.data_zombie;
        attack_damage = (int)(data_zombie[ZomStat]["attack_damage"]);
        total_hp = (int)(data_zombie[ZomStat]["hp"]);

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
        // Unlike the plain zombie, the speed gets no random jitter.
        move_speed = normal_speed;
        bullet_power = float.Parse(DataMgr.Instance.GetPlayerWeaponGradeData(1));
        PlayerObj = GameObject.Find("Player").transform;

        playerpos = PlayerObj.position;
        bomb_power = DataUserInfoMgr.Instance.UserSubWeaponPower;

        StartCoroutine(Spawn());
    }
    public void ZombieInit()
    {
        transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = false;
        Ani_Player.Rebind();
    }
    void zombie_move()
    {
        isZombieMove = true;
        playerpos = PlayerObj.position;

    }
    /// <summary>
    /// The countdown's end. The zombie kills itself without dropping coins, and the isDeath check
    /// keeps an already killed zombie from being reported twice.
    /// </summary>
    void Bomb()
    {
        if (!isDeath)
        {
            isDeath = true;
            cur_hp = -1;
            transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;
            if (DataMgr.Instance.GameMode == "play")
            {
                EnemyMgr.Instance.ZombieDeath();
            }
            else
            {
                SurvivalEnemyMgr.Instance.ZombieDeath();
            }
            SoundMgr.Instance.ZomAttackPlaySound(3);
            Ani_Player.SetBool("death", true);
            Ani_Player.SetTrigger("zombiedeath");
        }
      


    }
    /// <summary>
    /// Example: BombCount 3 shows 3, then 2 at 1.1 s, then 1 at 2.2 s, and Bomb runs at 3.3 s,
    /// while BombAttack strikes at 3.0 s.
    /// </summary>
    IEnumerator BombTimer()
    {
        yield return new WaitForSeconds(1.1f);
        // A kill does not stop this chain; when it ends, Bomb does nothing because isDeath is
        // already set, and only the counter and effect are hidden again.
        if (BombTimeCount > 1)
        {
            BombTimeCount--;
            BombTime.transform.GetComponent<TextMesh>().text = string.Format("{0}", BombTimeCount);


            StartCoroutine(BombTimer());
        }
        else
        {
            BombTime.SetActive(false);
            BombEff.SetActive(false);
            Bomb();
        }
    }

    /// <summary>
    /// The blast radius of 3 units is fixed and has nothing to do with BombTimeDistance.
    /// </summary>
    IEnumerator BombAttack()
    {
        yield return new WaitForSeconds(3.0f);
        CameraCtrl.Instance.CameraShake();
        if(Vector3.Distance(this.gameObject.transform.position,PlayerObj.position)<3.0f)
        {
            PlayerObj.GetComponent<PlayerMgr>().PlayerDamage(attack_damage);

        }

    }

    /// <summary>
    /// A hit that does not kill only plays a sound; this class sets no damage animation.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {

        if (other.gameObject.tag.Equals("bullet") && !isDeath)
        {
            cur_hp -= bullet_power;

            if (cur_hp < 0)
            {
             

                // Hides the counter and effect and stops the pending blast of a killed zombie.
                BombTime.SetActive(false);
                BombEff.SetActive(false);
                // Stopping by name works because Update started BombAttack by name.
                StopCoroutine("BombAttack");
                isDeath = true;
                transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;
                if (DataMgr.Instance.GameMode == "play")
                {
                    GameMgr.Instance.CoinActive(gameObject.transform.position, drop_coin);
                }
                isMove = false;
                if (DataMgr.Instance.GameMode == "play")
                {
                    EnemyMgr.Instance.ZombieDeath();
                }
                else
                {
                    SurvivalEnemyMgr.Instance.ZombieDeath();
                }
                SoundMgr.Instance.ZomAttackPlaySound(3);
                Ani_Player.SetBool("death", true);
                Ani_Player.SetTrigger("zombiedeath");
            }
            else
            {
                SoundMgr.Instance.ZomHitPlaySound();

            }
        }
        // Bomb blasts follow the same below-zero rule, using bomb_power.
        if (other.gameObject.tag.Equals("bombrange") && !isDeath)
        {
            cur_hp -= bomb_power;

            if (cur_hp < 0)
            {
               
                BombTime.SetActive(false);
                BombEff.SetActive(false);
                StopCoroutine("BombAttack");
                transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;
                if (DataMgr.Instance.GameMode == "play")
                {
                    GameMgr.Instance.CoinActive(gameObject.transform.position, drop_coin);
                    EnemyMgr.Instance.ZombieDeath();
                }
                else
                {
                    SurvivalEnemyMgr.Instance.ZombieDeath();
                }
                isDeath = true;
                isMove = false;
                SoundMgr.Instance.ZomAttackPlaySound(3);
                Ani_Player.SetBool("death", true);
                Ani_Player.SetTrigger("zombiedeath");
            }
            else
            {
                SoundMgr.Instance.ZomHitPlaySound();

            }
        }

    }


    /// <summary>
    /// Each physics step overwrites the target with the bomb's position, and no refresh is
    /// scheduled while the zombie is inside.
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
    /// After 0.3 s the zombie is shown at full scale and starts walking.
    /// </summary>
    IEnumerator Spawn()
    {

        yield return new WaitForSeconds(0.3f);

        gameObject.transform.localScale = new Vector2(1, 1);
        isMove = true;
    }
}
