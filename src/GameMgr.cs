/*
 * Runs a stage of the game scene. Awake builds the colour, car-position and sprite tables. Start
 * initialises data, builds a 15-coin pool, shows the day intro or the result popup, and places two
 * cars on map 9. StageStart begins play and logs events, while Update accumulates the play timers
 * that StageStart checks. Coins go through CoinActive into fixed slots that the CoinRemove loop
 * frees once a coin deactivates. Lobby and ResultClose call ResultInit before loading a scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMgr : MonoBehaviour
{
    public static GameMgr Instance = null;

    public bool isGameStart;
    public bool isResult;

    public GameObject Coin;

    /// <summary>
    /// Size of both the memory pool and CoinArray. If more coins than this are live at once,
    /// further drops create no coin.
    /// </summary>
    int MaxPool;

    MemoryPool MPool;
    /// <summary>
    /// Slot table kept alongside the pool: a null slot is free, and a filled one holds a coin
    /// handed out by CoinActive.
    /// </summary>
    GameObject[] CoinArray;

    [SerializeField] Text DayTxt;
    [SerializeField] Text DayResultTxt;
    [SerializeField] GameObject[] DayPop;
    [SerializeField] GameObject ResultPop;

    [SerializeField] List<RectTransform> rt_top_;
    [SerializeField]
    Image Side_Shadow;

    [SerializeField]
    Transform CarObj;
    [SerializeField]
    Transform CarObj2;
    [SerializeField]
    SpriteRenderer[] CarImg;
    [SerializeField]
    SpriteRenderer[] CarImg2;
    /// <summary>
    /// Each index from 0 to 2 pairs a position here with the same index in CarPos2.
    /// </summary>
    Dictionary<int, Vector2> CarPos = new Dictionary<int, Vector2>();
    Dictionary<int, Vector2> CarPos2 = new Dictionary<int, Vector2>();

    Dictionary<string, Sprite> Dic_CarImg = new Dictionary<string, Sprite>();


    Dictionary<int, Color32> ShadowColor = new Dictionary<int, Color32>();

    [SerializeField]
    MapControl mapControl_;

    [SerializeField]
    GameObject XmasSnow;

    public GameObject AdsLoad;

    private void OnApplicationQuit()
    {
        // Quitting restores the saved skin and weapon, resets the sub-weapon count and per-run
        // data, then saves, in the same way ResultInit does.
        if (DataUserInfoMgr.Instance.isUserSpecial)
        {
            DataUserInfoMgr.Instance.isUserSpecial = false;
            DataUserInfoMgr.Instance.UserSkin = DataUserInfoMgr.Instance.UserUseSkin;
            DataUserInfoMgr.Instance.UserWeaponId = DataUserInfoMgr.Instance.UserUseWeaponId;
            DataUserInfoMgr.Instance.UserUseSkin = 0;
            DataUserInfoMgr.Instance.UserUseWeaponId = 1;
        }

        PlayerPrefs.SetInt("SubWeaponUseCnt", 0);
        DataMgr.Instance.ResultDataInit();
        DataUserInfoMgr.Instance.SaveUserDataClient();
    }

    void Awake()
    {
        Instance = this;
        isGameStart = false;
        isResult = false;
        DataUserInfoMgr.Instance.isFirstLobby = false;

        MaxPool = 15;

        // Keys 0 to 3 match the cycle StageStart walks through with StageShadowColorNo.
        ShadowColor[0] = new Color32(255, 255, 255, 210);
        ShadowColor[1] = new Color32(49, 186, 186, 210);
        ShadowColor[2] = new Color32(84, 22, 52, 210);
        ShadowColor[3] = new Color32(255, 177, 38, 210);

        CarPos.Clear();
        CarPos[0] = new Vector2(4.6f, -2.63f);
        CarPos[1] = new Vector2(-3.27f, 4.31f);
        CarPos[2] = new Vector2(-2.56f, -4.09f);

        CarPos2.Clear();
        CarPos2[0] = new Vector2(-4.08f, 5.15f);
        CarPos2[1] = new Vector2(3.42f, -4.73f);
        CarPos2[2] = new Vector2(4.36f, 4.33f);

        Sprite[] sprites = Resources.LoadAll<Sprite>("Atlases/BG/top");
        Dic_CarImg.Clear();
        int spLength = sprites.Length;
        for (int i = 0; i < spLength; i++)
        {
            // Add throws on a duplicate key, so sprite names in that folder must be unique.
            Dic_CarImg.Add(sprites[i].name, sprites[i]);
        }

        if (DataUserInfoMgr.Instance.isXmas)
        {
            XmasSnow.SetActive(true);
        }
        else
        {
            XmasSnow.SetActive(false);
        }
    }

    void Start()
    {
        Input.multiTouchEnabled = true;
        DataMgr.Instance.DataInit();
        SoundMgr.Instance.BGMVolume(0.2f);

        MPool = new MemoryPool();
        MPool.Create(Coin, MaxPool);
        // CoinArray is created before CoinRemove starts, because that loop reads it on its first
        // pass.
        CoinArray = new GameObject[MaxPool];

        StartCoroutine(CoinRemove());

        Time.timeScale = 1f;

        // DayState 1 shows the day intro. Any other value shows the day result, or the game over
        // popup when isUserSpecial is set.
        if (DataMgr.Instance.DayState == 1)
        {
            DayTxt.text = string.Format("DAY {0}", PlayerPrefs.GetInt("GameStage", 1));
            DayPop[0].SetActive(true);
        }
        else
        {
            if (DataUserInfoMgr.Instance.isUserSpecial)
            {
                GameOver();
            }
            else
            {
                DayResultTxt.text = string.Format("DAY {0}", PlayerPrefs.GetInt("GameStage", 1));
                DayPop[1].SetActive(true);
            }
        }

        // Sends the next Start into the result branch unless DayState is set back to 1.
        DataMgr.Instance.DayState = 2;


        if (DataMgr.Instance.mapID == 9)
        {
        
            CarObj.gameObject.SetActive(true);
            CarObj2.gameObject.SetActive(true);
            // Random.Range with ints excludes the upper bound, so pos is 0, 1 or 2, and both cars
            // use the same pair index.
            int pos = Random.Range(0, 3);
            CarObj.position = CarPos[pos];
            CarObj2.position = CarPos2[pos];
            

            // r1 and r2 range from 1 to 3. r1 = 2 picks car_02_01 and car_02_02; a missing name
            // throws KeyNotFoundException.
            int r1 = Random.Range(1, 4);
            int r2 = Random.Range(1, 4);
            CarImg[0].sprite = Dic_CarImg[string.Format("car_0{0}_01", r1)];
            CarImg[1].sprite = Dic_CarImg[string.Format("car_0{0}_02", r1)];

            CarImg2[0].sprite = Dic_CarImg[string.Format("car_0{0}_01", r2)];
            CarImg2[1].sprite = Dic_CarImg[string.Format("car_0{0}_02", r2)];
        }
        else
        {
            CarObj.gameObject.SetActive(false);
            CarObj2.gameObject.SetActive(false);
        }

        mapControl_.SetMapSetting(DataMgr.Instance.bgID, DataMgr.Instance.mapID);
    }

    public void Update()
    {
        // The timers build up only during active play and outside the Halloween stage, and the
        // Xmas timer also needs isXmas.
        if (!DataMgr.Instance.isHolloweenZombieStage && isGameStart)
        {
            DataUserInfoMgr.Instance.HolloweenPlayTime += Time.deltaTime;
            if (DataUserInfoMgr.Instance.isXmas)
            {
                DataUserInfoMgr.Instance.XmasRudolphPlayTime += Time.deltaTime;
            }
        }


        // Escape, which Unity also reports for the Android back button, toggles pause.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            PlayerItemUI.Instance.PauseToggle();
        }
    }

    public void NextStage()
    {
        DataUserInfoMgr.Instance.StageDeathCnt = 0;
        DataUserInfoMgr.Instance.StageDeathSpecial = false;
        // After stage 10 the welcome bonus ends, and a magnet of type 2 is removed.
        if (PlayerPrefs.GetInt("GameStage", 1) > 10)
        {
            DataUserInfoMgr.Instance.isWelcomeBonus = false;
            if (DataUserInfoMgr.Instance.UserMagnetType == 2)
            {
                DataUserInfoMgr.Instance.UserMagnetType = 0;
                DataUserInfoMgr.Instance.UserMagnet = 0;
            }
        }

        // Nothing loads while the result popup is open. When StageTotalCnt equals the current
        // stage, the same stage reloads without advancing its data.
        if (!ResultPop.activeSelf)
        {
            PlayerPrefs.SetFloat("ZombieGaugePer", 0);
            if (DataMgr.Instance.StageTotalCnt == PlayerPrefs.GetInt("GameStage"))
            {
                SceneManager.LoadScene("GameScene");

            }
            else
            {
                DataMgr.Instance.SetDataNextStage();
                SceneManager.LoadScene("GameScene");
            }
        }

        // Counted on every call, even when no scene loads.
        PlayerPrefs.SetInt("ReviewCount", PlayerPrefs.GetInt("ReviewCount", 0) + 1);
    }

    public void StageStart()
    {
        if (PlayerPrefs.GetInt("GameStage", 1) > 5)
        {
            PlayerPrefs.SetInt("AdsPlayCount", PlayerPrefs.GetInt("AdsPlayCount", 0) + 1);
        }
        PlayerPrefs.SetInt("SubWeaponUseCnt", 0);

        // Cycles the side shadow colour. A stored 3 uses colour 3 and stores 0 for the next stage.
        // The stored value must be 0 to 3 or the lookup throws.
        int colorNo = DataUserInfoMgr.Instance.StageShadowColorNo;
        Side_Shadow.color = ShadowColor[colorNo];
        colorNo++;
        if (colorNo > 3)
        {
            DataUserInfoMgr.Instance.StageShadowColorNo = 0;
        }
        else
        {
            DataUserInfoMgr.Instance.StageShadowColorNo = colorNo;
        }

        isGameStart = true;
        // These timers live on DataUserInfoMgr and so carry across stages. 180 seconds of play
        // queues the Halloween stage and 120 seconds the Rudolph stage, each resetting its own
        // timer.
        if (DataUserInfoMgr.Instance.HolloweenPlayTime >= 180f)
        {
            DataMgr.Instance.isHolloweenZombieStage = true;
            DataUserInfoMgr.Instance.HolloweenPlayTime = 0f;
        }

        if (DataUserInfoMgr.Instance.XmasRudolphPlayTime >= 120f)
        {
            DataMgr.Instance.isRudolphZombieStage = true;
            DataUserInfoMgr.Instance.XmasRudolphPlayTime = 0f;
        }

        // Gem flags are cleared for each stage, so a kill that sets one counts only for this
        // stage.
        DataMgr.Instance.isHolloweenGem = false;
        DataMgr.Instance.isSantaGem = false;
        DataMgr.Instance.isRudolphGem = false;

        // The PlayerPrefs flag makes the first-stage event fire only once while saved prefs last.
        // The running stage count is logged on every start.
        if (PlayerPrefs.GetInt("FB_Start_Stage_First", 0) == 0)
        {
            PlayerPrefs.SetInt("FB_Start_Stage_First", 1);
            TORREREN_AppHelper.Instance.FB_LogEvent("Start_Stage_First");
            TORREREN_AppHelper.Instance.FA_LogEvent("Start_Stage_First");
        }
        int start_stage_count = PlayerPrefs.GetInt("FB_Start_Stage", 0) + 1;
        PlayerPrefs.SetInt("FB_Start_Stage", start_stage_count);
        TORREREN_AppHelper.Instance.FB_LogEvent("Start_Stage", "Count", start_stage_count);
        TORREREN_AppHelper.Instance.FB_LogEvent("Set_Character", "CharacterID", DataUserInfoMgr.Instance.UserSkin);
        TORREREN_AppHelper.Instance.FB_LogEvent("Set_Weapon", "WeaponID", DataUserInfoMgr.Instance.UserWeaponId);
        TORREREN_AppHelper.Instance.FB_LogEvent("Set_SubWeapon", "SubWeaponID", DataUserInfoMgr.Instance.UserSubWeaponId);

        TORREREN_AppHelper.Instance.FA_LogEvent("Start_Stage", "Count", start_stage_count);
        TORREREN_AppHelper.Instance.FA_LogEvent("Set_Character", "CharacterID", DataUserInfoMgr.Instance.UserSkin);
        TORREREN_AppHelper.Instance.FA_LogEvent("Set_Weapon", "WeaponID", DataUserInfoMgr.Instance.UserWeaponId);
        TORREREN_AppHelper.Instance.FA_LogEvent("Set_SubWeapon", "SubWeaponID", DataUserInfoMgr.Instance.UserSubWeaponId);

        if(DataUserInfoMgr.Instance.UserMagnet == 1)
        {
            TORREREN_AppHelper.Instance.FB_LogEvent("Set_GoldMagnet");
            TORREREN_AppHelper.Instance.FA_LogEvent("Set_GoldMagnet");
        }
    }

    public void GameOver()
    {
        // Mutes the music and shows the result popup, which NextStage checks before loading a
        // scene.
        SoundMgr.Instance.BGMVolume(0f);
        ResultPop.SetActive(true);
    }

    /// <summary>
    /// Takes the first free slot. When all 15 slots are busy, no coin is created.
    /// </summary>
    public void CoinActive(Vector3 CoinPos, int drop_coin)
    {
        for (int i = 0; i < MaxPool; i++)
        {
            if (CoinArray[i] == null)
            {
                CoinArray[i] = MPool.NewItem();
                // Amount and position are set before CoinActive, so the coin starts with them.
                CoinArray[i].GetComponent<CoinMgr>().MoneyAmount = drop_coin;
                CoinArray[i].transform.position = CoinPos;
                CoinArray[i].GetComponent<CoinMgr>().CoinActive();
                break;
            }
        }
    }

    /// <summary>
    /// Once a second, returns deactivated coins to the pool and frees their slots, then starts a
    /// fresh copy of itself to repeat.
    /// </summary>
    IEnumerator CoinRemove()
    {
        for (int i = 0; i < MaxPool; i++)
        {
            if (CoinArray[i])
            {
                if (!CoinArray[i].activeSelf)
                {
                    MPool.RemoveItem(CoinArray[i]);
                    CoinArray[i] = null;
                }
            }
        }
        yield return new WaitForSeconds(1f);
        StartCoroutine(CoinRemove());
    }


    public void Lobby()
    {
        ResultInit();
        SceneManager.LoadSceneAsync("LobbyScene");
    }

    public void ResultClose()
    {
        ResultInit();
        SceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// Restores the skin and weapon from UserUseSkin and UserUseWeaponId, then resets those to 0
    /// and 1, all before SaveUserDataClient runs.
    /// </summary>
    private void ResultInit()
    {
        if (DataUserInfoMgr.Instance.isUserSpecial)
        {
            DataUserInfoMgr.Instance.isUserSpecial = false;
            DataUserInfoMgr.Instance.UserSkin = DataUserInfoMgr.Instance.UserUseSkin;
            DataUserInfoMgr.Instance.UserWeaponId = DataUserInfoMgr.Instance.UserUseWeaponId;
            DataUserInfoMgr.Instance.UserUseSkin = 0;
            DataUserInfoMgr.Instance.UserUseWeaponId = 1;
        }
        DataMgr.Instance.ResultDataInit();
        DataUserInfoMgr.Instance.SaveUserDataClient();

        // Zeroes the per-run coin, kill and gauge counters kept in PlayerPrefs.
        UnityEngine.PlayerPrefs.SetInt("UserGetConin", 0);
        UnityEngine.PlayerPrefs.SetInt("UserZombieKillCnt", 0);
        UnityEngine.PlayerPrefs.SetFloat("ZombieGaugePer", 0f);
        UnityEngine.PlayerPrefs.SetInt("UserStageZombieKillCnt", 0);
        UnityEngine.PlayerPrefs.SetInt("UserStageGetConin", 0);

    }
}
