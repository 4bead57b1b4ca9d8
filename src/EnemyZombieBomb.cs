/*
 * Controls one reusable zombie that explodes when it touches the player or is killed.
 * ZombieStatInit loads its stats and starts the hidden 0.3 s spawn, and Update walks the zombie
 * toward a target refreshed every 0.4 s. The collision and trigger handlers share one ending: mark
 * the zombie dead, make its collider a trigger, set isBomb on its EnemyBomb component, show
 * BombEff, shake the camera and report the death to the current mode's manager. Only a kill by
 * bullet or blast drops coins, and only in play mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyZombieBomb : MonoBehaviour
{

    Transform PlayerObj;
    /// <summary>
    /// Loaded from the table but not applied to the player anywhere in this class.
    /// </summary>
    public int attack_damage;


    private float total_hp;
    private float cur_hp;
    private float bullet_power;
    private bool isMove;

  /// <summary>
  /// Guards every death path, so each zombie explodes and is reported once.
  /// </summary>
  public  bool isDeath;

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
    /// <summary>
    /// Snapshot of the player's position taken by zombie_move, or the guided bomb's position while
    /// the zombie is inside its trigger.
    /// </summary>
    private Vector3 playerpos;

    /// <summary>
    /// Shown on every death path and left on until ZombieInit hides it.
    /// </summary>
    public GameObject BombEff;

    private int drop_coin;
    private bool isGameStart;
    public static EnemyZombieBomb Instance = null;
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
            // Faces the live player rather than the cached target.
            PlayerOffsetX = PlayerObj.position.x - transform.position.x;

            if (PlayerOffsetX < 0)
            {
                gameObject.transform.rotation = new Quaternion(0, 0, 0, 0);
            }
            else
            {
                gameObject.transform.rotation = new Quaternion(0, 180, 0, 0);
            }



       
            // Only one refresh can be pending: the flag is cleared here and set again by
            // zombie_move 0.4 s later.
            if (!isGuidedBomb && isZombieMove)
            {
                Invoke("zombie_move", 0.4f);
                isZombieMove = false;
            }
            // Moves at most move_speed units per second and stops exactly on the target.
            transform.position = Vector3.MoveTowards(transform.position, playerpos, move_speed * Time.deltaTime);

         


        }
    }


    public void ZombieStatInit()
    {
        // A zero scale keeps the zombie invisible until Spawn restores it.
        gameObject.transform.localScale = new Vector2(0, 0);

        data_zombie = DataMgr.Instance.data_zombie;
        attack_damage = (int)(data_zombie[ZomStat]["attack_damage"]);
        total_hp = (int)(data_zombie[ZomStat]["hp"]);

        // Example: hp 40 after one death becomes 40 - ceil(4) = 36; after two or more deaths it
        // becomes 40 - 8 = 32.
        if (DataUserInfoMgr.Instance.StageDeathCnt == 1)
        {
            total_hp = total_hp - Mathf.Ceil(total_hp * 0.1f);
        }
        else if(DataUserInfoMgr.Instance.StageDeathCnt>1)
        {
            total_hp = total_hp - Mathf.Ceil(total_hp *0.2f);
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
    /// <summary>
    /// Besides restoring the solid collider and the animator, it hides the explosion left on by the
    /// last death.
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
    /// Touching the player sets off the explosion at once, with no coin drop; setting cur_hp to -1
    /// keeps hp in line with the dead state.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other)
    {

        if (other.gameObject.tag.Equals("player") && !isDeath)
        {
            isDeath = true;
            BombEff.SetActive(true);
            CameraCtrl.Instance.CameraShake();
            isMove = false;
            cur_hp = -1;
            transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;
            // GetComponent returns null when the component is missing, so this line needs an
            // EnemyBomb on the same object.
            transform.gameObject.transform.GetComponent<EnemyBomb>().isBomb = true;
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

    private void OnTriggerEnter2D(Collider2D other)
    {

        // Example: cur_hp 6 and bullet_power 3 give 3, then 0 (still alive), then -3, which
        // explodes.
        if (other.gameObject.tag.Equals("bullet") && !isDeath)
        {
            cur_hp -= bullet_power;

            if (cur_hp < 0)
            {
                isDeath = true;
                transform.gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;
                if (DataMgr.Instance.GameMode == "play")
                {
                    GameMgr.Instance.CoinActive(gameObject.transform.position, drop_coin);
                }
                transform.gameObject.transform.GetComponent<EnemyBomb>().isBomb = true;
                BombEff.SetActive(true);
                CameraCtrl.Instance.CameraShake();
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

                // Unlike the plain zombie, this one plays its hit animation through the damagebomb
                // trigger.
                Ani_Player.SetTrigger("damagebomb");

            }
        }
        // Bomb blasts follow the same below-zero rule, using bomb_power.
        if (other.gameObject.tag.Equals("bombrange") && !isDeath)
        {
            cur_hp -= bomb_power;

            if (cur_hp < 0)
            {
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
                transform.gameObject.transform.GetComponent<EnemyBomb>().isBomb = true;
                isDeath = true;
                BombEff.SetActive(true);
                CameraCtrl.Instance.CameraShake();

                isMove = false;
                SoundMgr.Instance.ZomAttackPlaySound(3);
                Ani_Player.SetBool("death", true);
                Ani_Player.SetTrigger("zombiedeath");
            }
            else
            {
                SoundMgr.Instance.ZomHitPlaySound();

                Ani_Player.SetTrigger("damagebomb");

            }
        }

    }

    /// <summary>
    /// Each physics step overwrites the target with the bomb's position, and no refresh is
    /// scheduled meanwhile.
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
