/*
 * On ZombieDeath, calls ZombieInit on the shared EnemyZombieHolloween instance, then deactivates
 * the parent object.
 */
using UnityEngine;

public class ZombieHolloweenAnim : MonoBehaviour
{
    // 좀비부모
    [SerializeField] GameObject ParentObj;

    /// <summary>
    /// 좀비 초기화
    /// </summary>
    public void ZombieDeath()
    {
        EnemyZombieHolloween.Instance.ZombieInit();

        ParentObj.SetActive(false);
    }
}
