/*
 * Builds the achievement popup's scrolling list and refreshes it. AchieveInit creates one row per
 * entry of DataMgr's AchievementData and gives each row's Achieve_Item that entry's key and level
 * strings. The row then redraws itself. Rows are matched to entries by enumeration order.
 * CloseDown and CloseUp show and hide the close button's pressed state, and CloseUp also hides the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AchieveMgr : MonoBehaviour {
    [SerializeField]
    private ScrollRect Scroll_Item;
    [SerializeField]
    private GameObject CloseBtnTouch;
    [SerializeField]
    private GameObject AcheievBtn;

    GameObject[] ArrayListObj;

    /// <summary>
    /// Set in Awake; other scripts reach the popup through it.
    /// </summary>
    public static AchieveMgr Instance = null;

    void Awake()
    {
        Instance = this;
    }

    public void AchieveInit()
    {
        LobbyUI.Instance.AchieveNoticeHide();
        // Rows are created on the first call only. Later calls reuse them by entry order, so the
        // entry count must not grow between calls.
        if (ArrayListObj == null)
        {
            int Count = DataMgr.Instance.AchievementData.Count;
            // Content height grows by 104 units per row; for example, 5 entries give 520.
            Scroll_Item.content.GetComponent<RectTransform>().sizeDelta = new Vector2(-600, 104 * Count);
            GameObject clone;
            GameObject list = (GameObject)Resources.Load("Atlases/Prefabs/UI/AchievePop/list");
            list.name = "list";
            ArrayListObj = new GameObject[Count];
            for (int i = 0; i < Count; ++i)
            {
                clone = Instantiate(list);
                clone.transform.parent = Scroll_Item.content;
                clone.transform.localScale = new Vector3(1f, 1f, 1f);
                ArrayListObj[i] = clone;
            }
        }        

        int ListCount = 0;
        foreach (KeyValuePair<string, List<string>> Data in DataMgr.Instance.AchievementData)
        {
            Achieve_Item Script = ArrayListObj[ListCount].GetComponent<Achieve_Item>();
            Script.AchieveList = Data.Value;
            Script.GroupData = Data.Key;
            Script.AchieveItemInit();
            ListCount++;
        }
    }

    public void CloseDown()
    {
        CloseBtnTouch.SetActive(true);
    }

    public void CloseUp()
    {
        CloseBtnTouch.SetActive(false);
        gameObject.SetActive(false);
        AcheievBtn.SetActive(false);
    }
}
