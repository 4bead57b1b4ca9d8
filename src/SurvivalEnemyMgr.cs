using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Survival twin of EnemyMgr: spawns pooled zombies wave by wave, counts kills for the round and
/// goes straight on to the next survival stage once every zombie of the stage has died.
/// </summary>
public class SurvivalEnemyMgr : MonoBehaviour
{
    public static SurvivalEnemyMgr Instance = null;

    public GameObject[] Zombie;

    private bool RespawnState;

    private Dictionary<int, int> EnemyMaxPool = new Dictionary<int, int>();
    private Dictionary<int, MemoryPool> MPool = new Dictionary<int, MemoryPool>();
    private Dictionary<int, GameObject[]> EnemyArray = new Dictionary<int, GameObject[]>();

    private int EnemyTypeCnt;

    private int EnemyRespawnMax;
    private int EnemyCnt;

    public List<GameObject> RespawnZone = new List<GameObject>();

    private Dictionary<int, int> respawn_cnt = new Dictionary<int, int>();
    private Dictionary<int, int> wave_count = new Dictionary<int, int>();

    private List<List<string>> spawn_wave = new List<List<string>>();

    private Dictionary<int, int> spawn_type = new Dictionary<int, int>();
    private Dictionary<int, int> spawn_time = new Dictionary<int, int>();
    private Dictionary<int, bool> isWaveRespawn = new Dictionary<int, bool>();

    private Dictionary<int, int> zombie_stat = new Dictionary<int, int>();
    private Dictionary<int, int> respawn_type = new Dictionary<int, int>();
    private Dictionary<int, Vector3> respawn_pos = new Dictionary<int, Vector3>();

    private int EnemyStageTotalCnt;
    private int EnemyWaveTotalCnt;
    private int EnemyDeathTotalCnt;

    private int wave_no;

    // 젬 좀비 (EnemyZombieHolloween)
    [SerializeField]
    private GameObject GemZombie;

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

        // 한 판은 항상 1 스테이지, 킬 0 에서 시작 (Replay 로 씬을 다시 읽을 때도)
        DataMgr.Instance.SurvivalZombiekillCount = 0;
        PlayerPrefs.SetInt("GameStageSurvival", 1);
        DataMgr.Instance.SurvivalDataInit();

        EnemyTypeCnt = Zombie.Length;

        for (int i=0; i < EnemyTypeCnt; i++){
            EnemyMaxPool[i] = 20;
            respawn_cnt[i] = 0;
            wave_count[i] = 0;
        }

