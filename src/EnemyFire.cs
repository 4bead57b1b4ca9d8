/*
 * Fires pooled bullets at the player while the player is inside this object's trigger and the
 * current mode's manager reports the game started. Each Update refreshes the player position. When
 * FireState allows, a coroutine closes it for three seconds, and FireType launches either one
 * aimed bullet or, for the zombiebullet_big prefab, a three-bullet spread. BulletArray tracks up
 * to nine issued bullets. A slot whose bullet has disabled its own collider is re-armed, handed
 * back to the MemoryPool and freed. Each bullet's damage is copied from the EnemyZombieGun on
 * EnemyObj's parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyFire : MonoBehaviour
{
    private GameObject PlayerObj;

    public GameObject EnemyBullet;
    public Transform BulletLocation;

    private float FireDelay;

    public bool FireState;
    public bool FireTarget;

    public int attack_damage;

    /// <summary>
    /// Candidate bullet prefabs; Start takes the one at GunIdx, which it sets to 0, and its name
    /// decides the fire pattern.
    /// </summary>
    public GameObject[] bullet;

    private int BulletMaxPool;
    private MemoryPool MPool;
    /// <summary>
    /// One slot per pooled bullet: null means free, non-null means issued and not yet reclaimed.
    /// </summary>
    private GameObject[] BulletArray;

    private Vector3 TargetPos;
    /// <summary>
    /// Player position at the previous aim; equality with TargetPos means the player has not moved
    /// between shots.
    /// </summary>
    private Vector3 TargetPosPrev;

    private int GunIdx;
    private int GunType;

    private List<int> BulletGroup = new List<int>();
    /// <summary>
    /// Subtracting 90 aims straight, so these offsets scatter a shot by 40, 25 or 15 degrees to
    /// either side.
    /// </summary>
    private List<float> TargetAngleRnd = new List<float>();

    [SerializeField]
    private GameObject EnemyObj;

    private bool isGameStart;

    private void OnApplicationQuit() 
    {
        MPool.Dispose();
    }

    private void Awake() 
    {
        BulletMaxPool = 9;
        FireTarget = false;
        FireState = true;

        isGameStart = true;

        TargetAngleRnd.Clear();
        TargetAngleRnd.Add(50f);
        TargetAngleRnd.Add(65f);
        TargetAngleRnd.Add(75f);

        TargetAngleRnd.Add(105f);
        TargetAngleRnd.Add(115f);
        TargetAngleRnd.Add(130f);
        
    }

    private void Start() 
    {
        PlayerObj = GameObject.Find("Player");

        GunIdx = 0;
        
        // GunType 1 selects the three-bullet spread, 0 the single shot.
        if (bullet[GunIdx].name.Equals("zombiebullet_big"))
        {
            GunType = 1;
        }
        else
        {
            GunType = 0;
        }
        EnemyBullet = bullet[GunIdx];

        FireDelay = 3f; 
        
        MPool = new MemoryPool();
        MPool.Create(EnemyBullet, BulletMaxPool);
        // Slot count equals pool capacity (9), so every pooled bullet has a slot.
        BulletArray = new GameObject[BulletMaxPool];
    }

    private void Update() 
    {
        // The start flag comes from GameMgr in "play" mode and from SurvivalMgr in any other mode.
        if (DataMgr.Instance.GameMode == "play")
        {
            isGameStart = GameMgr.Instance.isGameStart;
        }
        else
        {
            isGameStart = SurvivalMgr.Instance.isGameStart;
        }
        

        if (isGameStart)
        {
            TargetPos = PlayerObj.transform.position;

            zombieFire();
        }
        
    }

    private void zombieFire() 
    {
        if (FireTarget)
        {
            if (FireState)
            {
                // The coroutine runs up to its first yield at once, setting FireState false, so
                // this branch fires at most once per delay window.
                StartCoroutine(FireCycleControl());
                
                FireType(GunType);

                
            }

            // Reclaim pass: a retired bullet has disabled its collider, so its object and collider
            // are re-enabled before RemoveItem and the slot is cleared.
            for(int i=0; i < BulletMaxPool; i++)
            {
                if (BulletArray[i] && !BulletArray[i].GetComponent<CapsuleCollider2D>().enabled)
                {
                    BulletArray[i].SetActive(true);
                    BulletArray[i].GetComponent<CapsuleCollider2D>().enabled = true;
                    MPool.RemoveItem(BulletArray[i]);
                    BulletArray[i] = null;
                }
            }
        }
    }

    private IEnumerator FireCycleControl()
    {   
        FireState = false;
        yield return new WaitForSeconds(FireDelay);

        FireState = true;
    }

    private float GetAngle(Vector3 vStart, Vector3 vEnd)
    {
        Vector3 v = vEnd - vStart;

        // Atan2 gives the direction from vStart to vEnd in degrees, counterclockwise from +x; a
        // target straight above gives 90.
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }

    public Vector3 TargetAngle()
    {   
        Vector3 aimAngle;

        // A stationary player gets an exact shot and a moving one gets a random offset;
        // TargetPosPrev starts as the zero vector.
        if (TargetPosPrev == TargetPos)
        {
            // Minus 90 turns the x-axis angle into a z rotation whose local up faces the target:
            // target above gives 90 - 90 = 0, so the bullet flies straight up.
            aimAngle = new Vector3(0, 0, GetAngle(this.gameObject.transform.position, TargetPos) - 90);
        }
        else 
        {
            // Random.Range with int arguments excludes the upper bound, so every offset can be
            // picked.
            aimAngle = new Vector3(0, 0, GetAngle(this.gameObject.transform.position, TargetPos) - TargetAngleRnd[Random.Range(0, TargetAngleRnd.Count)]);
        }

        TargetPosPrev = TargetPos;
        
        return aimAngle;
    }

    private void FireType(int idx)
    {
        if(idx == 0)
        {
            for(int i=0; i < BulletMaxPool; i++)
            {
                if(BulletArray[i] == null)
                {
                    SoundMgr.Instance.ZomAttackPlaySound(1);
                    // Only the first free slot is filled before the break, so one bullet leaves
                    // per fire.
                    BulletArray[i] = MPool.NewItem();

                    // Damage is read from the parent gun zombie at spawn, so later changes affect
                    // only later bullets.
                    BulletArray[i].GetComponent<EnemyBulletMove>().attack_damage = EnemyObj.transform.parent.GetComponent<EnemyZombieGun>().attack_damage;

                    // BulletLocation is rotated first and the bullet copies its position and
                    // rotation.
                    BulletLocation.transform.eulerAngles = TargetAngle();
                    BulletArray[i].transform.position = BulletLocation.transform.position;
                    BulletArray[i].transform.rotation = BulletLocation.transform.rotation;

                    break;
                }
            }
        }
        else
        {
            BulletGroup.Clear();
            for(int i=0; i < BulletMaxPool; i++)
            {
                if(BulletArray[i] == null)
                {
                    BulletGroup.Add(i);

                    // Free slots are gathered until three are found; with fewer than three free,
                    // nothing fires and the next attempt gathers them again from zero.
                    if(BulletGroup.Count == 3)
                    {
                        for(int j=0; j < 3; j++)
                        {
                            SoundMgr.Instance.ZomAttackPlaySound(1);

                            // The spread aims directly with no random offset; a player due right
                            // gives 0 - 90 = -90, with sides at -60 and -120.
                            Vector3 aimAngle = new Vector3(0, 0, GetAngle(this.gameObject.transform.position, TargetPos) - 90);
                            Vector3 aimAngleLeft = new Vector3(0, 0, aimAngle.z + 30);
                            Vector3 aimAngleRight = new Vector3(0, 0, aimAngle.z - 30);

                            // BulletGroup maps spread index j to the free slot gathered for it.
                            BulletArray[BulletGroup[j]] = MPool.NewItem();
                            BulletArray[BulletGroup[j]].GetComponent<EnemyBulletMove>().attack_damage = EnemyObj.transform.parent.GetComponent<EnemyZombieGun>().attack_damage;

                            if(j == 0)
                            {
                                BulletLocation.transform.eulerAngles = aimAngle;
                            }
                            else if(j == 1)
                            {
                                BulletLocation.transform.eulerAngles = aimAngleLeft;
                            }
                            else if(j == 2)
                            {
                                BulletLocation.transform.eulerAngles = aimAngleRight;
                            }

                            BulletArray[BulletGroup[j]].transform.position = BulletLocation.transform.position;
                            BulletArray[BulletGroup[j]].transform.rotation = BulletLocation.transform.rotation;       
                        }
                        // Cleared so the next fire attempt gathers slots from zero.
                        BulletGroup.Clear();
                        break;
                    }
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other) 
    {
        if (other.gameObject.tag.Equals("player")) 
        {
            // Entering starts firing and flags the parent gun zombie as shooting; OnTriggerExit2D
            // reverses both.
            FireTarget = true;
            EnemyObj.transform.parent.GetComponent<EnemyZombieGun>().isShoot = true;

        }
    }

    private void OnTriggerExit2D(Collider2D other) 
    {
        if (other.gameObject.tag.Equals("player")) 
        {
            FireTarget = false;
            EnemyObj.transform.parent.GetComponent<EnemyZombieGun>().isShoot = false;
        }
    }
}
