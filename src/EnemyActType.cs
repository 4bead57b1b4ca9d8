/*
 * Exposes one integer act type through the last-awoken static Instance.
 */
using UnityEngine;

public class EnemyActType : MonoBehaviour {
    public int EnemyActTypeNo;
    public static EnemyActType Instance = null;

    private void Awake()
    {
        Instance = this;
    }
}