        for (int i=0; i < 8; i++){
            isWaveRespawn[i] = false;
        }
    }

    private void Start()
    {
        RespawnState = true;

        for (int i=0; i < EnemyTypeCnt; i++){
            MPool[i] = new MemoryPool();
            MPool[i].Create(Zombie[i], EnemyMaxPool[i]);
            EnemyArray[i] = new GameObject[EnemyMaxPool[i]];
        }

        // DataMgr fills these same objects again in SetSurvivalNextStage.
        spawn_type = DataMgr.Instance.survival_spawn_type;
        spawn_time = DataMgr.Instance.survival_spawn_time;
        spawn_wave = DataMgr.Instance.survival_spawn_wave;

        EnemyStageTotalCnt = DataMgr.Instance.EnemyStageSurvivalTotalCnt;

        StartCoroutine(WaveCycleControl());
    }

    private void Update()
    {
        if (SurvivalMgr.Instance.isGameStart)
        {
            EnemyRespawn();
        }
    }

    private void EnemyRespawn()
    {
        if (RespawnState && EnemyCnt < EnemyRespawnMax){

            StartCoroutine(RespawnCycleControl());

            for (int i=0; i < EnemyTypeCnt; i++){
                for(int j=0; j < EnemyMaxPool[i]; j++)
                {
                    if(EnemyArray[i][j] == null)
                    {
                        if (respawn_cnt[i] >= wave_count[i])
                        {
                            break;
                        }

                        EnemyCnt++;
                        respawn_cnt[i]++;

                        EnemyArray[i][j] = MPool[i].NewItem();

                        //enemy_stat setting
                        int act_type = EnemyArray[i][j].GetComponent<EnemyActType>().EnemyActTypeNo;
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

                        // Respawn type 1: fixed position from the wave data, else a random zone.
                        if (respawn_type[i] == 1)
                            EnemyArray[i][j].transform.position = respawn_pos[i];
                        else
                            EnemyArray[i][j].transform.position = RespawnZone[Random.Range(0, RespawnZone.Count)].transform.position;
                        break;
                    }
                }
            }
        }

        for (int i=0; i < EnemyTypeCnt; i++)
        {
            for(int j=0; j < EnemyMaxPool[i]; j++)
            {
                if (EnemyArray[i][j])
                {
                    int act_type = EnemyArray[i][j].GetComponent<EnemyActType>().EnemyActTypeNo;
                    Transform EnemyPos = EnemyArray[i][j].transform;

                    // A disabled BoxCollider2D marks a dead zombie: reset it and give it back to the pool.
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

    /// <summary>
    /// Every second, as EnemyMgr: type 1 slots start a wave at once when all queued zombies are
    /// dead, else one after spawn_time seconds (once per slot); type 2 slots wait for all dead.
    /// </summary>
    private IEnumerator WaveCycleControl()
    {
        yield return new WaitForSeconds(1f);

        for (int i=0; i < 8; i++)
        {
            if (spawn_type[i] == 1 && isWaveRespawn[i] == false)
            {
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
                if (EnemyWaveTotalCnt > 0 && EnemyWaveTotalCnt <= EnemyDeathTotalCnt)
                {
                    StartWave();
                }
            }
        }

        // Stage clear: next survival stage (the last one repeats) in the same scene.
        if (EnemyStageTotalCnt <= EnemyDeathTotalCnt)
        {
            CancelInvoke("StartWave");
            wave_no = 0;
            EnemyWaveTotalCnt = -1;
            EnemyDeathTotalCnt = 0;
            for (int i=0; i < EnemyTypeCnt; i++){
                wave_count[i] = 0;
                respawn_cnt[i] = 0;
            }
            for (int i=0; i < 8; i++){
                isWaveRespawn[i] = false;
            }

            if (DataMgr.Instance.StageSurvivalTotalCnt > PlayerPrefs.GetInt("GameStageSurvival", 1))
            {
                DataMgr.Instance.SetSurvivalNextStage();
            }

            EnemyStageTotalCnt = DataMgr.Instance.EnemyStageSurvivalTotalCnt;
        }

        StartCoroutine(WaveCycleControl());

        // SurvivalMgr sets the flag every 30 s; the gem zombie comes in at a respawn zone.
        if (DataMgr.Instance.isGemZombieStage)
        {
            if (!GemZombie.activeSelf)
            {
                GemZombie.transform.position = RespawnZone[Random.Range(0, RespawnZone.Count)].transform.position;
                GemZombie.SetActive(true);
            }

            DataMgr.Instance.isGemZombieStage = false;
        }
    }

    private void StartWave()
    {
        // Only 8 waves exist; later calls start nothing.
        if (wave_no > 7)
        {
            return;
        }

        setWave(wave_no);
        wave_no++;
    }

    private void setWave(int wave_no)
    {
        for (int i=0; i < spawn_wave[wave_no].Count; i++)
        {
            // type index, stat, count, respawn type, x, y
            string[] temp = spawn_wave[wave_no][i].Split(',');

            wave_count[int.Parse(temp[0])] += int.Parse(temp[2]);
            zombie_stat[int.Parse(temp[0])] = int.Parse(temp[1]);
            respawn_type[int.Parse(temp[0])] = int.Parse(temp[3]);

            respawn_pos[int.Parse(temp[0])] = new Vector3(float.Parse(temp[4]), float.Parse(temp[5]), 0f);
        }

        EnemyWaveTotalCnt = 0;
        for (int i=0; i < EnemyTypeCnt; i++){
            EnemyWaveTotalCnt += wave_count[i];
        }
    }

    public void ZombieDeath()
    {
        EnemyCnt--;
        EnemyDeathTotalCnt++;

        DataMgr.Instance.SurvivalZombiekillCount++;
    }
}
