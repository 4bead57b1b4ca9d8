/*
 * Each physics step an enemy-tagged collider stays in this trigger, it is moved half a unit above
 * the barrier.
 */
using UnityEngine;

public class Barrier : MonoBehaviour {
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("enemy"))
        {
            other.gameObject.transform.position = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + 0.5f);
        }
    }
}
