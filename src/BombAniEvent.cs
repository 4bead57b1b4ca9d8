/*
 * Shows a bomb sprite picked by a 1-based item ID (ID 1 uses element 0) and hides its object when
 * AniEndEvent runs.
 */
using UnityEngine;

public class BombAniEvent : MonoBehaviour {
    [SerializeField]
    private Sprite[] bombSprite_;
    [SerializeField]
    private SpriteRenderer bombMainSprite_;

    public void SetSpriteBomb(int _itemID)
    {
        bombMainSprite_.sprite = bombSprite_[_itemID - 1];
    }

    public void AniEndEvent()
    {
        gameObject.SetActive(false);
    }
}
