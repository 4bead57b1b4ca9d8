/*
 * Drives stage waves of pooled zombies. Start builds one MemoryPool and twenty-slot array per
 * Zombie prefab, takes the wave tables from DataMgr and starts WaveCycleControl. That coroutine
 * reruns every second to open waves and detect stage clear. setWave parses wave entries into
 * per-type quotas, stats, respawn modes and positions. EnemyRespawn runs at most every 0.4 s while
 * fewer than 30 enemies are out, spawns at most one zombie per type per tick until each type meets
 * its quota, and reclaims zombies whose BoxCollider2D was disabled. ZombieDeath updates counters,
 * the kill gauge and stored progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class EnemyMgr : MonoBehaviour
{   
    public static EnemyMgr Instance = null;

    public GameObject[] Zombie;
    
    /// <summary>
    /// Respawn throttle gate, closed for 0.4 s by RespawnCycleControl.
    /// </summary>
    private bool RespawnState;

    private Dictionary<int, int> EnemyMaxPool = new Dictionary<int, int>();
    private Dictionary<int, MemoryPool> MPool = new Dictionary<int, MemoryPool>();
    private Dictionary<int, GameObject[]> EnemyArray = new Dictionary<int, GameObject[]>();

    private int EnemyTypeCnt;

    private int EnemyRespawnMax;
    private int EnemyCnt;

    public List<GameObject> RespawnZone = new List<GameObject>();

    /// <summary>
    /// Zombies spawned per type this stage; spawning of a type stops once this reaches its
    /// wave_count.
    /// </summary>
    private Dictionary<int, int> respawn_cnt = new Dictionary<int, int>();
    /// <summary>
    /// Cumulative quota per type, added to by each setWave and zeroed on stage clear.
    /// </summary>
    private Dictionary<int, int> wave_count = new Dictionary<int, int>();

    /// <summary>
    /// Per wave, a list of comma-separated entries that setWave reads as type, stat, count, respawn
    /// type, x, y.
    /// </summary>
    private List<List<string>> spawn_wave = new List<List<string>>();

    private Dictionary<int, int> spawn_group = new Dictionary<int, int>();
    private Dictionary<int, int> spawn_type = new Dictionary<int, int>();
    /// <summary>
    /// Per wave slot, seconds to wait before a spawn_type 1 wave starts.
    /// </summary>
    private Dictionary<int, int> spawn_time = new Dictionary<int, int>();
    /// <summary>
    /// Marks spawn_type 1 slots whose delayed start is already scheduled, so they are not scheduled
    /// again.
    /// </summary>
    private Dictionary<int, bool> isWaveRespawn = new Dictionary<int, bool>();

    private Dictionary<int, int> zombie_stat = new Dictionary<int, int>();
    private Dictionary<int, int> respawn_type = new Dictionary<int, int>();
    private Dictionary<int, Vector3> respawn_pos = new Dictionary<int, Vector3>();

    
    /// <summary>
    /// Kills needed to clear the stage; a float so ZombieDeath's division yields a fraction.
    /// </summary>
    public float EnemyStageTotalCnt;
    /// <summary>
    /// Starts at -1 so a spawn_type 1 slot can open the first wave at once (-1 &lt;= 0), while
    /// spawn_type 2 needs a positive total.
    /// </summary>
    public int EnemyWaveTotalCnt;

    private float EnemyDeathTotalCnt;

    private float wave_time;
    private int wave_no;

    public GameObject ZombieGauge;
    public Text ZombieGaugeTxt;
    public GameObject[] ZombieGaugeImg;
    private float ZombieGaugePer;

    [SerializeField]
    private GameObject StageClear;
    [SerializeField]
    private Text StageClearTxt;
    
    [SerializeField]
    private GameObject HolloweenZombie;
    [SerializeField]
    private GameObject SantaZombie;
    [SerializeField]
    private GameObject RudolphZombie;
    
    private void OnApplicationQuit() 
    {
        for (int i=0; i < EnemyTypeCnt; i++){
            MPool[i].Dispose();
        }
    }

    private void Awake() 
    {
        Instance = this;

        EnemyRespawnMax = 30;
        EnemyCnt = 0;
        EnemyWaveTotalCnt = -1;
        EnemyDeathTotalCnt = 0;

        wave_no = 0;

        EnemyTypeCnt = Zombie.Length;

        for (int i=0; i < EnemyTypeCnt; i++){
            EnemyMaxPool[i] = 20;
            respawn_cnt[i] = 0;
            wave_count[i] = 0;
        }

        // Wave logic assumes exactly 8 wave slots.
        for (int i=0; i < 8; i++){
            isWaveRespawn[i] = false;
        }
    }

    private void Start() 
    {
        RespawnState = true;

        for (int i=0; i < EnemyTypeCnt; i++){
            MPool[i] = new MemoryPool();
            // Each type gets 20 pooled objects and a matching array of 20 slots.
            MPool[i].Create(Zombie[i], EnemyMaxPool[i]);
            EnemyArray[i] = new GameObject[EnemyMaxPool[i]];
        }
        
        // Assigning these collections shares DataMgr's own objects rather than copying them.
        spawn_group = DataMgr.Instance.spawn_group;
        spawn_type = DataMgr.Instance.spawn_type;
        spawn_time = DataMgr.Instance.spawn_time;
        spawn_wave = DataMgr.Instance.spawn_wave;

        EnemyStageTotalCnt = DataMgr.Instance.EnemyStageTotalCnt;

        StartCoroutine(WaveCycleControl());

        ZombieGaugeTxt.text = string.Format("0/{0}", EnemyStageTotalCnt);
    }

    private void Update() 
    {   
        if (GameMgr.Instance.isGameStart)
        {
            EnemyRespawn();
        }
    }

    private void EnemyRespawn() 
    {
        // Starting the coroutine closes RespawnState immediately, so this block runs at most once
        // per 0.4 s.
        if (RespawnState && EnemyCnt < EnemyRespawnMax){

            StartCoroutine(RespawnCycleControl());

            for (int i=0; i < EnemyTypeCnt; i++){
                // The first free slot spawns and then breaks, so each type adds at most one zombie
                // per tick.
                for(int j=0; j < EnemyMaxPool[i]; j++)
                {
                    if(EnemyArray[i][j] == null)
                    {
                        // Quota check: with wave_count 5, the sixth attempt breaks until a later
                        // wave raises the quota.
                        if (respawn_cnt[i] >= wave_count[i])
                        {
                            break;
                        }

                        EnemyCnt++;
                        respawn_cnt[i]++;

                        EnemyArray[i][j] = MPool[i].NewItem();

                        //enemy_stat setting
                        int act_type = EnemyArray[i][j].GetComponent<EnemyActType>().EnemyActTypeNo;
                        // Only setWave raises wave_count, and it also sets zombie_stat,
                        // respawn_type and respawn_pos for that type, so a spawned type always has
                        // them. The act type number picks which zombie component receives the
                        // stat.
                        if (act_type == 0 || act_type == 4 || act_type == 8)
                        {
                            EnemyArray[i][j].GetComponent<EnemyZombie>().ZomStat = zombie_stat[i];
                            EnemyArray[i][j].GetComponent<EnemyZombie>().ZombieStatInit();
                        }
                        else if (act_type == 1 || act_type == 5)
                        {
                            EnemyArray[i][j].GetComponent<EnemyZombieGun>().ZomStat = zombie_stat[i];
                            EnemyArray[i][j].GetComponent<EnemyZombieGun>().ZombieStatInit();
                        }
                        else if (act_type == 2 || act_type == 6)
                        {
                            EnemyArray[i][j].GetComponent<EnemyZombieSuicideBomb>().ZomStat = zombie_stat[i];
                            EnemyArray[i][j].GetComponent<EnemyZombieSuicideBomb>().ZombieStatInit();
                        }
                        else if (act_type == 3 || act_type == 7)
                        {
                            EnemyArray[i][j].GetComponent<EnemyZombieBomb>().ZomStat = zombie_stat[i];
                            EnemyArray[i][j].GetComponent<EnemyZombieBomb>().ZombieStatInit();
                        }
                        else if (act_type == 9)
                        {
                            EnemyArray[i][j].GetComponent<EnemyZombieAutoBomb>().ZomStat = zombie_stat[i];
                            EnemyArray[i][j].GetComponent<EnemyZombieAutoBomb>().ZombieStatInit();
                        }

                        // Random.Range with ints excludes the max, so Count lets every RespawnZone
                        // entry be picked.
                        EnemyArray[i][j].transform.position = RespawnZone[Random.Range(0, RespawnZone.Count)].transform.position;

                        // Respawn type 1 places the zombie at the fixed position from the wave
                        // entry; any other value uses a random RespawnZone.
                        if (respawn_type[i] == 1)
                        {
                            EnemyArray[i][j].transform.position = respawn_pos[i];
                            break;
                        }

                        EnemyArray[i][j].transform.position = RespawnZone[Random.Range(0, RespawnZone.Count)].transform.position;
                        break;
                    }
                }
            }
            
        }

        // Reclaim pass, run every Update regardless of the throttle: a disabled BoxCollider2D
        // marks a dead zombie, which is reset, re-armed, handed back to its pool and its slot
        // freed. EnemyCnt is lowered in ZombieDeath, not here.
        for (int i=0; i < EnemyTypeCnt; i++)
        {
            for(int j=0; j < EnemyMaxPool[i]; j++)
            {
                if (EnemyArray[i][j])
                {
                    int act_type = EnemyArray[i][j].GetComponent<EnemyActType>().EnemyActTypeNo;
                    Transform EnemyPos = EnemyArray[i][j].transform;

                    if (!EnemyPos.GetComponent<BoxCollider2D>().enabled)
                    {
                        if (act_type == 0 || act_type == 4 || act_type == 8)
                        {
                            EnemyPos.GetComponent<EnemyZombie>().ZombieInit();
                        }
                        else if (act_type == 1 || act_type == 5)
                        {
                            EnemyPos.GetComponent<EnemyZombieGun>().ZombieInit();
                        }
                        else if (act_type == 2 || act_type == 6)
                        {
                            EnemyPos.GetComponent<EnemyZombieSuicideBomb>().ZombieInit();
                        }
                        else if (act_type == 3 || act_type == 7)
                        {
                            EnemyPos.GetComponent<EnemyZombieBomb>().ZombieInit();
                        }
                        else if (act_type == 9)
                        {
                            EnemyPos.GetComponent<EnemyZombieAutoBomb>().ZombieInit();
                        }
                        
                        EnemyPos.GetComponent<BoxCollider2D>().enabled = true;
                        MPool[i].RemoveItem(EnemyArray[i][j]);
                        EnemyArray[i][j] = null;
                    }
                }
            }
        }
    }

    private IEnumerator RespawnCycleControl()
    {
        RespawnState = false;

        yield return new WaitForSeconds(0.4f);
        RespawnState = true;
    }

    public IEnumerator WaveCycleControl()
    {   
        // Each pass waits one second and the method restarts itself at the end, so checks repeat
        // every second.
        yield return new WaitForSeconds(1f);

        for (int i=0; i < 8; i++)
        {
            // StartWave always runs the next wave in order; slot i only supplies the condition and
            // delay.
            if (spawn_type[i] == 1 && isWaveRespawn[i] == false)
            {
                // With no enemies outstanding the next wave starts now; otherwise it is scheduled
                // after spawn_time[i] seconds.
                if (EnemyWaveTotalCnt <= EnemyDeathTotalCnt)
                {
                    StartWave();
                }
                else
                {
                    Invoke("StartWave", spawn_time[i]);
                    isWaveRespawn[i] = true;
                }
            }
            else if (spawn_type[i] == 2)
            {
                // Spawn type 2 waits until at least one wave was queued and every queued zombie
                // has died.
                if (EnemyWaveTotalCnt > 0 && EnemyWaveTotalCnt <= EnemyDeathTotalCnt)
                {
                    StartWave();
                }
            }
        }

        // Stage clear resets counters and quotas, reloads the stage total and shows the day from
        // PlayerPrefs "GameStage" (default 1). NextStageChange follows one second later.
        if (EnemyStageTotalCnt <= EnemyDeathTotalCnt)
        {
            wave_no = 0;

            EnemyDeathTotalCnt = 0;
            for (int i=0; i < EnemyTypeCnt; i++){
                wave_count[i] = 0;
                respawn_cnt[i] = 0;
            }
            for (int i=0; i < 8; i++){
                isWaveRespawn[i] = false;
            }

            EnemyStageTotalCnt = DataMgr.Instance.EnemyStageTotalCnt;

            StageClearTxt.text = string.Format("Day {0}", PlayerPrefs.GetInt("GameStage", 1));
            Invoke("NextStageChange", 1f);
        }

        StartCoroutine(WaveCycleControl());
        
        // Event zombies appear once: the DataMgr flag is cleared after activation.
        if (DataMgr.Instance.isHolloweenZombieStage)
        {   
            if (DataUserInfoMgr.Instance.isXmas)
            {
                SantaZombie.SetActive(true);
            }
            else
            {
                HolloweenZombie.SetActive(true);
            }

            DataMgr.Instance.isHolloweenZombieStage = false;
        }

        if (DataMgr.Instance.isRudolphZombieStage)
        {
            RudolphZombie.SetActive(true);

            DataMgr.Instance.isRudolphZombieStage = false;
        }
    }

    private void NextStageChange()
    {
        if (GameMgr.Instance.isGameStart)
        {
            StageClear.SetActive(true);
        }

        
    }

    private void StartWave()
    {
        // Only wave indexes 0 to 7 exist; later calls return without queuing.
        if (wave_no > 7)
        {
            StopCoroutine(WaveCycleControl());
            return;
        }

        setWave(wave_no);
        wave_no++;
    }

    /// <summary>
    /// Example entry "2,15,4,1,3.5,-2" adds 4 to type 2's quota, sets stat 15 and respawn type 1,
    /// and sets position (3.5, -2, 0). InvariantCulture keeps '.' as the decimal mark whatever the
    /// device locale.
    /// </summary>
    private void setWave(int wave_no)
    {
        for (int i=0; i < spawn_wave[wave_no].Count; i++)
        {
            string[] temp = spawn_wave[wave_no][i].Split(',');

            wave_count[int.Parse(temp[0])] += int.Parse(temp[2]);
            zombie_stat[int.Parse(temp[0])] = int.Parse(temp[1]);
            respawn_type[int.Parse(temp[0])] = int.Parse(temp[3]);

            respawn_pos[int.Parse(temp[0])] = new Vector3(float.Parse(temp[4], CultureInfo.InvariantCulture), float.Parse(temp[5], CultureInfo.InvariantCulture), 0f);

            
        }

        // Total is cumulative across all waves queued this stage, matching the cumulative death
        // count it is compared with.
        EnemyWaveTotalCnt = 0;
        for (int i = 0; i < EnemyTypeCnt; i++) EnemyWaveTotalCnt += wave_count[i];
    }

    public void ZombieDeath()
    {
        EnemyCnt--;
        EnemyDeathTotalCnt++;

        DataMgr.Instance.SetZombieKillCnt();

        // Rounds down to whole percent: 7 of 30 kills gives 0.2333, floored to 23, stored as 0.23.
        ZombieGaugePer = Mathf.Floor((EnemyDeathTotalCnt/EnemyStageTotalCnt)*100) * 0.01f;
        ZombieGaugeTxt.text = string.Format("{0}/{1}", EnemyDeathTotalCnt, EnemyStageTotalCnt);

        PlayerPrefs.SetFloat("ZombieGaugePer", ZombieGaugePer);

        // One of three gauge images: image 0 up to 50%, image 1 above 50% up to 80%, image 2 above
        // that.
        if (ZombieGaugePer <= 0.5f)
        {
            ZombieGaugeImg[0].SetActive(true);
            ZombieGaugeImg[1].SetActive(false);
            ZombieGaugeImg[2].SetActive(false);
        }
        else if (ZombieGaugePer > 0.5f && ZombieGaugePer <= 0.8f)
        {
            ZombieGaugeImg[0].SetActive(false);
            ZombieGaugeImg[1].SetActive(true);
            ZombieGaugeImg[2].SetActive(false);
        }
        else
        {
            ZombieGaugeImg[0].SetActive(false);
            ZombieGaugeImg[1].SetActive(false);
            ZombieGaugeImg[2].SetActive(true);
        }
            
    }
}
