using UnityEngine;

public class ZombieAnim : MonoBehaviour
{
    // 좀비부모
    [SerializeField] GameObject  ParentObj;
    // 대미지 숫자 Ani
    [SerializeField] Animator Ani_DamageNum;

    /// <summary>
    /// BoxCollider 끄기
    /// </summary>
    public void ZombieDeath()
    {
        // Only the parent's collider is turned off, so the dead zombie stops taking hits while its
        // object stays active.
        ParentObj.GetComponent<BoxCollider2D>().enabled = false;
    }

    /// <summary>
    /// Animation-event target with an empty body.
    /// </summary>
    public void ZombieDamageNum()
    {
    }
}
