using UnityEngine;

public class ZombieSantaAnim : MonoBehaviour
{
    // 좀비부모
    [SerializeField] GameObject ParentObj;

    /// <summary>
    /// 좀비 초기화
    /// </summary>
    public void ZombieDeath()
    {
        // 초기화
        EnemyZombieSanta.Instance.ZombieInit();

        // Deactivated after the reset, so the next spawn starts from initial state.
        ParentObj.SetActive(false);
    }
}
