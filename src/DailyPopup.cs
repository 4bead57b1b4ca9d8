/*
 * Runs a daily login bonus popup that cycles through seven days. IsOpen loads or creates a save
 * dictionary in a binary file under the persistent data path. It reports whether a calendar day
 * has passed since the last claim and gives back the day to show. DailyOpen uses the fields IsOpen
 * filled to lay out the normal day slots and the first-week slots. OnClickOk grants the day's
 * reward through DailyReward, moves the counter on, stamps the time and saves. The FirstWeekRewrad
 * PlayerPrefs key and the file together decide whether a new save is made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class DailyPopup : MonoBehaviour
{
    [SerializeField]
    private GameObject[] dayObject_;
    [SerializeField]
    private GameObject[] firstWeek_;
    [SerializeField]
    private GameObject XmasEventPop;
    [SerializeField]
    private Sprite[] imgGun_;
    [SerializeField]
    private Sprite[] imgSkin_;
    [SerializeField]
    private Image gunImage_;
    [SerializeField]
    private Image[] skinImage_;
    /// <summary>
    /// Time of the last claim. On first creation it keeps its default value, so the first check
    /// always sees at least one day passed.
    /// </summary>
    private DateTime connectDate_;
    private int ConnectDay_;
    /// <summary>
    /// 0 while the first-week rewards for days 6 and 7 are still pending; 1 once day 7 of the first
    /// cycle has been claimed.
    /// </summary>
    private int FirstWeek;
    /// <summary>
    /// Set to 0 or 1 when the save is first created and reloaded from it afterwards; it chooses the
    /// day 6 and 7 sprites and reward ids.
    /// </summary>
    private int Halloween;

    public Dictionary<string, object> UserData = new Dictionary<string, object>();
    
    /// <summary>
    /// Logs the close event whenever the popup object is disabled, including when OnClickOk hides
    /// it.
    /// </summary>
    private void OnDisable()
    {
        TORREREN_AppHelper.Instance.FB_LogEvent("View_DailyBonus_Close");
        TORREREN_AppHelper.Instance.FA_LogEvent("View_DailyBonus_Close");
    }
    
    /// <summary>
    /// 連続ログインポップアップ表示判定
    /// </summary>
    /// <param name="_day">連続ログイン日数</param>
    /// <returns></returns>
    public bool IsOpen(out int _day)
    {
        // A missing save file clears the PlayerPrefs flag so that the branch below creates the
        // save again; the flag alone is not enough.
        if (LoadBinaryData("ConnectSaveData") == null)
        {
            PlayerPrefs.DeleteKey("FirstWeekRewrad");
        }

        if (PlayerPrefs.GetInt("FirstWeekRewrad", 0) == 0)
        {
            PlayerPrefs.SetInt("FirstWeekRewrad", 1);
            ConnectDay_ = 1;
            FirstWeek = 0;

            // Halloween becomes 1 only when the fixed date in the code is still later than today's
            // date.
            DateTime Date_AddServer = new DateTime(2018, 11, 10);
            DateTime SysDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            if((Date_AddServer - SysDate).Days > 0)
            {
                Halloween = 1;
            }
            
            // The save holds these four keys, boxed as int and DateTime. The else branch unboxes
            // them with the same types, so changing a type here stops older saves from loading.
            UserData.Add("FirstWeek", FirstWeek);
            UserData.Add("Halloween", Halloween);
            UserData.Add("ConnectDay", ConnectDay_);
            UserData.Add("ConnectTime", connectDate_ );
            SaveBinaryFile("ConnectSaveData", UserData);
        }
        else
        {
            // The casts below throw if the save lacks a key or holds a value of another type.
            UserData = LoadBinaryData("ConnectSaveData") as Dictionary<string, object>;
            FirstWeek = (int)UserData["FirstWeek"];
            Halloween = (int)UserData["Halloween"];
            connectDate_ = (DateTime)UserData["ConnectTime"];
            ConnectDay_ = (int)UserData["ConnectDay"];
        }

        // Only calendar dates are compared, so a claim at 23:59 allows another at 00:01. A clock
        // set backwards gives a negative span and keeps the popup closed.
        DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        DateTime older = new DateTime(connectDate_.Year, connectDate_.Month, connectDate_.Day);
        TimeSpan day = now - older;

        if (day.Days >= 1)
        {
            _day = ConnectDay_;
            return true;
        }
        else
        {
            _day = -1;
            return false;
        }
    }

    /// <summary>
    /// Expects _day from IsOpen, from 1 to 7. In each slot, children from index 1 onward are
    /// states: child 1 for past days, 2 for today and 3 for days still ahead. Child 0 is never
    /// changed.
    /// </summary>
    public void DailyOpen(int _day)
    {
        if (DataUserInfoMgr.Instance.isXmas)
        {
            XmasEventPop.SetActive(true);
            TORREREN_AppHelper.Instance.FB_LogEvent("View_Event");
            TORREREN_AppHelper.Instance.FA_LogEvent("View_Event");
        }
        this.gameObject.SetActive(true);
        
        // During the first week, normal slots 5 and 6 are hidden and the two firstWeek_ slots
        // stand in for days 6 and 7.
        if(FirstWeek == 0)
        {
            dayObject_[5].SetActive(false);
            dayObject_[6].SetActive(false);

            firstWeek_[0].SetActive(true);
            firstWeek_[1].SetActive(true);

            gunImage_.sprite = imgGun_[Halloween];
            for(int i = 0; i < skinImage_.Length; i++)
            {
                skinImage_[i].sprite = imgSkin_[Halloween];
            }

            for(int i = 0; i < firstWeek_.Length; i++)
            {
                // firstWeek_ index i stands for day i + 6. With _day 7, slot 0 takes the past
                // branch and slot 1 is today.
                if(_day - 6 == i)
                {
                    for(int j = 1; j < firstWeek_[i].transform.childCount; j++)
                    {
                        if(j == 2)
                        {
                            firstWeek_[i].transform.GetChild(j).gameObject.SetActive(true);
                        }
                        else
                        {
                            firstWeek_[i].transform.GetChild(j).gameObject.SetActive(false);
                        }
                    }
                }
                else if(_day - 6 > i)
                {
                    for (int j = 1; j < firstWeek_[i].transform.childCount; j++)
                    {
                        if (j == 1)
                        {
                            firstWeek_[i].transform.GetChild(j).gameObject.SetActive(true);
                        }
                        else
                        {
                            firstWeek_[i].transform.GetChild(j).gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    for (int j = 1; j < firstWeek_[i].transform.childCount; j++)
                    {
                        if (j == 3)
                        {
                            firstWeek_[i].transform.GetChild(j).gameObject.SetActive(true);
                        }
                        else
                        {
                            firstWeek_[i].transform.GetChild(j).gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        else
        {
            dayObject_[5].SetActive(true);
            dayObject_[6].SetActive(true);

            firstWeek_[0].SetActive(false);
            firstWeek_[1].SetActive(false);
        }
        
        // Same three-state layout for the normal row, with index i meaning day i + 1. For _day 3,
        // slots 0 and 1 show child 1, slot 2 shows child 2 and the rest show child 3.
        for(int i = 0; i < dayObject_.Length; i++)
        {
            if(_day - 1 == i)
            {
                for(int j = 1; j < dayObject_[i].transform.childCount; j++)
                {
                    if (j == 2)
                    {
                        dayObject_[i].transform.GetChild(j).gameObject.SetActive(true);
                    }
                    else
                    {
                        dayObject_[i].transform.GetChild(j).gameObject.SetActive(false);
                    }
                }
            }
            else if(_day - 1 < i)
            {
                for(int j = 1; j < dayObject_[i].transform.childCount;j++)
                {
                    if(j == 3)
                    {
                        dayObject_[i].transform.GetChild(j).gameObject.SetActive(true);
                    }
                    else
                    {
                        dayObject_[i].transform.GetChild(j).gameObject.SetActive(false);
                    }
                }
            }
            else if(_day - 1 > i)
            {
                for (int j = 1; j < dayObject_[i].transform.childCount; j++)
                {
                    if (j == 1)
                    {
                        dayObject_[i].transform.GetChild(j).gameObject.SetActive(true);
                    }
                    else
                    {
                        dayObject_[i].transform.GetChild(j).gameObject.SetActive(false);
                    }
                }
            }
        }
        TORREREN_AppHelper.Instance.FB_LogEvent("View_DailyBonus", "Day", _day);
        TORREREN_AppHelper.Instance.FA_LogEvent("View_DailyBonus", "Day", _day);
    }

    /// <summary>
    /// Rewards the current day, then moves the counter on. After day 7 it reaches 8, which sets
    /// FirstWeek in the save to 1 on the first cycle, and then it wraps to 1.
    /// </summary>
    public void OnClickOk()
    {
        DailyReward(ConnectDay_, FirstWeek);

        ConnectDay_ += 1;
        // This changes the saved value, not the FirstWeek field, so the field stays 0 until IsOpen
        // reloads it.
        if((int)UserData["FirstWeek"] == 0)
        {
            if (ConnectDay_ == 8)
                UserData["FirstWeek"] = 1;
        }

        if (ConnectDay_ > 7)
            ConnectDay_ = 1;

        UserData["ConnectDay"] = ConnectDay_;
        // The full time is saved, but IsOpen compares only the date part.
        UserData["ConnectTime"] = DateTime.Now;
        SaveBinaryFile("ConnectSaveData", UserData);
        
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Days 1 to 3 add 10 to the sub-weapon count keyed by the day number; day 4 adds 5 gems and
    /// day 5 adds 10. In the first week, days 6 and 7 grant a weapon and a character skin, with ids
    /// chosen by Halloween. After the first week they add 50 and 100 gems.
    /// </summary>
    private void DailyReward(int _day, int _first)
    {
        //gem 지급
        if (_day < 6)
        {
            if (_day < 4)
            {
                DataUserInfoMgr.Instance.UserSubWeaponCntList[_day.ToString()] = DataUserInfoMgr.Instance.UserSubWeaponCntList[_day.ToString()] + 10;
            }
            if (_day == 4)
            {
                DataUserInfoMgr.Instance.UserGem = DataUserInfoMgr.Instance.UserGem + 5;
            }
            else if (_day == 5)
            {
                DataUserInfoMgr.Instance.UserGem = DataUserInfoMgr.Instance.UserGem + 10;
            }
            
            LobbyUI.Instance.GemUpdate();
        }
        //skin 지급
        else
        {
            if(_first == 0)
            {
                if (_day == 6)
                {
                    if (Halloween == 1)
                    {
                        LobbyUI.Instance.HolloweenWeapon.SetActive(true);
                        DataUserInfoMgr.Instance.UserWeaponList["18"] = 1;
                        
                        DataUserInfoMgr.Instance.SaveUserDataClient();

                        TORREREN_AppHelper.Instance.FB_LogEvent("View_DailyBonus_Day6", "WeaponID", 18);
                        TORREREN_AppHelper.Instance.FA_LogEvent("View_DailyBonus_Day_six", "WeaponID", 18);
                    }
                    else
                    {
                        LobbyUI.Instance.HolloweenWeapon.SetActive(true);
                        DataUserInfoMgr.Instance.UserWeaponList["11"] = 1;

                        DataUserInfoMgr.Instance.SaveUserDataClient();

                        TORREREN_AppHelper.Instance.FB_LogEvent("View_DailyBonus_Day6", "WeaponID", 11);
                        TORREREN_AppHelper.Instance.FA_LogEvent("View_DailyBonus_Day_six", "WeaponID", 11);
                    }
                }
                else
                {
                    if(Halloween == 1)
                    {
                        LobbyUI.Instance.HolloweenSkin.SetActive(true);
                        LobbyUI.Instance.HolloweenSkinDot.SetActive(true);
                        DataMgr.Instance.SetUserCharacterSkinList(17);
                        PlayerSelect.Instance.InitView();
                        
                        TORREREN_AppHelper.Instance.FB_LogEvent("View_DailyBonus_Day7", "CharacterID", 17);
                        TORREREN_AppHelper.Instance.FA_LogEvent("View_DailyBonus_Day_seven", "CharacterID", 17);
                    }
                    else
                    {
                        LobbyUI.Instance.HolloweenSkin.SetActive(true);
                        LobbyUI.Instance.HolloweenSkinDot.SetActive(true);
                        DataMgr.Instance.SetUserCharacterSkinList(10);
                        PlayerSelect.Instance.InitView();

                        TORREREN_AppHelper.Instance.FB_LogEvent("View_DailyBonus_Day7", "CharacterID", 10);
                        TORREREN_AppHelper.Instance.FA_LogEvent("View_DailyBonus_Day_seven", "CharacterID", 10);
                    }
                }

                LobbyUI.Instance.SubMenuUpdate();
            }
            else
            {
                if (_day == 6)
                {
                    DataUserInfoMgr.Instance.UserGem = DataUserInfoMgr.Instance.UserGem + 50;

                    TORREREN_AppHelper.Instance.FB_LogEvent("View_DailyBonus_Day6", "WeaponID", 0);
                    TORREREN_AppHelper.Instance.FA_LogEvent("View_DailyBonus_Day_six", "WeaponID", 0);
                }
                else if (_day == 7)
                {
                    DataUserInfoMgr.Instance.UserGem = DataUserInfoMgr.Instance.UserGem + 100;

                    TORREREN_AppHelper.Instance.FB_LogEvent("View_DailyBonus_Day7", "CharacterID", 0);
                    TORREREN_AppHelper.Instance.FA_LogEvent("View_DailyBonus_Day_seven", "CharacterID", 0);
                }

                LobbyUI.Instance.GemUpdate();
            }
            
        }

        // Saves user data at the end for every day; the first-week day 6 branch has already saved
        // once inside itself.
        DataUserInfoMgr.Instance.SaveUserDataClient();
        
    }

    /// <summary>
    /// File.Create replaces any existing file, so each save rewrites the whole dictionary.
    /// </summary>
    private void SaveBinaryFile(string _filePath, object _dataObj)
    {
        string _filename = string.Format("{0}/{1}.bytes", Application.persistentDataPath, _filePath);

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(_filename);
        bf.Serialize(file, _dataObj);
        file.Close();
    }

    /// <summary>
    /// Returns null when the file is absent, which IsOpen treats as no save. Otherwise it returns
    /// the deserialized object, with its types limited by the binder.
    /// </summary>
    private object LoadBinaryData(string _path)
    {
        object _data = null;
        string _filePath = string.Format("{0}/{1}.bytes", Application.persistentDataPath, _path);

        if (!string.IsNullOrEmpty(_filePath) && File.Exists(_filePath))
        {
            FileStream file = File.OpenRead(_filePath);
            byte[] bytesData = new byte[file.Length];
            // A single Read call is assumed to fill the whole buffer; the file is closed before
            // Deserialize, which may throw.
            file.Read(bytesData, 0, (int)file.Length);
            file.Close();
            MemoryStream stream = new MemoryStream(bytesData);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            _data = bf.Deserialize(stream);
        }
        return _data;
    }

    // Only lets the save file's own types (dictionary, primitives, dates) be deserialized
    private sealed class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The assembly check means a type with a matching name from any other assembly still
            // throws.
            Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
            if (type != null && type.Assembly == typeof(object).Assembly &&
                (type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || type == typeof(object) ||
                 type.Namespace == "System.Collections.Generic"))
            {
                return type;
            }
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }

    //EventPop
    public void EventPopClose()
    {   
        XmasEventPop.SetActive(false);
    }
}
