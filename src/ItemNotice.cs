using UnityEngine;

/// <summary>
/// Notice shown with a spawned item; shows that item's sprite.
/// </summary>
public class ItemNotice : MonoBehaviour
{
    [SerializeField] SpriteRenderer imgSprite;

    public void SetSpriteItem(Sprite sprite)
    {
        imgSprite.sprite = sprite;
    }
}
