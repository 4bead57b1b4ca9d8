/*
 * Deactivates its own GameObject whenever AniEndEvent is called.
 */
using UnityEngine;

public class GemAniEvent : MonoBehaviour
{
    public void AniEndEvent()
    {
        this.gameObject.SetActive(false);
    }
}
