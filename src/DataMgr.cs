/*
 * Loads the game's CSV tables once, when the singleton is created, and turns them into lookups the
 * rest of the game reads: spawn waves for the current campaign and survival stages; the player's
 * weapon, character, skin and subweapon stats; and comma-joined strings for achievements, shops,
 * set items, upgrade guides and limited offers. Progress and counters live in PlayerPrefs, while
 * owned items and currencies are written through DataUserInfoMgr. The purchase, reward-ad and shop
 * methods update DataUserInfoMgr and then refresh lobby UI singletons. The stage-advance methods
 * bump the stored stage, rebuild spawn data and refresh subweapon stats, in that order. Several
 * getters return shared fields or dictionaries that keep their last value when no row matches.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;

public class DataMgr : MonoBehaviour
{
  /// <summary>
  /// Set only by the Instance getter; Awake never assigns it, so only the object that getter
  /// creates is the one other code reaches.
  /// </summary>
  private static DataMgr instance = null;

  public static DataMgr Instance
  {
    get
    {
      // Lazy creation: AddComponent runs Awake at once, so every CSV table is loaded and parsed
      // before this getter first returns.
      if (instance == null)
      {
        GameObject container = new GameObject();
        container.name = "DataMgr";
        instance = container.AddComponent<DataMgr>();
        // Keeps the holder object alive across scene loads so the parsed tables and per-stage
        // state survive scene changes.
        DontDestroyOnLoad(container);
      }

      return instance;
    }
  }

  /// <summary>
  /// The item spawn values are copied from the matched campaign stage row by SetStageData.
  /// </summary>
  public int item_spawn_time;
  public float item_spawn_rate;
  /// <summary>
  /// The survival item spawn values are copied from the matched survival stage row by
  /// SetStageSurvivalData.
  /// </summary>
  public int survival_item_spawn_time;
  public float survival_item_spawn_rate;

  /// <summary>
  /// Sum of the count column over every spawn-group row that a campaign stage's eight spawn slots
  /// point to; reset to 0 before each rebuild.
  /// </summary>
  public int EnemyStageTotalCnt;
  /// <summary>
  /// Number of rows in the campaign stage table, set in Awake.
  /// </summary>
  public int StageTotalCnt;
  /// <summary>
  /// Same total as EnemyStageTotalCnt, but for the current survival stage.
  /// </summary>
  public int EnemyStageSurvivalTotalCnt;
  public int StageSurvivalTotalCnt;

  /// <summary>
  /// Holds the last cost GetCharacterCost found; it is returned unchanged when the requested row
  /// index is out of range.
  /// </summary>
  private int CharacterLevelupCost;

  /// <summary>
  /// Holds the last value read by GetPlayerSubWeaponData; an unknown subweapon id returns whatever
  /// this already holds.
  /// </summary>
  private string CharacterSubWeaponData;
  /// <summary>
  /// Number of rows in the character level table, set in Awake.
  /// </summary>
  public int CharacterLvTotalCnt;

  /// <summary>
  /// Holds the last cost GetSubWeaponCost matched; it is returned unchanged when no row matches.
  /// </summary>
  private int SubWeaponCost;

  /// <summary>
  /// Compared with "play" to choose between the GameMgr and SurvivalMgr ad overlays; any other
  /// value selects SurvivalMgr.
  /// </summary>
  public string GameMode;

  /// <summary>
  /// Shared by GetWeaponResourceName and GetWeaponUnlockResourceName, so a miss in either returns
  /// the last name found by either.
  /// </summary>
  private string ResourceName;

  /// <summary>
  /// Shared by both skin resource-name getters in the same way; it stays null until some skin id
  /// matches.
  /// </summary>
  private string SkinResourceName;
  public int SurvivalZombiekillCount;

  public int DayState;

  private bool isReview;

  private bool isMoreGame;

  /// <summary>
  /// Raw CSV rows. Each row maps a column name to a boxed value, and the (int) casts below need the
  /// cell to hold a boxed int, or the unboxing throws InvalidCastException.
  /// </summary>
  private List<Dictionary<string, object>> data_character = new List<Dictionary<string, object>>();
  private List<Dictionary<string, object>> data_character_skin = new List<Dictionary<string, object>>();
  private List<Dictionary<string, object>> data_spawn_group = new List<Dictionary<string, object>>();
  private List<Dictionary<string, object>> data_stage = new List<Dictionary<string, object>>();
  private List<Dictionary<string, object>> data_subweapon = new List<Dictionary<string, object>>();
  private List<Dictionary<string, object>> data_weapon = new List<Dictionary<string, object>>();
  private List<Dictionary<string, object>> data_weapon_grade = new List<Dictionary<string, object>>();
  public List<Dictionary<string, object>> data_zombie = new List<Dictionary<string, object>>();
  public List<Dictionary<string, object>> data_achievement = new List<Dictionary<string, object>>();
  public List<Dictionary<string, object>> data_shop = new List<Dictionary<string, object>>();
  public List<Dictionary<string, object>> data_setitem = new List<Dictionary<string, object>>();
  private List<Dictionary<string, object>> data_survival_stage = new List<Dictionary<string, object>>();
  private List<Dictionary<string, object>> data_upgrade_guide = new List<Dictionary<string, object>>();
  private List<Dictionary<string, object>> data_limit_shop = new List<Dictionary<string, object>>();

  /// <summary>
  /// The campaign stage's eight spawn slots, keyed 0 to 7 from the columns spawn_1 to spawn_8 (and
  /// the matching spawn_type_ and spawn_time_ columns). These dictionaries are overwritten rather
  /// than cleared, so a stage id that is not found leaves the previous stage's values.
  /// </summary>
  public Dictionary<int, int> spawn_group = new Dictionary<int, int>();
  public Dictionary<int, int> spawn_type = new Dictionary<int, int>();
  public Dictionary<int, int> spawn_time = new Dictionary<int, int>();

  public Dictionary<int, int> survival_spawn_group = new Dictionary<int, int>();
  public Dictionary<int, int> survival_spawn_type = new Dictionary<int, int>();
  public Dictionary<int, int> survival_spawn_time = new Dictionary<int, int>();

  /// <summary>
  /// One list per spawn slot, in slot order. Each entry is
  /// "zom_type,zom_id,count,position_type,pos_x,pos_y" for one spawn-group row.
  /// </summary>
  public List<List<string>> spawn_wave = new List<List<string>>();
  public List<List<string>> survival_spawn_wave = new List<List<string>>();

  [SerializeField]
  private GameObject WeaponTab;

  [HideInInspector]
  public int mapID, bgID;

  /// <summary>
  /// Event flags that Awake sets to false; nothing else in this class reads or writes them.
  /// </summary>
  public bool isHolloweenZombieStage;
  public bool isHolloweenGem;
  //halloween
  public bool isSantaGem;
  //winter
  public bool isRudolphZombieStage;
  public bool isRudolphGem;
  //rudolph
  public bool isGemZombieStage;

  public int SurvivalGemCount;

  /// <summary>
  /// Set true by UpgradeGuideChk when it picks the ad-based weapon upgrade; it is not reset
  /// anywhere in this class.
  /// </summary>
  public bool isWeaponUpgradeAd;

  /// <summary>
  /// Filled by SetUserWeapon. Keys 0 to 3 hold gun resource name, projectile resource name, fire
  /// type and fire speed, all as strings.
  /// </summary>
  private Dictionary<int, string> PlayerWeaponData = new Dictionary<int, string>();
  /// <summary>
  /// Filled by SetUserWeapon for the chosen grade. Keys 0 to 3 hold projectile count, damage, fire
  /// range and fire delay, with skin bonuses already added when the skin's gun matches.
  /// </summary>
  private Dictionary<int, string> PlayerWeaponGrade = new Dictionary<int, string>();
  /// <summary>
  /// Filled by SetUserCharacter. Keys 0 to 2 hold hp and speed (both with skin bonuses added) and
  /// coin bonus.
  /// </summary>
  private Dictionary<int, string> PlayerChracter = new Dictionary<int, string>();
  /// <summary>
  /// Filled by SetUserCharacterSkin with keys 0 to 12 for the selected skin. Keys 1 to 6 feed the
  /// hp, speed and weapon bonuses that SetUserCharacter and SetUserWeapon add.
  /// </summary>
  private Dictionary<int, string> PlayerChracterSkin = new Dictionary<int, string>();
  /// <summary>
  /// Filled by SetUserSubWeapon per stage. Keys 0 to 2 hold damage, range and cost, and there is
  /// one dictionary per subweapon id 1, 2 and 3.
  /// </summary>
  private Dictionary<int, string> PlayerSubWeapon1 = new Dictionary<int, string>();
  private Dictionary<int, string> PlayerSubWeapon2 = new Dictionary<int, string>();
  private Dictionary<int, string> PlayerSubWeapon3 = new Dictionary<int, string>();

  /// <summary>
  /// Keyed by row position in the skin table, not by skin_id, and rebuilt on each
  /// SetUserCharacterSkin call.
  /// </summary>
  public Dictionary<int, int> PlayerChracterSkinCost = new Dictionary<int, int>();
  public Dictionary<int, int> PlayerChracterSkinCostType = new Dictionary<int, int>();
  public Dictionary<int, string> PlayerChracterSkinOption1 = new Dictionary<int, string>();
  public Dictionary<int, string> PlayerChracterSkinOption2 = new Dictionary<int, string>();
  public Dictionary<int, string> PlayerChracterSkinDiscription1 = new Dictionary<int, string>();
  public Dictionary<int, string> PlayerChracterSkinDiscription2 = new Dictionary<int, string>();

  /// <summary>
  /// Number of weapon_grade rows for each gun_id, keyed by the gun id as a string.
  /// </summary>
  public Dictionary<string, int> WeaponGradeLvTotalCnt = new Dictionary<string, int>();
  /// <summary>
  /// Lists of joined achievement rows, grouped by group_id and kept in table order.
  /// </summary>
  public Dictionary<string, List<string>> AchievementData = new Dictionary<string, List<string>>();
  /// <summary>
  /// Lists of joined shop rows, grouped by shop_type.
  /// </summary>
  public Dictionary<string, List<string>> ShopData = new Dictionary<string, List<string>>();
  public Dictionary<int, string> SetItemData = new Dictionary<int, string>();
  public Dictionary<string, string> UpgradeGuideData = new Dictionary<string, string>();
  public Dictionary<string, string> LimitShopData = new Dictionary<string, string>();

  /// <summary>
  /// One dictionary reused by every GetWeaponCost call, so a caller that keeps the result sees it
  /// change on the next call.
  /// </summary>
  private Dictionary<string, int> WeaponCost = new Dictionary<string, int>();

  private Dictionary<string, string> GoogleAchievementID = new Dictionary<string, string>();

  private Dictionary<string, string> AppleAchievementID = new Dictionary<string, string>();

  /// <summary>
  /// Maps store product ids to the internal shop ids "1" to "13". Purchase handlers branch on that
  /// mapped id.
  /// </summary>
  private Dictionary<string, string> product_iap_id = new Dictionary<string, string>();

  private void Awake()
  {
    // Keeps the screen awake, turns off multi-touch and caps the frame rate before any data loads.
    Screen.sleepTimeout = SleepTimeout.NeverSleep;

    Input.multiTouchEnabled = false;

    Application.targetFrameRate = 60;

    // Returns null when no object with that tag is active yet.
    WeaponTab = GameObject.FindGameObjectWithTag("UIWeaponTab");

    EnemyStageTotalCnt = 0;
    EnemyStageSurvivalTotalCnt = 0;

    isHolloweenZombieStage = false;
    isHolloweenGem = false;
    //halloween
    isSantaGem = false;
    //winter
    isRudolphZombieStage = false;
    isRudolphGem = false;
    //rudolph
    isWeaponUpgradeAd = false;

    // Each Read call loads one named table. The stage, spawn, weapon and skin tables must be
    // loaded before the Set calls further down, which scan them.
    data_character = CSVReader.Read("character");
    data_character_skin = CSVReader.Read("character_skin");
    data_spawn_group = CSVReader.Read("spawn_group");
    data_stage = CSVReader.Read("stage");
    data_subweapon = CSVReader.Read("subweapon");
    data_weapon = CSVReader.Read("weapon");
    data_weapon_grade = CSVReader.Read("weapon_grade");
    data_zombie = CSVReader.Read("zombie");
    data_achievement = CSVReader.Read("achievement");
    data_shop = CSVReader.Read("shop");
    data_setitem = CSVReader.Read("setitem");

    data_survival_stage = CSVReader.Read("stage_survival");

    data_upgrade_guide = CSVReader.Read("guid_ui");
    data_limit_shop = CSVReader.Read("limit_shop");

    StageTotalCnt = data_stage.Count;
    StageSurvivalTotalCnt = data_survival_stage.Count;
    // Survival progress is reset to stage 1 on every launch; campaign progress in "GameStage" is
    // kept.
    PlayerPrefs.SetInt("GameStageSurvival", 1);

    // The skin must be applied first, because SetUserCharacter and SetUserWeapon read the skin
    // bonus keys 1 to 6. A missing key makes the dictionary indexer throw KeyNotFoundException.
    SetUserCharacterSkin(DataUserInfoMgr.Instance.UserSkin);
    SetStageData(PlayerPrefs.GetInt("GameStage", 1));
    SetStageSurvivalData(1);

    // Seeds the type-10 achievement counter for data 1 to 1. Type 10 is the counter that weapon
    // purchases and upgrades add to, keyed by weapon id.
    if (PlayerPrefs.GetInt("UserAchivementTypeCount_10_1") == 0)
    {
      PlayerPrefs.SetInt("UserAchivementTypeCount_10_1", 1);

    }


    if (PlayerPrefs.GetInt("UserAchivementTypeCount_10_1") == 0)
    {
      PlayerPrefs.SetInt("UserAchivementTypeCount_10_1", 1);
    }

    //setting sound
    if (PlayerPrefs.GetString("UserOptionSound") == string.Empty)
    {
      PlayerPrefs.SetString("UserOptionSound", "on");

    }

    CharacterLvTotalCnt = data_character.Count;

    // Counts grade rows per gun. Equals on the boxed cells needs the same type and value, so gun 3
    // with grade rows 1 to 5 ends with a count of 5.
    for (int a = 0; a < data_weapon.Count; a++)
    {
      WeaponGradeLvTotalCnt[string.Format("{0}", data_weapon[a]["gun_id"])] = 0;

      for (int b = 0; b < data_weapon_grade.Count; b++)
      {
        if (data_weapon[a]["gun_id"].Equals(data_weapon_grade[b]["gun_id"]))
        {
          WeaponGradeLvTotalCnt[string.Format("{0}", data_weapon[a]["gun_id"])] += 1;
        }
      }
    }

    // Builds the joined lookup tables once. SetUpgradeGuideData and SetLimitShopData use Add,
    // which throws on a key that already exists, so they must not run twice.
    SetAchievementData();

    SetShopData();

    SetSetItemData();

    SetUpgradeGuideData();

    SetLimitShopData();

    //google(android) achievement
    GoogleAchievementID["1"] = "CgkI9Inv960KEAIQAg";
    // Achievement ids are keyed by the milestone stage numbers that SetDataNextStage checks: 1,
    // then every 10 up to 100.
    GoogleAchievementID["10"] = "CgkI9Inv960KEAIQAw";
    GoogleAchievementID["20"] = "CgkI9Inv960KEAIQBA";
    GoogleAchievementID["30"] = "CgkI9Inv960KEAIQBQ";
    GoogleAchievementID["40"] = "CgkI9Inv960KEAIQBg";
    GoogleAchievementID["50"] = "CgkI9Inv960KEAIQBw";
    GoogleAchievementID["60"] = "CgkI9Inv960KEAIQCA";
    GoogleAchievementID["70"] = "CgkI9Inv960KEAIQCQ";
    GoogleAchievementID["80"] = "CgkI9Inv960KEAIQCg";
    GoogleAchievementID["90"] = "CgkI9Inv960KEAIQCw";
    GoogleAchievementID["100"] = "CgkI9Inv960KEAIQDA";
    //apple achievement
    AppleAchievementID["1"] = "TORREREN_Zom_A_StageClear1";
    AppleAchievementID["10"] = "TORREREN_Zom_A_StageClear2";
    AppleAchievementID["20"] = "TORREREN_Zom_A_StageClear3";
    AppleAchievementID["30"] = "TORREREN_Zom_A_StageClear4";
    AppleAchievementID["40"] = "TORREREN_Zom_A_StageClear5";
    AppleAchievementID["50"] = "TORREREN_Zom_A_StageClear6";
    AppleAchievementID["60"] = "TORREREN_Zom_A_StageClear7";
    AppleAchievementID["70"] = "TORREREN_Zom_A_StageClear8";
    AppleAchievementID["80"] = "TORREREN_Zom_A_StageClear9";
    AppleAchievementID["90"] = "TORREREN_Zom_A_StageClear10";
    AppleAchievementID["100"] = "TORREREN_Zom_A_StageClear11";

    // The ids "8" to "13" are the limited packages that LimitedShopBuyPackage turns into limit ids
    // 1 to 6.
    product_iap_id["zombie.noads.aos"] = "1";
    product_iap_id["zombie.50dia.aos"] = "2";
    product_iap_id["zombie.150dia.aos"] = "3";
    product_iap_id["zombie.550dia.aos"] = "4";
    product_iap_id["zombie.1500dia.aos"] = "5";
    product_iap_id["zombie.3500dia.aos"] = "6";
    product_iap_id["zombie.10000dia_1.aos"] = "7";
    product_iap_id["zombie.limit_1.aos"] = "8";
    product_iap_id["zombie.limit_2.aos"] = "9";
    product_iap_id["zombie.limit_3.aos"] = "10";
    product_iap_id["zombie.limit_4.aos"] = "11";
    product_iap_id["zombie.limit_5.aos"] = "12";
    product_iap_id["zombie.limit_6.aos"] = "13";

    DontDestroyOnLoad(gameObject);
  }

  // Use this for initialization
  private void Start()
  {

    // Registers all thirteen store products with the app helper. Check_UnFinishedPurchase is
    // passed as the callback for purchases still pending at startup.
    Dictionary<string, bool> IAP = new Dictionary<string, bool>();
    IAP.Add("zombie.noads.aos", true);
    IAP.Add("zombie.50dia.aos",true);
    IAP.Add("zombie.150dia.aos",true);
    IAP.Add("zombie.550dia.aos",true);
    IAP.Add("zombie.1500dia.aos",true);
    IAP.Add("zombie.3500dia.aos",true);
    IAP.Add("zombie.10000dia_1.aos",true);
    IAP.Add("zombie.limit_1.aos",true);
    IAP.Add("zombie.limit_2.aos",true);
    IAP.Add("zombie.limit_3.aos",true);
    IAP.Add("zombie.limit_4.aos",true);
    IAP.Add("zombie.limit_5.aos",true);
    IAP.Add("zombie.limit_6.aos",true);

    TORREREN_AppHelper.Instance.IAP_Init(IAP, Check_UnFinishedPurchase);
  }

  /// <summary>
  /// Grants a pending purchase and then finishes it. It acts only on a Purchased result with a
  /// product. A product id missing from product_iap_id throws before IAP_FinishPurchase is reached,
  /// so the purchase stays unfinished.
  /// </summary>
  void Check_UnFinishedPurchase(TORREREN_AppHelper.PurchaseResult _ckResult, Product _UnFinish)
  {
    if (_ckResult == TORREREN_AppHelper.PurchaseResult.Purchased && _UnFinish != null)
    {
      string prod_id = _UnFinish.definition.id;

      string receipt_data = _UnFinish.receipt;

      // Routing by mapped id: "1" grants no-ads, "8" to "13" grant a limited package, and any
      // other id is treated as a gem pack.
      if (product_iap_id[prod_id] == "1")
      {
        ShopBuyNoAds();
      }
      else if (product_iap_id[prod_id] == "8" || product_iap_id[prod_id] == "9" || product_iap_id[prod_id] == "10"
        || product_iap_id[prod_id] == "11" || product_iap_id[prod_id] == "12" || product_iap_id[prod_id] == "13")
      {
        LimitedShopBuyPackage(product_iap_id[prod_id]);
      }
      else
      {
        ShopBuyGem(product_iap_id[prod_id]);
      }

      // The purchase is finished only after the grant methods have saved the new state.
      TORREREN_AppHelper.Instance.IAP_FinishPurchase(prod_id);
    }
  }

  /// <summary>
  /// Restores past purchases, such as the iOS no-ads purchase, and routes each restored product the
  /// same way Check_UnFinishedPurchase does.
  /// </summary>
  public void IOS_Restore_NonConsumable()
  {
    TORREREN_AppHelper.Instance.IAP_RestorePurchase(
      (TORREREN_AppHelper.PurchaseResult _iapResult, Product _data) =>
      {
        if (_iapResult == TORREREN_AppHelper.PurchaseResult.Purchased)
        {
          string prod_id = _data.definition.id;
          string receipt_data = _data.receipt;

          if (product_iap_id[prod_id] == "1")
          {
            ShopBuyNoAds();
          }
          else if (product_iap_id[prod_id] == "8" || product_iap_id[prod_id] == "9" || product_iap_id[prod_id] == "10"
            || product_iap_id[prod_id] == "11" || product_iap_id[prod_id] == "12" || product_iap_id[prod_id] == "13")
          {
            LimitedShopBuyPackage(product_iap_id[prod_id]);
          }
          else
          {
            ShopBuyGem(product_iap_id[prod_id]);
          }

          TORREREN_AppHelper.Instance.IAP_FinishPurchase(prod_id);
        }
        else if (_iapResult == TORREREN_AppHelper.PurchaseResult.Failed || _iapResult == TORREREN_AppHelper.PurchaseResult.NotInitialized)
        {
          //fail tell error
        }
      });
  }

  /// <summary>
  /// Rebuilds the campaign spawn data for the stored stage, which defaults to 1 when unset.
  /// </summary>
  public void DataInit()
  {
    SetStageData(PlayerPrefs.GetInt("GameStage", 1));
  }

  public void SurvivalDataInit()
  {
    SetStageSurvivalData(PlayerPrefs.GetInt("GameStageSurvival", 1));
  }

  /// <summary>
  /// Finds the first stage row with this id and expands its eight spawn slots into spawn_wave by
  /// joining each slot's spawn_id with the spawn-group table. Example: spawn_3 = 12 and two
  /// spawn_group rows with spawn_id 12 and counts 5 and 3. Then spawn_wave[2] gets two entries and
  /// EnemyStageTotalCnt grows by 8. When no row matches, spawn_wave stays empty and the total stays
  /// 0.
  /// </summary>
  private void SetStageData(int stage_id)
  {
    EnemyStageTotalCnt = 0;
    spawn_wave.Clear();

    for (int a = 0; a < data_stage.Count; a++)
    {
      if ((int)data_stage[a]["stage_id"] == stage_id)
      {
        item_spawn_time = (int)data_stage[a]["item_spawn_time"];
        item_spawn_rate = (float)data_stage[a]["item_spawn_rate"];

        mapID = (int)data_stage[a]["map_id"];
        bgID = (int)data_stage[a]["bg_id"];
        // Exactly eight slots are read, so a stage row needs columns spawn_1 to spawn_8,
        // spawn_type_1 to spawn_type_8 and spawn_time_1 to spawn_time_8.
        for (int b = 0; b < 8; b++)
        {
          spawn_group[b] = (int)data_stage[a][string.Format("spawn_{0}", b + 1)];
          spawn_type[b] = (int)data_stage[a][string.Format("spawn_type_{0}", b + 1)];
          spawn_time[b] = (int)data_stage[a][string.Format("spawn_time_{0}", b + 1)];

          // The list for slot b is added before the inner loop, so spawn_wave[b] exists even when
          // no spawn-group row matches.
          spawn_wave.Add(new List<string>());

          for (int c = 0; c < data_spawn_group.Count; c++)
          {
            if (spawn_group[b] == (int)data_spawn_group[c]["spawn_id"])
            {
              // InvariantCulture keeps decimal positions written with '.', so a comma decimal
              // separator cannot add fields to this comma-joined string.
              spawn_wave[b].Add(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5}", data_spawn_group[c]["zom_type"], data_spawn_group[c]["zom_id"],
                data_spawn_group[c]["count"], data_spawn_group[c]["position_type"], data_spawn_group[c]["pos_x"], data_spawn_group[c]["pos_y"]));

              EnemyStageTotalCnt += (int)data_spawn_group[c]["count"];
            }
          }
        }
        // Only the first row with this stage id is used.
        break;
      }
    }
  }

  /// <summary>
  /// Survival version of SetStageData. It reads the survival stage table, fills the survival_
  /// fields, and skips map and background ids.
  /// </summary>
  private void SetStageSurvivalData(int stage_id)
  {
    EnemyStageSurvivalTotalCnt = 0;
    survival_spawn_wave.Clear();

    for (int a = 0; a < data_survival_stage.Count; a++)
    {
      if ((int)data_survival_stage[a]["stage_id"] == stage_id)
      {
        survival_item_spawn_time = (int)data_survival_stage[a]["item_spawn_time"];
        survival_item_spawn_rate = (float)data_survival_stage[a]["item_spawn_rate"];

        for (int b = 0; b < 8; b++)
        {
          survival_spawn_group[b] = (int)data_survival_stage[a][string.Format("spawn_{0}", b + 1)];
          survival_spawn_type[b] = (int)data_survival_stage[a][string.Format("spawn_type_{0}", b + 1)];
          survival_spawn_time[b] = (int)data_survival_stage[a][string.Format("spawn_time_{0}", b + 1)];

          survival_spawn_wave.Add(new List<string>());

          for (int c = 0; c < data_spawn_group.Count; c++)
          {
            if (survival_spawn_group[b] == (int)data_spawn_group[c]["spawn_id"])
            {
              survival_spawn_wave[b].Add(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5}",
                data_spawn_group[c]["zom_type"],
                data_spawn_group[c]["zom_id"],
                data_spawn_group[c]["count"],
                data_spawn_group[c]["position_type"],
                data_spawn_group[c]["pos_x"],
                data_spawn_group[c]["pos_y"]));

              EnemyStageSurvivalTotalCnt += (int)data_spawn_group[c]["count"];
            }
          }
        }
        break;
      }
    }
  }

  /// <summary>
  /// Called when a campaign stage is cleared. The achievement check runs on the stage just cleared,
  /// before the increment.
  /// </summary>
  public void SetDataNextStage()
  {
    int stage = PlayerPrefs.GetInt("GameStage", 1);

    if (stage == 1 || stage == 10 || stage == 20 || stage == 30 || stage == 40
      || stage == 50 || stage == 60 || stage == 70 || stage == 80 || stage == 90 || stage == 100)
    {
      // Unlocks only when signed in. Android uses the Google ids and iPhone uses the Apple ids;
      // other platforms unlock nothing.
      if (TORREREN_AppHelper.Instance.isLoginGPGS_AGC)
      {
        if (Application.platform == RuntimePlatform.Android)
        {
          TORREREN_AppHelper.Instance.GPGS_AGC_UnlockAchievement(GoogleAchievementID[string.Format("{0}", stage)], 100.0f);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
          TORREREN_AppHelper.Instance.GPGS_AGC_UnlockAchievement(AppleAchievementID[string.Format("{0}", stage)], 100.0f);
        }
      }
    }


    // The new stage is saved and then read back, so spawn data and subweapon stats are built for
    // the next stage.
    stage += 1;

    PlayerPrefs.SetInt("GameStage", stage);

    SetStageData(PlayerPrefs.GetInt("GameStage", 1));

    SetUserSubWeapon(PlayerPrefs.GetInt("GameStage", 1));

    // Column 0 is subweapon damage, which becomes the user's subweapon power. A null result skips
    // the update; an id other than 1 to 3 returns the last value read instead.
    if (GetPlayerSubWeaponData(DataUserInfoMgr.Instance.UserSubWeaponId, 0) != null)
    {
      SetUserSubWeaponPower(int.Parse(GetPlayerSubWeaponData(DataUserInfoMgr.Instance.UserSubWeaponId, 0)));
    }

    // Type 2 counts cleared stages, one per call.
    SetAchivementTypeCount(2, 0, 1);
  }

  /// <summary>
  /// Survival version of stage advance. The survival stage number is also used as the stage_id for
  /// the subweapon table, and no achievements are touched.
  /// </summary>
  public void SetSurvivalNextStage()
  {
    int stage = PlayerPrefs.GetInt("GameStageSurvival", 1);

    stage += 1;

    PlayerPrefs.SetInt("GameStageSurvival", stage);

    SetStageSurvivalData(PlayerPrefs.GetInt("GameStageSurvival", 1));

    SetUserSubWeapon(PlayerPrefs.GetInt("GameStageSurvival", 1));

    if (GetPlayerSubWeaponData(DataUserInfoMgr.Instance.UserSubWeaponId, 0) != null)
    {
      SetUserSubWeaponPower(int.Parse(GetPlayerSubWeaponData(DataUserInfoMgr.Instance.UserSubWeaponId, 0)));
    }
  }

  /// <summary>
  /// Adds coins both to the wallet and to the per-run "UserGetConin" total, and advances the type-3
  /// achievement counter by the same amount. It does not save; callers such as the coin reward ad
  /// save afterwards.
  /// </summary>
  public void SetDataUserCoin(int coin)
  {
    int coin_total = DataUserInfoMgr.Instance.UserCoin + coin;
    int coin_total_play = PlayerPrefs.GetInt("UserGetConin", 0) + coin;

    DataUserInfoMgr.Instance.UserCoin = coin_total;
    PlayerPrefs.SetInt("UserGetConin", coin_total_play);

    SetAchivementTypeCount(3, 0, coin);
  }

  /// <summary>
  /// Grants one gem per survival reward. The first reward only sets the welcome flag; later ones
  /// also increment the completion count. Both changes are saved on the client.
  /// </summary>
  public void SetSurvivalReward()
  {
    int userGem = DataUserInfoMgr.Instance.UserGem + 1;

    if (DataUserInfoMgr.Instance.UserWelcomeSurvival > 0)
    {
      int userSurvivalComp = DataUserInfoMgr.Instance.UserSurvivalComplete + 1;

      DataUserInfoMgr.Instance.UserSurvivalComplete = userSurvivalComp;
    }
    else
    {
      DataUserInfoMgr.Instance.UserWelcomeSurvival = 1;
    }

    DataUserInfoMgr.Instance.UserGem = userGem;

    DataUserInfoMgr.Instance.SaveUserDataClient();
  }

  /// <summary>
  /// Adds one to the per-run kill count and to achievement type 0.
  /// </summary>
  public void SetZombieKillCnt()
  {
    int zomKillCnt = PlayerPrefs.GetInt("UserZombieKillCnt", 0) + 1;

    PlayerPrefs.SetInt("UserZombieKillCnt", zomKillCnt);

    SetAchivementTypeCount(0, 0, 1);
  }

  /// <summary>
  /// Clears the per-run gauge, coin and kill totals and the result flag before a new run.
  /// </summary>
  public void ResultDataInit()
  {
    PlayerPrefs.SetFloat("ZombieGaugePer", 0);
    PlayerPrefs.SetInt("UserGetConin", 0);
    PlayerPrefs.SetInt("UserZombieKillCnt", 0);

    PlayerPrefs.SetInt("UserStageZombieKillCnt", 0);
    PlayerPrefs.SetInt("UserStageGetConin", 0);

    PlayerPrefs.SetInt("result", 0);
  }

  /// <summary>
  /// Loads the weapon's base row into PlayerWeaponData and its grade row into PlayerWeaponGrade. If
  /// no row matches, the previous values stay.
  /// </summary>
  public void SetUserWeapon(int gun_id, int grade)
  {
    for (int a = 0; a < data_weapon.Count; a++)
    {
      if (gun_id == (int)data_weapon[a]["gun_id"])
      {
        PlayerWeaponData[0] = string.Format("{0}", data_weapon[a]["gun_resource_name"]);
        PlayerWeaponData[1] = string.Format("{0}", data_weapon[a]["projectile_resource_name"]);
        PlayerWeaponData[2] = string.Format("{0}", data_weapon[a]["gun_fire_type"]);
        PlayerWeaponData[3] = string.Format("{0}", data_weapon[a]["fire_speed"]);

        break;
      }
    }

    for (int b = 0; b < data_weapon_grade.Count; b++)
    {
      if (gun_id == (int)data_weapon_grade[b]["gun_id"])
      {
        if (grade == (int)data_weapon_grade[b]["grade"])
        {
          PlayerWeaponGrade[0] = string.Format("{0}", data_weapon_grade[b]["projectile_count"]);
          PlayerWeaponGrade[1] = string.Format("{0}", data_weapon_grade[b]["gun_damage"]);
          PlayerWeaponGrade[2] = string.Format("{0}", data_weapon_grade[b]["fire_range"]);
          PlayerWeaponGrade[3] = string.Format("{0}", data_weapon_grade[b]["gun_fire_delay"]);

          // When the equipped skin's bonus gun (skin key 3) is this gun, skin keys 4 to 6 are
          // added. Example: projectile_count 2 with add_projectile_count 1 stores "3". Damage is
          // parsed as int and range as float.
          if (gun_id == int.Parse(GetPlayerCharacterSkinData(3)))
          {
            PlayerWeaponGrade[0] = string.Format("{0}", int.Parse(PlayerWeaponGrade[0]) + int.Parse(GetPlayerCharacterSkinData(4)));
            PlayerWeaponGrade[1] = string.Format("{0}", int.Parse(PlayerWeaponGrade[1]) + int.Parse(GetPlayerCharacterSkinData(5)));
            PlayerWeaponGrade[2] = string.Format("{0}", float.Parse(PlayerWeaponGrade[2]) + float.Parse(GetPlayerCharacterSkinData(6)));
          }

          break;
        }
      }
    }
  }

  /// <summary>
  /// Looks up the cost and money type of one gun grade. No match returns the shared dictionary
  /// unchanged, so on a first miss it lacks the "type" and "cost" keys.
  /// </summary>
  public Dictionary<string, int> GetWeaponCost(int gun_id, int grade)
  {
    int cost = 0;
    int type = 0;

    for (int a = 0; a < data_weapon_grade.Count; a++)
    {
      if (gun_id == (int)data_weapon_grade[a]["gun_id"])
      {
        if (grade == (int)data_weapon_grade[a]["grade"])
        {
          cost = int.Parse(string.Format("{0}", data_weapon_grade[a]["cost"]));
          type = int.Parse(string.Format("{0}", data_weapon_grade[a]["money_type"]));

          WeaponCost["type"] = type;
          WeaponCost["cost"] = cost;

          break;

        }
      }
    }

    return WeaponCost;
  }

  /// <summary>
  /// Returns the gun resource name of the first matching weapon, or the last name stored in
  /// ResourceName when no weapon matches.
  /// </summary>
  public string GetWeaponResourceName(int gun_id)
  {
    for (int a = 0; a < data_weapon.Count; a++)
    {
      if (gun_id == (int)data_weapon[a]["gun_id"])
      {
        ResourceName = string.Format("{0}", data_weapon[a]["gun_resource_name"]);

        break;
      }
    }

    return ResourceName;
  }

  /// <summary>
  /// Same lookup, but for the unlock icon column.
  /// </summary>
  public string GetWeaponUnlockResourceName(int gun_id)
  {
    for (int a = 0; a < data_weapon.Count; a++)
    {
      if (gun_id == (int)data_weapon[a]["gun_id"])
      {
        ResourceName = string.Format("{0}", data_weapon[a]["unlock_icon"]);

        break;
      }
    }

    return ResourceName;
  }

  /// <summary>
  /// Returns the skin's resource name, or the last stored SkinResourceName when no skin matches.
  /// </summary>
  public string GetPlayerResourceName(int skin_id)
  {
    for (int a = 0; a < data_character_skin.Count; a++)
    {
      if (skin_id == (int)data_character_skin[a]["skin_id"])
      {
        SkinResourceName = string.Format("{0}", data_character_skin[a]["resource_name"]);

        break;
      }
    }

    return SkinResourceName;
  }

  public string GetPlayerUnlockResourceName(int skin_id)
  {
    for (int a = 0; a < data_character_skin.Count; a++)
    {
      if (skin_id == (int)data_character_skin[a]["skin_id"])
      {
        SkinResourceName = string.Format("{0}", data_character_skin[a]["unlock_icon"]);

        break;
      }
    }

    return SkinResourceName;
  }

  /// <summary>
  /// Matches both the subweapon id and the current campaign stage. A miss returns the last matched
  /// cost, or 0 before any match.
  /// </summary>
  public int GetSubWeaponCost(int id)
  {
    for (int a = 0; a < data_subweapon.Count; a++)
    {
      if (id == (int)data_subweapon[a]["subweapon_id"])
      {
        if (PlayerPrefs.GetInt("GameStage", 1) == (int)data_subweapon[a]["stage_id"])
        {
          SubWeaponCost = int.Parse(string.Format("{0}", data_subweapon[a]["cost"]));
          break;
        }
      }
    }

    return SubWeaponCost;
  }

  /// <summary>
  /// Each stat is read from the row whose lv equals its own level, so hp, speed and coin bonus can
  /// come from different rows. Example: hp 100 at lv_hp with add_hp 20 stores "120". The coin bonus
  /// gets no skin bonus.
  /// </summary>
  public void SetUserCharacter(int lv_hp, int lv_speed, int lv_coin)
  {
    for (int a = 0; a < data_character.Count; a++)
    {
      if (lv_hp == (int)data_character[a]["lv"])
      {
        PlayerChracter[0] = string.Format("{0}", data_character[a]["hp"]);
      }

      if (lv_speed == (int)data_character[a]["lv"])
      {
        PlayerChracter[1] = string.Format("{0}", data_character[a]["speed"]);
      }

      if (lv_coin == (int)data_character[a]["lv"])
      {
        PlayerChracter[2] = string.Format("{0}", data_character[a]["coin_bonus"]);
      }
    }

    // If lv_hp never matched on the first call, key 0 is missing and this line throws
    // KeyNotFoundException; the same holds for lv_speed and key 1.
    PlayerChracter[0] = string.Format("{0}", int.Parse(PlayerChracter[0]) + int.Parse(GetPlayerCharacterSkinData(1)));
    PlayerChracter[1] = string.Format("{0}", float.Parse(PlayerChracter[1]) + float.Parse(GetPlayerCharacterSkinData(2)));
  }

  /// <summary>
  /// Fills the selected skin's thirteen fields and, for every row, the per-row cost, money type,
  /// option icon and description dictionaries used for skin list display.
  /// </summary>
  public void SetUserCharacterSkin(int skin_id)
  {
    for (int a = 0; a < data_character_skin.Count; a++)
    {
      // There is no break, so every row is scanned and, with a duplicate skin_id, the last
      // matching row wins.
      if (skin_id == (int)data_character_skin[a]["skin_id"])
      {
        PlayerChracterSkin[0] = string.Format("{0}", data_character_skin[a]["resource_name"]);
        PlayerChracterSkin[1] = string.Format("{0}", data_character_skin[a]["add_hp"]);
        PlayerChracterSkin[2] = string.Format("{0}", data_character_skin[a]["add_speed"]);
        PlayerChracterSkin[3] = string.Format("{0}", data_character_skin[a]["gun_id"]);
        PlayerChracterSkin[4] = string.Format("{0}", data_character_skin[a]["add_projectile_count"]);
        PlayerChracterSkin[5] = string.Format("{0}", data_character_skin[a]["add_damage"]);
        PlayerChracterSkin[6] = string.Format("{0}", data_character_skin[a]["add_fire_range"]);
        PlayerChracterSkin[7] = string.Format("{0}", data_character_skin[a]["cost"]);
        PlayerChracterSkin[8] = string.Format("{0}", data_character_skin[a]["money_type"]);

        PlayerChracterSkin[9] = string.Format("{0}", data_character_skin[a]["option_icon_1"]);
        PlayerChracterSkin[10] = string.Format("{0}", data_character_skin[a]["description_1"]);
        PlayerChracterSkin[11] = string.Format("{0}", data_character_skin[a]["option_icon_2"]);
        PlayerChracterSkin[12] = string.Format("{0}", data_character_skin[a]["description_2"]);
      }

      PlayerChracterSkinCost[a] = int.Parse(string.Format("{0}", data_character_skin[a]["cost"]));
      PlayerChracterSkinCostType[a] = int.Parse(string.Format("{0}", data_character_skin[a]["money_type"]));
      PlayerChracterSkinOption1[a] = string.Format("{0}", data_character_skin[a]["option_icon_1"]);
      PlayerChracterSkinDiscription1[a] = string.Format("{0}", data_character_skin[a]["description_1"]);
      PlayerChracterSkinOption2[a] = string.Format("{0}", data_character_skin[a]["option_icon_2"]);
      PlayerChracterSkinDiscription2[a] = string.Format("{0}", data_character_skin[a]["description_2"]);
    }
  }

  /// <summary>
  /// Copies damage, range and cost for subweapons 1 to 3 from the rows of the given stage.
  /// Subweapons without a row for that stage keep their previous values.
  /// </summary>
  public void SetUserSubWeapon(int stage_id)
  {
    for (int a = 0; a < data_subweapon.Count; a++)
    {
      if (stage_id == (int)data_subweapon[a]["stage_id"])
      {
        if ((int)data_subweapon[a]["subweapon_id"] == 1)
        {
          PlayerSubWeapon1[0] = string.Format("{0}", data_subweapon[a]["subweapon_damage"]);
          PlayerSubWeapon1[1] = string.Format("{0}", data_subweapon[a]["subweapon_range"]);
          PlayerSubWeapon1[2] = string.Format("{0}", data_subweapon[a]["cost"]);
        }
        else if ((int)data_subweapon[a]["subweapon_id"] == 2)
        {
          PlayerSubWeapon2[0] = string.Format("{0}", data_subweapon[a]["subweapon_damage"]);
          PlayerSubWeapon2[1] = string.Format("{0}", data_subweapon[a]["subweapon_range"]);
          PlayerSubWeapon2[2] = string.Format("{0}", data_subweapon[a]["cost"]);
        }
        else if ((int)data_subweapon[a]["subweapon_id"] == 3)
        {
          PlayerSubWeapon3[0] = string.Format("{0}", data_subweapon[a]["subweapon_damage"]);
          PlayerSubWeapon3[1] = string.Format("{0}", data_subweapon[a]["subweapon_range"]);
          PlayerSubWeapon3[2] = string.Format("{0}", data_subweapon[a]["cost"]);
        }
      }
    }
  }

  /// <summary>
  /// Groups joined achievement rows by group_id. Each call appends to the existing lists, so a
  /// second call duplicates the entries.
  /// </summary>
  public void SetAchievementData()
  {
    List<string> temp_data;

    for (int a = 0; a < data_achievement.Count; a++)
    {
      string temp = string.Format("{0}", data_achievement[a]["group_id"]);

      if (AchievementData.ContainsKey(temp))
      {
        temp_data = AchievementData[temp];
      }
      else
      {
        temp_data = new List<string>();
      }

      // Formatted with the current culture and not escaped, so a description that contains a comma
      // adds a field to the joined string.
      temp_data.Add(string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
        data_achievement[a]["achievement_id"],
        data_achievement[a]["medal_resource_name"],
        data_achievement[a]["icon_resource_name"],
        data_achievement[a]["description"],
        data_achievement[a]["achievement_type"],
        data_achievement[a]["data"],
        data_achievement[a]["count"],
        data_achievement[a]["achievement_reward_coin"]));

      AchievementData[temp] = temp_data;
    }
  }

  /// <summary>
  /// Groups joined shop rows by shop_type. Field 1 repeats the type, and the field order matches
  /// the format list below.
  /// </summary>
  public void SetShopData()
  {
    List<string> temp_data;

    for (int a = 0; a < data_shop.Count; a++)
    {
      string temp = string.Format("{0}", data_shop[a]["shop_type"]);

      if (ShopData.ContainsKey(temp))
      {
        temp_data = ShopData[temp];
      }
      else
      {
        temp_data = new List<string>();
      }

      temp_data.Add(string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}",
        data_shop[a]["shop_id"],
        data_shop[a]["shop_type"],
        data_shop[a]["description"],
        data_shop[a]["item_icon"],
        data_shop[a]["count"],
        data_shop[a]["bouns_count"],
        data_shop[a]["character_skin_id"],
        data_shop[a]["weapon_id"],
        data_shop[a]["price"]));

      ShopData[temp] = temp_data;
    }
  }

  /// <summary>
  /// Keyed by row position. Each value is "setitem_id,character_skin_id,weapon_id".
  /// </summary>
  public void SetSetItemData()
  {
    for (int a = 0; a < data_setitem.Count; a++)
    {
      SetItemData[a] = string.Format("{0},{1},{2}",
        data_setitem[a]["setitem_id"],
        data_setitem[a]["character_skin_id"],
        data_setitem[a]["weapon_id"]);
    }
  }

  /// <summary>
  /// Keyed by stage_id. The value is "gun_id,gun_grade,hp_grade,speed_grade", which UpgradeGuideChk
  /// splits by index. A duplicate stage_id makes Add throw ArgumentException.
  /// </summary>
  public void SetUpgradeGuideData()
  {
    for (int a = 0; a < data_upgrade_guide.Count; a++)
    {
      UpgradeGuideData.Add(string.Format("{0}", data_upgrade_guide[a]["stage_id"]),
        string.Format("{0},{1},{2},{3}", data_upgrade_guide[a]["gun_id"],
        data_upgrade_guide[a]["gun_grade"], data_upgrade_guide[a]["hp_grade"], data_upgrade_guide[a]["speed_grade"]));
    }
  }

  /// <summary>
  /// Keyed by limit_id. Split indexes are 0 id, 1 stage_min, 2 stage_max, 3 skin, 4 weapon, 5 gems,
  /// 6 coins, 7 discount and 8 price, and LimitedShopBuyPackage relies on indexes 3 to 6.
  /// </summary>
  public void SetLimitShopData()
  {
    for (int a = 0; a < data_limit_shop.Count; a++)
    {
      LimitShopData.Add(string.Format("{0}", data_limit_shop[a]["limit_id"]),
        string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}",
        data_limit_shop[a]["limit_id"],
        data_limit_shop[a]["stage_min"],
        data_limit_shop[a]["stage_max"],
        data_limit_shop[a]["skin_id"],
        data_limit_shop[a]["weapon_id"],
        data_limit_shop[a]["dia"],
        data_limit_shop[a]["coin"],
        data_limit_shop[a]["discount"],
        data_limit_shop[a]["price"]));
    }
  }

  public void SetUserSubWeaponPower(int power)
  {
    DataUserInfoMgr.Instance.UserSubWeaponPower = power;
  }

  /// <summary>
  /// Returns the cost in the row at position lv, not the row whose lv column equals lv. Example: lv
  /// 2 reads the third row. An out-of-range lv returns the last cost found.
  /// </summary>
  public int GetCharacterCost(int lv)
  {
    for (int a = 0; a < data_character.Count; a++)
    {
      if (a == lv)
      {
        CharacterLevelupCost = int.Parse(string.Format("{0}", data_character[a]["cost"]));
        break;
      }
    }

    return CharacterLevelupCost;
  }

  /// <summary>
  /// These getters index the dictionaries directly and throw KeyNotFoundException for a column that
  /// was never filled.
  /// </summary>
  public string GetPlayerWeaponData(int col)
  {
    return PlayerWeaponData[col];
  }

  public string GetPlayerWeaponGradeData(int col)
  {
    return PlayerWeaponGrade[col];
  }

  public string GetPlayerCharacterData(int col)
  {
    return PlayerChracter[col];
  }

  public string GetPlayerCharacterSkinData(int col)
  {
    return PlayerChracterSkin[col];
  }

  /// <summary>
  /// Only ids 1 to 3 select a subweapon. Any other id returns the value left from the previous
  /// call, or null if there was none.
  /// </summary>
  public string GetPlayerSubWeaponData(int subweapon_id, int col)
  {
    if (subweapon_id == 1)
    {
      CharacterSubWeaponData = PlayerSubWeapon1[col];
    }
    else if (subweapon_id == 2)
    {
      CharacterSubWeaponData = PlayerSubWeapon2[col];
    }
    else if (subweapon_id == 3)
    {
      CharacterSubWeaponData = PlayerSubWeapon3[col];
    }
    return CharacterSubWeaponData;
  }

  /// <summary>
  /// Marks the skin as owned and saves on the client.
  /// </summary>
  public void SetUserCharacterSkinList(int skin_id)
  {
    DataUserInfoMgr.Instance.UserSkinList[string.Format("{0}", skin_id)] = 1;

    DataUserInfoMgr.Instance.SaveUserDataClient();
  }

  /// <summary>
  /// Adds count to the PlayerPrefs counter "UserAchivementTypeCount_{type}_{data}". In this class,
  /// type 0 is kills, 2 is stage clears, 3 is coins, 7 is skins by skin id and 10 is weapons by
  /// weapon id.
  /// </summary>
  public void SetAchivementTypeCount(int type, int data, int count)
  {
    int count_total = PlayerPrefs.GetInt((string.Format("UserAchivementTypeCount_{0}_{1}", type, data)), 0) + count;

    PlayerPrefs.SetInt((string.Format("UserAchivementTypeCount_{0}_{1}", type, data)), count_total);
  }

  /// <summary>
  /// Claims an achievement: raises the group's level, marks the id as claimed, pays the coin reward
  /// and saves. The lobby and player-select singletons must exist for the refresh calls that
  /// follow.
  /// </summary>
  public void SetAchivement(int id, int group_id, int rewardcoin)
  {
    int lv = PlayerPrefs.GetInt((string.Format("UserAchivementLv_{0}", group_id)), 0) + 1;

    PlayerPrefs.SetInt((string.Format("UserAchivementLv_{0}", group_id)), lv);

    PlayerPrefs.SetInt((string.Format("UserAchivement_{0}", id)), 1);

    int coin = DataUserInfoMgr.Instance.UserCoin + rewardcoin;

    DataUserInfoMgr.Instance.UserCoin = coin;

    DataUserInfoMgr.Instance.SaveUserDataClient();

    LobbyUI.Instance.SubMenuUpdate();

    PlayerSelect.Instance.ActiveBtns(PlayerSelect.Instance.nowPlayerIdx);
  }

  /// <summary>
  /// Moves the settings popup back to the origin, sets the no-ads flag and saves it to the server.
  /// </summary>
  public void ShopBuyNoAds()
  {
    (LobbyUI.Instance.SettingPopPos).localPosition = new Vector2(0f, 0f);

    DataUserInfoMgr.Instance.UserNoAds = 1;

    DataUserInfoMgr.Instance.SaveUserDataServer();
  }

  /// <summary>
  /// Finds the shop row whose shop_id equals the mapped product id and adds count plus bonus to the
  /// gems. Example: count 150, bonus 15 and 10 held gives 175.
  /// </summary>
  public void ShopBuyGem(string product_id)
  {
    for (int a = 0; a < data_shop.Count; a++)
    {
      string temp = string.Format("{0}", data_shop[a]["shop_id"]);

      if (temp.Equals(product_id))
      {
        int gem = int.Parse(string.Format("{0}", data_shop[a]["count"]));
        int bonusGem = int.Parse(string.Format("{0}", data_shop[a]["bouns_count"]));
        int total_gem = gem + bonusGem + DataUserInfoMgr.Instance.UserGem;

        DataUserInfoMgr.Instance.UserGem = total_gem;

        DataUserInfoMgr.Instance.SaveUserDataServer();

        LobbyUI.Instance.GemUpdate();

        TORREREN_AppHelper.Instance.FB_LogEvent("Buy_dia", "ShopID", temp);
        TORREREN_AppHelper.Instance.FA_LogEvent("Buy_dia", "ShopID", (temp));
        break;
      }
    }
  }

  /// <summary>
  /// Grants a limited package. The mapped ids "8" to "13" become limit ids 1 to 6, and any other id
  /// stays at 0, whose lookup below throws unless limit id 0 exists.
  /// </summary>
  public void LimitedShopBuyPackage(string product_id)
  {
    int limitc_id = 0;

    if (product_id == "8")
    {
      limitc_id = 1;

    }
    else if (product_id == "9")
    {
      limitc_id = 2;

    }
    else if (product_id == "10")
    {
      limitc_id = 3;

    }
    else if (product_id == "11")
    {
      limitc_id = 4;

    }
    else if (product_id == "12")
    {
      limitc_id = 5;

    }
    else if (product_id == "13")
    {
      limitc_id = 6;

    }

    // Index 3 is the package skin, 4 its weapon, 5 its gems and 6 its coins, following the field
    // order built in SetLimitShopData.
    string buy_package = LimitShopData[string.Format("{0}", limitc_id)];

    string[] arr_split = buy_package.Split(',');

    int gold = int.Parse(arr_split[6]) + DataUserInfoMgr.Instance.UserCoin;
    int gem = int.Parse(arr_split[5]) + DataUserInfoMgr.Instance.UserGem;

    // The package skin and weapon are both equipped and marked as owned, and coins and gems are
    // added, before one server save.
    DataUserInfoMgr.Instance.UserSkin = int.Parse(arr_split[3]);
    DataUserInfoMgr.Instance.UserWeaponId = int.Parse(arr_split[4]);
    DataUserInfoMgr.Instance.UserSkinList[arr_split[3]] = 1;
    DataUserInfoMgr.Instance.UserWeaponList[arr_split[4]] = 1; 
    DataUserInfoMgr.Instance.UserCoin = gold;
    DataUserInfoMgr.Instance.UserGem = gem;

    DataUserInfoMgr.Instance.SaveUserDataServer();

    SetAchivementTypeCount(7, int.Parse(arr_split[3]), 1);
    SetAchivementTypeCount(10, int.Parse(arr_split[4]), 1);

    // A new-item marker that points at a just-granted skin or weapon is cleared to -1.
    if (DataUserInfoMgr.Instance.NewItemSkinId == int.Parse(arr_split[3]))
    {
      DataUserInfoMgr.Instance.NewItemSkinId = -1;
    }

    if (DataUserInfoMgr.Instance.NewItemWeaponId == int.Parse(arr_split[4]))
    {
      DataUserInfoMgr.Instance.NewItemWeaponId = -1;
    }

    LobbyUI.Instance.GoldUpdate();
    LobbyUI.Instance.GemUpdate();
    LobbyUI.Instance.SubMenuUpdate();
    PlayerSelect.Instance.InitView();
    PlayerSelect.Instance.SkinWeaponImgChange(int.Parse(arr_split[4]));
    PlayerSelect.Instance.SkinInfo(PlayerSelect.Instance.GetIndex_NowPlayer());

    // The weapon tab is refreshed only when an object tagged UIWeaponTab is active.
    if (GameObject.FindGameObjectWithTag("UIWeaponTab") != null)
    {
      Debug.Log("asdfdfsaa");
      WeaponSelect.Instance.WeaponCheck(int.Parse(arr_split[4]));
      WeaponSelect.Instance.WeaponInitView();
    }

    TORREREN_AppHelper.Instance.FB_LogEvent("Buy_Limited", "LimitShopID", limitc_id);
    TORREREN_AppHelper.Instance.FA_LogEvent("Buy_Limited", "LimitShopID", (limitc_id));
  }

  /// <summary>
  /// Passes the row's price to the lobby's buy handler, then adds the row's count plus bonus to
  /// coins and saves on the client. The local names say gem, but the sum goes to UserCoin.
  /// </summary>
  public void ShopBuyGold(string shop_id)
  {
    for (int a = 0; a < data_shop.Count; a++)
    {
      string temp = string.Format("{0}", data_shop[a]["shop_id"]);

      if (temp.Equals(shop_id))
      {
        int price = int.Parse(string.Format("{0}", data_shop[a]["price"]));

        LobbyUI.Instance.BuyItemGoldUpdate(price, 1);

        int gem = int.Parse(string.Format("{0}", data_shop[a]["count"]));
        int bonusGem = int.Parse(string.Format("{0}", data_shop[a]["bouns_count"]));
        int total_gem = gem + bonusGem + DataUserInfoMgr.Instance.UserCoin;

        DataUserInfoMgr.Instance.UserCoin = total_gem;

        DataUserInfoMgr.Instance.SaveUserDataClient();

        LobbyUI.Instance.GoldUpdate();

        TORREREN_AppHelper.Instance.FB_LogEvent("Buy_Coin", "Buy", (temp));
        TORREREN_AppHelper.Instance.FA_LogEvent("Buy_Coin", "Buy", (temp));
        break;
      }
    }
  }

  /// <summary>
  /// Passes the price to the lobby's buy handler, then unlocks the package skin and weapon, saving
  /// after each, and advances their type-7 and type-10 counters.
  /// </summary>
  public void ShopBuyPackage(string shop_id)
  {
    for (int a = 0; a < data_shop.Count; a++)
    {
      string temp = string.Format("{0}", data_shop[a]["shop_id"]);

      if (temp.Equals(shop_id))
      {
        int price = int.Parse(string.Format("{0}", data_shop[a]["price"]));

        LobbyUI.Instance.BuyItemGoldUpdate(price, 1);

        int skin_id = int.Parse(string.Format("{0}", data_shop[a]["character_skin_id"]));
        int weapon_id = int.Parse(string.Format("{0}", data_shop[a]["weapon_id"]));

        SetUserCharacterSkinList(skin_id);

        SetAchivementTypeCount(7, skin_id, 1);

        DataUserInfoMgr.Instance.UserWeaponList[string.Format("{0}", weapon_id)] = 1;

        DataUserInfoMgr.Instance.SaveUserDataClient();

        SetAchivementTypeCount(10, weapon_id, 1);

        break;
      }
    }

    // These refreshes run after the loop, even when no shop row matched.
    LobbyUI.Instance.GoldUpdate();

    if (GameObject.FindGameObjectWithTag("UIWeaponTab") != null)
    {
      WeaponSelect.Instance.WeaponBtnInit();
    }

    PlayerSelect.Instance.ActiveBtns(PlayerSelect.Instance.GetIndex_NowPlayer());
  }

  /// <summary>
  /// Shows a rewarded ad only when ads are enabled in the config and a video is available. The
  /// reward is given only on a true result and a known reward_type; anything else does nothing.
  /// </summary>
  public void ShowRewardAds(string reward_type, int reward)
  {
    if (DataUserInfoMgr.Instance.ad_config_active > 0 && TORREREN_AppHelper.Instance.isVideoAdsAble)
    {
      TORREREN_AppHelper.Instance.ShowRewardedAds(
        (bool _result) =>
        {
          if (_result)
          {
            if (reward_type == "magnet")
            {
              DataUserInfoMgr.Instance.UserMagnet = 1;
              DataUserInfoMgr.Instance.UserMagnetType = 1;

              LobbyUI.Instance.MagnetItemCheck();

              TORREREN_AppHelper.Instance.FB_LogEvent("Complete_GoldMagnet");
              TORREREN_AppHelper.Instance.FA_LogEvent("Complete_GoldMagnet");
            }
            else if (reward_type == "coin")
            {
              // Adds coins through SetDataUserCoin and then saves, marks the coin ad as shown and
              // returns to the lobby.
              SetDataUserCoin(reward);

              DataUserInfoMgr.Instance.SaveUserDataClient();

              DataUserInfoMgr.Instance.isCoinAdShow = true;

              TORREREN_AppHelper.Instance.FB_LogEvent("Complete_RewardAds");
              TORREREN_AppHelper.Instance.FA_LogEvent("Complete_RewardAds");

              GameMgr.Instance.Lobby();
            }
            else if (reward_type == "special")
            {
              DataUserInfoMgr.Instance.UserMagnet = 1;
              DataUserInfoMgr.Instance.UserMagnetType = 1;

              SpecialMgr.Instance.AdsReward();
            }
            else if (reward_type == "replay")
            {
              DataUserInfoMgr.Instance.UserMagnet = 1;
              DataUserInfoMgr.Instance.UserMagnetType = 1;

              ResultPop.Instance.Replay();

              TORREREN_AppHelper.Instance.FB_LogEvent("Complete_retry");
              TORREREN_AppHelper.Instance.FA_LogEvent("Complete_retry");
            }
            else if (reward_type == "character")
            {
              PlayerSelect.Instance.SkinBuyUpdate(reward);

              TORREREN_AppHelper.Instance.FB_LogEvent("Complete_skin");
              TORREREN_AppHelper.Instance.FA_LogEvent("Complete_skin");
            }
            else if (reward_type == "weapon")
            {
              WeaponSelect.Instance.WeaponADUpdate(reward);

              TORREREN_AppHelper.Instance.FB_LogEvent("Complete_weapon");
              TORREREN_AppHelper.Instance.FA_LogEvent("Complete_weapon");
            }
            else if (reward_type == "weapon_upgrade")
            {
              // Raises the weapon's upgrade level by one. The indexer needs the weapon id key to
              // already exist, and the pending upgrade guide is then cleared.
              DataUserInfoMgr.Instance.UserWeaponUpgradeList[string.Format("{0}", reward)] += 1;
              DataUserInfoMgr.Instance.SaveUserDataClient();

              SetAchivementTypeCount(10, reward, 1);

              DataUserInfoMgr.Instance.UpgradeGuide = 0;

              DataUserInfoMgr.Instance.UpgradeGuideWeapon = -1;

              WeaponSelect.Instance.WeaponBtnInit();

              TORREREN_AppHelper.Instance.FB_LogEvent("Complete_WeaponAds");
              TORREREN_AppHelper.Instance.FA_LogEvent("Complete_WeaponAds");
            }
          }

        });
    }
  }

  /// <summary>
  /// Counts calls until the more-game popup threshold is reached, then shows it at most once while
  /// isMoregameShow stays true. Example: threshold 3. Calls 1 to 3 raise the count to 3, and call 4
  /// shows the popup and resets the count. If the popup isn't loaded, the count stays at the
  /// threshold and the next call tries again.
  /// </summary>
  public bool ShowMoreGame()
  {
    isMoreGame = false;

    if (DataUserInfoMgr.Instance.ad_config_moregame > 0 && !DataUserInfoMgr.Instance.isMoregameShow)
    {
      if (PlayerPrefs.GetInt("AdsMoreGameCount", 0) >= DataUserInfoMgr.Instance.ad_config_moregame)
      {
        if (TORREREN_AppHelper.Instance.isLoadedMoreGame)
        {
          Debug.Log("moregame");
          DataUserInfoMgr.Instance.isMoregameShow = true;

          PlayerPrefs.SetInt("AdsMoreGameCount", 0);

          TORREREN_AppHelper.Instance.ShowPopup_MoreGame();

          TORREREN_AppHelper.Instance.FB_LogEvent("View_MoreGame");
          TORREREN_AppHelper.Instance.FA_LogEvent("View_MoreGame");

          isMoreGame = true;
        }
      }
      else
      {
        PlayerPrefs.SetInt("AdsMoreGameCount", PlayerPrefs.GetInt("AdsMoreGameCount", 0) + 1);
      }
    }

    return isMoreGame;
  }

  /// <summary>
  /// Returns true when the review prompt should be shown: config enabled, "Review" still 0, and
  /// either counter at its threshold. Both counters are then reset. This method only increments
  /// "ReviewCount"; "ReviewBestCount" is only read and reset here.
  /// </summary>
  public bool ShowReview()
  {
    isReview = false;

    if (DataUserInfoMgr.Instance.ad_config_review > 0 && DataUserInfoMgr.Instance.ad_config_review_best > 0
      && PlayerPrefs.GetInt("Review", 0) == 0)
    {
      if (PlayerPrefs.GetInt("ReviewCount", 0) >= DataUserInfoMgr.Instance.ad_config_review
        || PlayerPrefs.GetInt("ReviewBestCount", 0) >= DataUserInfoMgr.Instance.ad_config_review_best)
      {
        PlayerPrefs.SetInt("ReviewCount", 0);
        PlayerPrefs.SetInt("ReviewBestCount", 0);

        isReview = true;
      }
      else
      {
        PlayerPrefs.SetInt("ReviewCount", PlayerPrefs.GetInt("ReviewCount", 0) + 1);
      }
    }

    return isReview;
  }

  /// <summary>
  /// Returns the limit id of the first offer whose stage range contains the current campaign stage,
  /// or 0. It stops at the first range match, so if that offer's skin or weapon is owned, 0 is
  /// returned even when a later row also matches.
  /// </summary>
  public int CheckLimitedShopId()
  {
    int limitId = 0;

    int stageLv = PlayerPrefs.GetInt("GameStage", 1);

    for (int a = 0; a < data_limit_shop.Count; a++)
    {
      if (stageLv >= (int)data_limit_shop[a]["stage_min"] && stageLv <= (int)data_limit_shop[a]["stage_max"])
      {
        if (DataUserInfoMgr.Instance.UserSkinList[string.Format("{0}", data_limit_shop[a]["skin_id"])] != 1
          && DataUserInfoMgr.Instance.UserWeaponList[string.Format("{0}", data_limit_shop[a]["weapon_id"])] != 1)
        {
          limitId = (int)data_limit_shop[a]["limit_id"];
        }

        break;
      }
    }

    return limitId;
  }

  /// <summary>
  /// When no-ads isn't owned and the play counter has reached the threshold, shows the loading
  /// overlay, resets the counter and schedules the ad one second later. The overlay is hidden again
  /// if ads are disabled or unavailable. This method does not increment the counter.
  /// </summary>
  public void ShowInterstitialAdsCheck()
  {
    if (DataUserInfoMgr.Instance.UserNoAds < 1)
    {
      GameObject AdsObj;

      if (Instance.GameMode == "play")
      {
        AdsObj = GameMgr.Instance.AdsLoad;
      }
      else
      {
        AdsObj = SurvivalMgr.Instance.AdsLoad;
      }

      if (PlayerPrefs.GetInt("AdsPlayCount", 0) >= DataUserInfoMgr.Instance.ad_config_interad)
      {
        AdsObj.SetActive(true);

        PlayerPrefs.SetInt("AdsPlayCount", 0);

        if (DataUserInfoMgr.Instance.ad_config_active > 0)
        {
          if (TORREREN_AppHelper.Instance.isViewInterAdsAble)
          {
            // Invoke calls by method name, so renaming ShowInterstitialAds silently breaks the
            // delay.
            Invoke("ShowInterstitialAds", 1f);
          }
          else
          {
            AdsObj.SetActive(false);
          }
        }
        else
        {
          AdsObj.SetActive(false);
        }
      }
    }
  }

  /// <summary>
  /// Mutes the background music, shows the interstitial and hides the loading overlay of the
  /// current mode.
  /// </summary>
  public void ShowInterstitialAds()
  {
    SoundMgr.Instance.BGMVolume(0f);

    TORREREN_AppHelper.Instance.ShowInterAds();

    if (Instance.GameMode == "play")
    {
      GameMgr.Instance.AdsLoad.SetActive(false);
    }
    else
    {
      SurvivalMgr.Instance.AdsLoad.SetActive(false);
    }

    TORREREN_AppHelper.Instance.FB_LogEvent("View_RegularAds");
    TORREREN_AppHelper.Instance.FA_LogEvent("View_RegularAds");
  }

  /// <summary>
  /// Hiding the banner is always allowed; showing it requires that no-ads was not bought.
  /// </summary>
  public void ShowInterstitialBannerAds(bool isShow)
  {
    if (!isShow)
    {
      TORREREN_AppHelper.Instance.SetVisibleBannerAds(isShow);
    }
    else
    {
      if (DataUserInfoMgr.Instance.UserNoAds < 1)
      {
        TORREREN_AppHelper.Instance.SetVisibleBannerAds(isShow);
      }
    }

  }

  /// <summary>
  /// Finds the first unowned skin with money_type "2" that the coins can pay for, and the first
  /// unowned weapon whose grade-1 cost has money type 2 and is affordable. It marks each as new.
  /// The return value is the shared isNewItem flag, which this method never clears.
  /// </summary>
  public bool NewItemOpenChk()
  {
    for (int a = 0; a < data_character_skin.Count; a++)
    {
      if (string.Format("{0}", data_character_skin[a]["money_type"]) == "2")
      {
        if (DataUserInfoMgr.Instance.UserSkinList[string.Format("{0}", data_character_skin[a]["skin_id"])] == 0)
        {
          if (DataUserInfoMgr.Instance.UserCoin >= (int)data_character_skin[a]["cost"])
          {
            DataUserInfoMgr.Instance.NewItemSkinId = (int)data_character_skin[a]["skin_id"];

            DataUserInfoMgr.Instance.isNewItem = true;

            break;
          }
        }
      }
    }

    for (int b = 0; b < data_weapon.Count; b++)
    {
      if (DataUserInfoMgr.Instance.UserWeaponList[string.Format("{0}", data_weapon[b]["gun_id"])] == 0)
      {
        // The shared dictionary from GetWeaponCost is read right away, before any other call can
        // overwrite it.
        Dictionary<string, int> WeaponGradeCost = GetWeaponCost((int)data_weapon[b]["gun_id"], 1);

        if (WeaponGradeCost["type"] == 2)
        {
          if (DataUserInfoMgr.Instance.UserCoin >= WeaponGradeCost["cost"])
          {
            DataUserInfoMgr.Instance.NewItemWeaponId = (int)data_weapon[b]["gun_id"];

            DataUserInfoMgr.Instance.isNewItem = true;
            break;
          }
        }
      }
    }

    return DataUserInfoMgr.Instance.isNewItem;
  }

  /// <summary>
  /// Picks one upgrade hint for the current campaign stage and stores it as a code in UpgradeGuide:
  /// 1 buy the next gun, 2 upgrade the gun, 3 hp, 4 speed, 5 a needed upgrade is unaffordable, 0
  /// none. The weapon is checked first; hp and then speed are checked only while the code is 0 or
  /// 5.
  /// </summary>
  public void UpgradeGuideChk()
  {
    int upgradeGuide = 0;

    // Throws KeyNotFoundException if the guide table has no row for the stored stage.
    string guideData = UpgradeGuideData[string.Format("{0}", PlayerPrefs.GetInt("GameStage", 1))];

    string[] arr_split = guideData.Split(',');

    int gunID = int.Parse(arr_split[0]);

    int gunGrade = int.Parse(arr_split[1]);

    string hpGrade = arr_split[2];
    string speedGrade = arr_split[3];

    int ownGunId = 1;

    int ownGunGrade = 1;

    int ownGold = DataUserInfoMgr.Instance.UserCoin;

    // The highest owned gun id is found by scanning ids 17 down to 1. It defaults to 1 when none
    // is owned, and every id 1 to 17 must be a key in the weapon list.
    for (int a = 17; a > 0; a--)
    {
      if (DataUserInfoMgr.Instance.UserWeaponList[string.Format("{0}", a)] == 1)
      {
        ownGunId = a;
        break;
      }
    }

    // Behind the target gun: suggest buying the next gun id at grade 1, or code 5 if its cost
    // exceeds the coins.
    bool dataCheck = ownGunId < gunID;

    if (dataCheck == true)
    {
      Dictionary<string, int> WeaponGradeCost = GetWeaponCost(ownGunId + 1, 1);

      if (WeaponGradeCost["cost"] > ownGold)
      {
        upgradeGuide = 5;
      }
      else
      {
        upgradeGuide = 1;
        DataUserInfoMgr.Instance.UpgradeGuideWeapon = ownGunId + 1;
      }
    }
    else
    {
      if (ownGunId == gunID)
      {
        ownGunGrade = DataUserInfoMgr.Instance.UserWeaponUpgradeList[string.Format("{0}", ownGunId)];

        // The ids are equal here, so GunUpgradeCheck reduces to whether the owned grade is below
        // the target grade.
        dataCheck = GunUpgradeCheck(ownGunId, ownGunGrade, gunID, gunGrade);

        if (dataCheck == true)
        {
          Dictionary<string, int> WeaponGradeCost = GetWeaponCost(ownGunId, ownGunGrade + 1);

          // The int overload excludes the upper bound, so this returns 1 or 2. On 2, the ad
          // upgrade is offered with no cost check. Example: target gun 4 grade 3, owned gun 4
          // grade 2 and a roll of 2 gives code 2 with isWeaponUpgradeAd set.
          int upgradeRandom = UnityEngine.Random.Range(1, 3);

          if (upgradeRandom > 1)
          {
            upgradeGuide = 2;

            isWeaponUpgradeAd = true;

            DataUserInfoMgr.Instance.UpgradeGuideWeapon = ownGunId;
          }
          else
          {
            if (WeaponGradeCost["cost"] > ownGold)
            {
              upgradeGuide = 5;
            }
            else
            {
              upgradeGuide = 2;
              DataUserInfoMgr.Instance.UpgradeGuideWeapon = ownGunId;
            }

          }

        }
      }
    }

    if (upgradeGuide == 0 || upgradeGuide == 5)
    {
      // The hp step's cost is read at row position UserHPLv through GetCharacterCost.
      if (DataUserInfoMgr.Instance.UserHPLv < int.Parse(hpGrade))
      {
        if (GetCharacterCost(DataUserInfoMgr.Instance.UserHPLv) > ownGold)
        {
          upgradeGuide = 5;
        }
        else
        {
          upgradeGuide = 3;
        }
      }
    }

    if (upgradeGuide == 0 || upgradeGuide == 5)
    {
      if (DataUserInfoMgr.Instance.UserSpeedLv < int.Parse(speedGrade))
      {
        if (GetCharacterCost(DataUserInfoMgr.Instance.UserSpeedLv) > ownGold)
        {
          upgradeGuide = 5;
        }
        else
        {
          upgradeGuide = 4;
        }
      }
    }

    DataUserInfoMgr.Instance.UpgradeGuide = upgradeGuide;
  }

  /// <summary>
  /// Compares (gun id, grade) pairs in order: true when the user's gun id is lower, or the ids are
  /// equal and the grade is lower.
  /// </summary>
  private bool GunUpgradeCheck(int user_gun_id, int user_gun_grade, int gun_id, int gun_grade)
  {
    bool isTrue = false;

    if (user_gun_id < gun_id)
    {
      isTrue = true;
    }
    else if (user_gun_id > gun_id)
    {
      isTrue = false;
    }
    else
    {
      if (user_gun_grade < gun_grade)
      {
        isTrue = true;
      }
      else
      {
        isTrue = false;
      }
    }

    return isTrue;
  }
}
