using UnityEngine;

/// <summary>
/// Shows the stage's background and map props (element index = bg_id / map_id), hides the others.
/// </summary>
public class MapControl : MonoBehaviour
{
    [SerializeField] GameObject[] BG;
    [SerializeField] GameObject[] Map;

    public void SetMapSetting(int bgID, int mapID)
    {
        for (int i = 0; i < BG.Length; i++)
            BG[i].SetActive(i == bgID);
        for (int i = 0; i < Map.Length; i++)
            Map[i].SetActive(i == mapID);
    }
}
