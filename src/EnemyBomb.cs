using UnityEngine;

/// <summary>
/// On the bomb zombie: once it explodes (isBomb, its collider now a trigger) the player inside takes
/// the zombie's attack damage once.
/// </summary>
public class EnemyBomb : MonoBehaviour
{
    public bool isBomb;

    private void OnEnable()
    {
        isBomb = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        BombDamage(other);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        BombDamage(other);
    }

    void BombDamage(Collider2D other)
    {
        if (isBomb && other.gameObject.tag.Equals("player"))
        {
            isBomb = false;
            other.gameObject.GetComponent<PlayerMgr>().PlayerDamage(GetComponent<EnemyZombieBomb>().attack_damage);
        }
    }
}
