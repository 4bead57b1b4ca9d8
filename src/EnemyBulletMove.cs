/*
 * Moves a pooled enemy bullet along its local up axis while a child sprite spins. The bullet
 * retires after travelling 8.5 units from where it first moved, or on touching anything tagged
 * player, wall or barrier. Retiring deactivates the object and disables its CapsuleCollider2D.
 * EnemyFire watches for that disabled collider to reclaim the bullet and return it to its pool.
 */
using UnityEngine;

public class EnemyBulletMove : MonoBehaviour
{   
    private float MoveSpeed;
    private float DestroyDistance;

    /// <summary>
    /// Start point measured from; captured on the first Update of each use while setPrev is false.
    /// </summary>
    private Vector3 PrevPos;
    private bool setPrev;

    private GameObject PlayerObj;

    public GameObject Bullet;

    public int attack_damage;
    
    private void Awake() {
        setPrev = false;
    }

    private void OnEnable() {
        iTween.RotateBy(Bullet, iTween.Hash("amount", new Vector3(0f, 0f, 1f), "time", 1f, "easetype", "linear", "looptype", iTween.LoopType.loop));
    }

    private void Start() {
        PlayerObj = GameObject.Find("Player");

        MoveSpeed = 3.5f;
        DestroyDistance = 8.5f;

        iTween.RotateBy(Bullet, iTween.Hash("amount", new Vector3(0f, 0f, 1f), "time", 2f, "easetype", "linear", "looptype", iTween.LoopType.loop));
    }

    private void Update() 
    {   
        if (setPrev == false)
        {
            PrevPosCheck();
        }
        

        // Translate works in local space, so the bullet keeps the heading it was given at spawn;
        // at 3.5 units/s it covers 8.5 units in about 2.4 s.
        transform.Translate(Vector2.up * MoveSpeed * Time.deltaTime);

        float distance = Vector3.Distance(PrevPos, this.gameObject.transform.position);

        // Travel distance in any direction: 8.5 units from the start point.
        if(distance >= DestroyDistance)
        {   
            this.gameObject.SetActive(false);
            this.gameObject.GetComponent<CapsuleCollider2D>().enabled = false;
            // Clearing setPrev makes the next reuse record a fresh start point instead of
            // measuring from this shot's origin.
            setPrev = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D other) 
    {
        if (other.gameObject.tag.Equals("player")) 
        {
            // Damage goes to the PlayerMgr on the object found by the name "Player", not to the
            // collider that was hit.
            PlayerObj.GetComponent<PlayerMgr>().PlayerDamage(attack_damage);
        }

        if (other.gameObject.tag.Equals("player") || other.gameObject.tag.Equals("wall") || other.gameObject.tag.Equals("barrier"))
        {   
            this.gameObject.SetActive(false);
            this.gameObject.GetComponent<CapsuleCollider2D>().enabled = false;
            setPrev = false;
        }
    }

    private void PrevPosCheck()
    {
        setPrev = true;
        PrevPos = this.gameObject.transform.position;
    }
}
