/*
 * Sets up a zombie enemy that wears a skin chosen by stage, chases the player by moving its
 * EnemyGun object and dies to bullets or bombs. Awake builds the skin-name list and the sprite
 * lookup once, and OnEnable then picks a skin. ZombieStatInit is called from outside: it loads
 * stats from row ZomStat of DataMgr.Instance.data_zombie, finds the Player and starts Spawn, which
 * shows the zombie and enables movement 0.3 seconds later. Update chases playerpos, which
 * zombie_move refreshes every 0.7 seconds unless a guided bomb holds it. ZombieInit undoes the
 * collider, animator and fire changes that death and use leave behind.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyZombieGun : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so with several zombies alive it refers to the one awakened most
    /// recently.
    /// </summary>
    public static EnemyZombieGun Instance = null;

    Transform PlayerObj;
    public int attack_damage;
    /// <summary>
    /// Each bullet hit subtracts bullet_power from cur_hp; total_hp is the starting value after the
    /// death-count discount.
    /// </summary>
    float total_hp, cur_hp, bullet_power;
    /// <summary>
    /// While true, Update stops chasing; this class itself only resets it to false, in Awake and
    /// OnEnable.
    /// </summary>
    public bool isShoot;
    float PlayerOffsetX;
    bool isGuidedBomb;
    float bomb_power;

    [SerializeField] Animator Ani_Player;
    bool isZombieMove;
    Vector3 playerpos;
    bool isMove;
    /// <summary>
    /// Row index into DataMgr.Instance.data_zombie; it must be set before ZombieStatInit reads it.
    /// </summary>
    public int ZomStat;
    float move_speed;
    float normal_speed;
    float attack_speed;
    public bool isDeath;
    int drop_coin;
    [SerializeField] GameObject FireObj;
    [SerializeField] GameObject EnemyGun;
    bool isGameStart;
    [SerializeField] SpriteRenderer[] SkinBody;

    List<Dictionary<string, object>> data_zombie = new List<Dictionary<string, object>>();

    Dictionary<string, Sprite> Dic_ZombieIcon = new Dictionary<string, Sprite>();
    List<string> ResourceName = new List<string>();
    int ResourceMax;

    private void Awake()
    {
        Instance = this;
        isGuidedBomb = false;
        isShoot = false;
        isZombieMove = true;
        isDeath = false;

        // Order matters because OnEnable draws only from the first ResourceMax entries, so earlier
        // names unlock at lower stages.
        ResourceName.Clear();
        ResourceName.Add("Z002");
        ResourceName.Add("Z009");
        ResourceName.Add("Z010");
        ResourceName.Add("Z011");
        ResourceName.Add("Z012");

        // Sprites are keyed by asset name. Add throws if two atlas sprites share a name, and
        // OnEnable throws KeyNotFoundException if a part sprite for the chosen skin is missing.
        Sprite[] zombieInfo = Resources.LoadAll<Sprite>("Atlases/Zombie_01");
        Dic_ZombieIcon.Clear();
        for (int i = 0, nMax = zombieInfo.Length; i < nMax; i++)
        {
            Dic_ZombieIcon.Add(zombieInfo[i].name, zombieInfo[i]);
        }
    }

    void OnEnable()
    {
        isMove = false;
        isShoot = false;
        isDeath = false;

        int curGameStage;

        if (DataMgr.Instance.GameMode == "play")
        {
            curGameStage = PlayerPrefs.GetInt("GameStage", 1);
        }
        else
        {
            curGameStage = PlayerPrefs.GetInt("GameStageSurvival", 1);
        }

        // Stage bands set how many skins are eligible: stage 3 gives 1, 7 gives 2, 15 gives 3, 25
        // gives 4, and 31 or higher gives 5. Stage 0 or below falls into the first band.
        if (curGameStage < 6)
        {
            ResourceMax = 1;
        }
        else if (curGameStage > 5 && curGameStage < 11)
        {
            ResourceMax = 2;
        }
        else if (curGameStage > 10 && curGameStage < 21)
        {
            ResourceMax = 3;
        }
        else if (curGameStage > 20 && curGameStage < 31)
        {
            ResourceMax = 4;
        }
        else
        {
            ResourceMax = 5;
        }

        // The integer Random.Range excludes its upper bound, so ResourceMax 2 picks index 0 or 1,
        // meaning Z002 or Z009.
        string curZombieName = ResourceName[Random.Range(0, ResourceMax)];
        // SkinBody needs at least eight renderers, and both leg renderers get the same _leg
        // sprite.
        SkinBody[0].sprite = Dic_ZombieIcon[string.Format("{0}_arm", curZombieName)];
        SkinBody[1].sprite = Dic_ZombieIcon[string.Format("{0}_face01", curZombieName)];
        SkinBody[2].sprite = Dic_ZombieIcon[string.Format("{0}_face02", curZombieName)];
        SkinBody[3].sprite = Dic_ZombieIcon[string.Format("{0}_face03", curZombieName)];
        SkinBody[4].sprite = Dic_ZombieIcon[string.Format("{0}_face04", curZombieName)];
        SkinBody[5].sprite = Dic_ZombieIcon[string.Format("{0}_body", curZombieName)];
        SkinBody[6].sprite = Dic_ZombieIcon[string.Format("{0}_leg", curZombieName)];
        SkinBody[7].sprite = Dic_ZombieIcon[string.Format("{0}_leg", curZombieName)];
    }

    void Update()
    {
        // The start flag is re-read every frame, so a stopped game clears isMove at once; only
        // Spawn sets isMove back to true.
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

        // PlayerObj is assigned only in ZombieStatInit, so that call must come before the first
        // Update. A negative offset means the player is to the left, which keeps the identity
        // rotation; otherwise the 180 rotation mirrors the sprite.
        PlayerOffsetX = PlayerObj.position.x - transform.position.x;

        if (PlayerOffsetX < 0)
        {
            transform.rotation = new Quaternion(0, 0, 0, 0);
        }
        else
        {
            transform.rotation = new Quaternion(0, 180, 0, 0);
        }

        if (isMove && isShoot == false)
        {
            // Only EnemyGun moves here, not this transform. It moves at move_speed units per
            // second toward playerpos, a snapshot of the target position rather than the live
            // player.
            EnemyGun.transform.position = Vector3.MoveTowards(EnemyGun.transform.position, playerpos, move_speed * Time.deltaTime);

            // isZombieMove keeps a single zombie_move pending at a time. While a guided bomb
            // overlaps, no new refresh is scheduled, so the target stays on the bomb.
            if (isGuidedBomb == false && isZombieMove)
            {
                Invoke("zombie_move", 0.7f);
                isZombieMove = false;
            }
        }
    }

    public void ZombieStatInit()
    {
        // Scale 0 hides the zombie until Spawn restores it.
        gameObject.transform.localScale = new Vector2(0.0f, 0.0f);

        data_zombie = DataMgr.Instance.data_zombie;

        attack_damage = (int)data_zombie[ZomStat]["attack_damage"];

        total_hp = (int)data_zombie[ZomStat]["hp"];

        // Example: 95 hp with one stage death becomes 95 - ceil(9.5) = 85; with two or more deaths
        // it becomes 95 - 19 = 76.
        if (DataUserInfoMgr.Instance.StageDeathCnt == 1)
        {
            total_hp = total_hp - Mathf.Ceil(total_hp * 0.1f);
        }
        else if (DataUserInfoMgr.Instance.StageDeathCnt > 1)
        {
            total_hp = total_hp - Mathf.Ceil(total_hp * 0.2f);
        }
        

        cur_hp = total_hp;
        // Formatting and then parsing accepts any numeric type stored in the table, whereas the
        // (int) casts need boxed ints and throw on other types.
        normal_speed = float.Parse(string.Format("{0}", data_zombie[ZomStat]["normal_speed"]));
        move_speed = normal_speed;
        drop_coin = (int)data_zombie[ZomStat]["drop_coin"];
        // The coin reward adds the player character's data at index 2, parsed as an integer.
        drop_coin = drop_coin + int.Parse(DataMgr.Instance.GetPlayerCharacterData(2));

        bullet_power = float.Parse(DataMgr.Instance.GetPlayerWeaponGradeData(1));
        // The initial target is wherever the object named Player stands at this moment.
        PlayerObj = GameObject.Find("Player").transform;
        playerpos = PlayerObj.position;
        bomb_power = DataUserInfoMgr.Instance.UserSubWeaponPower;

        StartCoroutine(Spawn());
    }

    public void ZombieInit()
    {
        // This restores a solid collider after death made it a trigger, and resets animator state
        // such as the death bool. It also re-arms the EnemyFire flags and returns the zombie to
        // its parent's origin.
        transform.GetComponent<BoxCollider2D>().isTrigger = false;
        Ani_Player.Rebind();
        FireObj.transform.GetComponent<EnemyFire>().FireTarget = false;
        FireObj.transform.GetComponent<EnemyFire>().FireState = true;
        gameObject.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// This runs from the Invoke in Update; it reopens the scheduling gate and retargets the live
    /// player position.
    /// </summary>
    void zombie_move()
    {
        isZombieMove = true;

        playerpos = PlayerObj.position;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The isDeath guard makes the death handling, including coin drop and manager
        // notification, run only once, even if more hits arrive during the death animation.
        if (other.gameObject.tag.Equals("bullet") && isDeath==false)
        {
            cur_hp = cur_hp - bullet_power;

            if (cur_hp <= 0)
            {
                isMove = false;
                isDeath = true;

                // As a trigger the zombie stops blocking physically, and further hits are ignored
                // by the isDeath check.
                gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;

                // Coins drop only in play mode; any other mode only reports the death to
                // SurvivalEnemyMgr.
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

        // A bomb blast follows the same path as a bullet hit, but subtracts bomb_power.
        if (other.gameObject.tag.Equals("bombrange") && isDeath == false)
        {
            cur_hp = cur_hp - bomb_power;

            if (cur_hp <= 0)
            {
                isMove = false;
                isDeath = true;

                gameObject.transform.GetComponent<BoxCollider2D>().isTrigger = true;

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
        // This runs every physics step during overlap, so playerpos follows a moving bomb; a
        // zombie_move already scheduled can still point it back at the player once.
        if (other.gameObject.tag.Equals("bombguided"))
        {
            isGuidedBomb = true;
            playerpos = other.gameObject.transform.position;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Leaving the bomb lets Update schedule a normal retarget again, 0.7 seconds later.
        if (other.gameObject.tag.Equals("bombguided"))
        {
            isGuidedBomb = false;
        }
    }

    /// <summary>
    /// The zombie stays invisible and still for 0.3 seconds, then appears and starts chasing.
    /// </summary>
    IEnumerator Spawn()
    {
        yield return new WaitForSeconds(0.3f);
        this.gameObject.transform.localScale = new Vector2(1.0f, 1.0f);
        isMove = true;
    }
}
