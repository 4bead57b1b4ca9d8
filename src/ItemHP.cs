/*
 * When an object tagged "player" enters the trigger, it grants health (itemID 0) or the bomb
 * matching itemID, then hides itself and its notice.
 */
using UnityEngine;

public class ItemHP : MonoBehaviour
{
    public GameObject Notice;
    public SpriteRenderer imgSprite;
    public int itemID = 0;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag.Equals("player"))
        {
            if (itemID == 0)
                PlayerMgr.Instance.HPItem();
            else
                PlayerMgr.Instance.BombItem(itemID);

            gameObject.SetActive(false);
            Notice.SetActive(false);
        }
    }

}
