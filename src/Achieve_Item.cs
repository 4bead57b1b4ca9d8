/*
 * Shows one achievement group as a list row: medal, type icon, progress gauge, reward and claim
 * button. Awake loads sprites from Resources into a name lookup and maps type numbers to icon
 * objects. AchieveItemInit picks the first level in AchieveList whose PlayerPrefs clear flag is
 * unset, or the last level when all are set, and draws the row from it. GetDown and GetUp, called
 * through ClickEvent, recheck the flags and progress before showing the press state or claiming. A
 * claim redraws the row.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Achieve_Item : MonoBehaviour
{
    [SerializeField]
    private GameObject[] Icon; //enum AchieveIcon
    [SerializeField]
    private Text TitleTxt; //title
    [SerializeField]
    private Text AchieveCountTxt; // count
    [SerializeField]
    private Text GetGoldTxt; //text
    [SerializeField]
    private GameObject Gauge; //OBJ.Gauge
    [SerializeField]
    private GameObject[] AchieveBtn; //OBJ.AchieveBtn (2)
    [SerializeField]
    private GameObject Disable;
    [SerializeField]
    private GameObject Touch;
    public string GroupData;

    /// <summary>
    /// Each entry is a comma-separated level record, in list order: id, medal sprite name, icon
    /// sprite name, description, type, id within type, target count and reward coins.
    /// </summary>
    public List<string> AchieveList = new List<string>();
    private string MedalData;
    private string IconData;
    private string DescriptionData;
    private int TypeData;
    private int IdData;
    private float CountData;
    private int RewardCoinData;
    private string AchieveIdData;
    private int MaxLvData;

    Dictionary<string, Sprite> Dic_AchieveIcon = new Dictionary<string, Sprite>();
    Dictionary<int, GameObject> Dic_AchieveTypeIcon = new Dictionary<int, GameObject>();

    enum AchieveIcon
    {
        medal, gun, skin,
        bomb, gold, hp,
        speed, kill, magnet,
        lv, max, clear,
    }
    void Awake()
    {
        Sprite[] Achieve_load = Resources.LoadAll<Sprite>("Atlases/Popup");
        Dic_AchieveIcon.Clear();
        for (int i = 0, Len = Achieve_load.Length; i < Len; i++)
        {
            Dic_AchieveIcon.Add(Achieve_load[i].name, Achieve_load[i]);
        }

        // Keys are type numbers from the level records. A type not listed here makes the lookup in
        // AchieveItemInit throw KeyNotFoundException.
        Dic_AchieveTypeIcon[0] = Icon[7]; //kill
        Dic_AchieveTypeIcon[2] = Icon[11]; //coinclick
        Dic_AchieveTypeIcon[3] = Icon[4]; //gold
        Dic_AchieveTypeIcon[7] = Icon[2]; //skin
        Dic_AchieveTypeIcon[10] = Icon[1]; //gun
        Dic_AchieveTypeIcon[11] = Icon[5]; //heart
        Dic_AchieveTypeIcon[12] = Icon[6]; //speed
        Dic_AchieveTypeIcon[13] = Icon[4]; // Coin
        
        EventSystem event_system = FindObjectOfType<EventSystem>();
        // When an EventSystem exists, its drag threshold is set to half a centimetre in pixels; at
        // 254 dpi, 0.5 * 254 / 2.54 = 50.
        if (event_system != null)
            event_system.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);
    }

    public void AchieveItemInit()
    {
        int Len = AchieveList.Count;
        // Example: with three levels whose flags are 1, 0, 0, the loop stops at the second. With
        // 1, 1, 1 the else branch loads the third, so a finished group keeps showing its last
        // level. MaxLvData is the level count, not the chosen index.
        for (int i = 0; i < Len; i++)
        {
            string[] textData = AchieveList[i].Split(',');
            int isClear = PlayerPrefs.GetInt(string.Format("UserAchivement_{0}", textData[0]), 0);
            if (isClear < 1)
            {
                MedalData = textData[1];
                IconData = textData[2];
                DescriptionData = textData[3];
                TypeData = int.Parse(textData[4]);
                IdData = int.Parse(textData[5]);
                CountData = int.Parse(textData[6]);
                RewardCoinData = int.Parse(textData[7]);
                AchieveIdData = textData[0];
                MaxLvData = Len;
                break;
            }
            else
            {
                if (i == (Len - 1) && isClear > 0)
                {
                    MedalData = textData[1];
                    IconData = textData[2];
                    DescriptionData = textData[3];
                    TypeData = int.Parse(textData[4]);
                    IdData = int.Parse(textData[5]);
                    CountData = int.Parse(textData[6]);
                    RewardCoinData = int.Parse(textData[7]);
                    AchieveIdData = textData[0];
                    MaxLvData = Len;
                }
            }

        };
        Icon[0].SetActive(true);
        if (Dic_AchieveIcon.ContainsKey(MedalData))
            Icon[0].GetComponent<Image>().sprite = Dic_AchieveIcon[MedalData];

        // Only activates the type icon; nothing here turns it off again, so a group whose levels
        // had different types would leave more than one visible.
        Dic_AchieveTypeIcon[TypeData].SetActive(true);
        if (Dic_AchieveIcon.ContainsKey(IconData))
            Dic_AchieveTypeIcon[TypeData].GetComponent<Image>().sprite = Dic_AchieveIcon[IconData];

        // Progress is stored per type and id within type, so rows that share both read the same
        // count. The level is stored per group key.
        int TypeCount = PlayerPrefs.GetInt(string.Format("UserAchivementTypeCount_{0}_{1}", TypeData, IdData), 0);
        int Lv = PlayerPrefs.GetInt(string.Format("UserAchivementLv_{0}", GroupData), 0);
        
        // Type 10 shows a level badge only after the first level is reached. Types 11 to 13 always
        // show either the level badge or the max badge. Both start hidden, as this runs again
        // after each claim.
        Icon[(int)AchieveIcon.lv].SetActive(false);
        Icon[(int)AchieveIcon.max].SetActive(false);
        if (TypeData == 10)
        {
            if (Lv > 0)
            {
                if (Lv < MaxLvData)
                    Icon[(int)AchieveIcon.lv].SetActive(true);
                else
                    Icon[(int)AchieveIcon.max].SetActive(true);
            }
        }
        else if (TypeData == 11 || TypeData == 12 || TypeData == 13)
        {
            if (Lv < MaxLvData)
                Icon[(int)AchieveIcon.lv].SetActive(true);
            else
                Icon[(int)AchieveIcon.max].SetActive(true);
        }

        TitleTxt.text = DescriptionData;
        AchieveCountTxt.text = string.Format("{0}/{1}", TypeCount, CountData);

        // The fill is cut to whole percent: 7 of 9 gives 77.7..., floored to 77, so the fill is
        // 0.77.
        float fill = Mathf.Floor(TypeCount / CountData * 100) * 0.01f;
        Gauge.GetComponent<Image>().fillAmount = fill;

        // With this format a reward of 0 prints as an empty string and 1500 prints as 1,500.
        GetGoldTxt.text = string.Format("{0:#,###}", RewardCoinData);

        int clearData = PlayerPrefs.GetInt(string.Format("UserAchivement_{0}", AchieveIdData), 0);
        // An unclaimed level shows the claim button, greyed by Disable until the count reaches the
        // target. A claimed level can only be the group's last one, and it shows the second
        // button.
        if (clearData == 0)
        {
            AchieveBtn[0].SetActive(true);
            if (TypeCount >= CountData)
                Disable.SetActive(false);
            else
                Disable.SetActive(true);
        }
        else
        {
            AchieveBtn[0].SetActive(false);
            AchieveBtn[1].SetActive(true);
        }
    }

    /// <summary>
    /// Shows the pressed overlay only when the level is unclaimed and its target is met. Both
    /// values are read from PlayerPrefs again, not from the drawn row.
    /// </summary>
    public void GetDown()
    {
        int clearData = PlayerPrefs.GetInt(string.Format("UserAchivement_{0}", AchieveIdData), 0);
        float TypeCount = PlayerPrefs.GetInt(string.Format("UserAchivementTypeCount_{0}_{1}", TypeData, IdData), 0);
        if ((clearData == 0) && (TypeCount >= CountData))
            Touch.SetActive(true);
    }

    /// <summary>
    /// Hides the overlay, then claims if the GetDown conditions still hold. It plays a sound,
    /// records the claim and coins through DataMgr, refreshes gold, logs the achievement id through
    /// FB_LogEvent and FA_LogEvent, and redraws the row so the next unclaimed level appears.
    /// </summary>
    public void GetUp()
    {
        Touch.SetActive(false);
        int clearData = PlayerPrefs.GetInt(string.Format("UserAchivement_{0}", AchieveIdData), 0);
        float TypeCount = PlayerPrefs.GetInt(string.Format("UserAchivementTypeCount_{0}_{1}", TypeData, IdData), 0);
        if ((clearData == 0) && (TypeCount >= CountData))
        {
            SoundMgr.Instance.AppPlaySound("coin");
            DataMgr.Instance.SetAchivement(int.Parse(AchieveIdData), int.Parse(GroupData), RewardCoinData);

            LobbyUI.Instance.GoldUpdate();
            TORREREN_AppHelper.Instance.FB_LogEvent("Click_achievement_reward", "AchievementID", AchieveIdData);
            TORREREN_AppHelper.Instance.FA_LogEvent("Click_achievement_reward", "AchievementID", AchieveIdData);

            AchieveItemInit();
        }
    }
}
