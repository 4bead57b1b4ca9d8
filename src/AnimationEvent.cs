/*
 * Exposes one public method that tells the game UI manager to disable its combo.
 */
using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
    public void UIComboDisable()
    {
        GameUIManager.instance_.DisableCombo();
    }

}
