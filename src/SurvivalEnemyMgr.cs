/*
 * Per-type state lives in parallel arrays indexed by the zombie's position in Zombie. StartWave
 * adds each wave's counts and sets stat and spawn place. EnemyRespawn, run from Update, spawns
 * until respawn_cnt reaches wave_count. ZombieDeath, called from outside, raises the death total
 * that WaveCycleControl compares with the wave and stage totals. WaveCycleControl restarts itself
 * every second, and on a cleared stage it zeroes these counters before reading the next stage's
 * total.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Survival twin of EnemyMgr: spawns pooled zombies wave by wave, counts the round's kills and
/// goes straight on to the next survival stage once every zombie of the stage has died.
/// </summary>
public class SurvivalEnemyMgr : MonoBehaviour
{
    public static SurvivalEnemyMgr Instance = null;

    public GameObject[] Zombie;
    public List<GameObject> RespawnZone = new List<GameObject>();

    // 젬 좀비 (EnemyZombieHolloween)
    [SerializeField] private GameObject GemZombie;

    private bool RespawnState;
    private int EnemyTypeCnt;
    private int EnemyCnt;
    private const int EnemyMaxPool = 20;
    private MemoryPool[] MPool;
    private GameObject[][] EnemyArray;

    private int[] respawn_cnt, wave_count, zombie_stat, respawn_type;
    private Vector3[] respawn_pos;
    /// <summary>
    /// There are eight slots, one per entry of survival_spawn_type, so a timed wave is scheduled
    /// only once per stage.
    /// </summary>
    private bool[] isWaveRespawn = new bool[8];

    private int EnemyStageTotalCnt;
    /// <summary>
    /// -1 marks a stage with no wave loaded. Since -1 is at most the death count, the first type-1
    /// slot starts a wave at once, while the &gt; 0 test keeps type-2 slots waiting.
    /// </summary>
    private int EnemyWaveTotalCnt = -1;
    private int EnemyDeathTotalCnt;
    private int wave_no;

    private void Awake()
    {
        Instance = this;

        // 한 판은 킬 0, 1 스테이지에서 시작 (결과창의 Replay 는 씬만 다시 읽는다)
        DataMgr.Instance.SurvivalZombiekillCount = 0;
        PlayerPrefs.SetInt("GameStageSurvival", 1);
        DataMgr.Instance.SurvivalDataInit();

        EnemyTypeCnt = Zombie.Length;
        respawn_cnt = new int[EnemyTypeCnt];
        wave_count = new int[EnemyTypeCnt];
        zombie_stat = new int[EnemyTypeCnt];
        respawn_type = new int[EnemyTypeCnt];
        respawn_pos = new Vector3[EnemyTypeCnt];
    }

    private void Start()
    {
        RespawnState = true;
        MPool = new MemoryPool[EnemyTypeCnt];
        EnemyArray = new GameObject[EnemyTypeCnt][];
        for (int i = 0; i < EnemyTypeCnt; i++)
        {
            MPool[i] = new MemoryPool();
            MPool[i].Create(Zombie[i], EnemyMaxPool);
            EnemyArray[i] = new GameObject[EnemyMaxPool];
        }

        EnemyStageTotalCnt = DataMgr.Instance.EnemyStageSurvivalTotalCnt;
        StartCoroutine(WaveCycleControl());
    }

    private void Update()
    {
        if (SurvivalMgr.Instance.isGameStart)
            EnemyRespawn();
    }

    private void EnemyRespawn()
    {
        // 0.4 초마다 타입별로 한 마리씩, 최대 30 마리
        if (RespawnState && EnemyCnt < 30)
        {
            // The coroutine clears RespawnState before it returns, so later Update calls skip this
            // block until its wait ends.
            StartCoroutine(RespawnCycleControl());

            for (int i = 0; i < EnemyTypeCnt; i++)
            {
                // A free slot is a null entry. A type is skipped when all 20 slots are taken or
                // its spawned count has reached the wave total. The cap is checked once per tick,
                // so a tick starting at 29 with three types due brings EnemyCnt to 32.
                int j = System.Array.IndexOf(EnemyArray[i], null);
                if (j < 0 || respawn_cnt[i] >= wave_count[i])
                    continue;

                EnemyCnt++;
                respawn_cnt[i]++;

                GameObject z = EnemyArray[i][j] = MPool[i].NewItem();
                StatInit(z, zombie_stat[i]);

                // Position type 1 uses the fixed x, y from the wave line; any other value picks a
                // random RespawnZone.
                if (respawn_type[i] == 1)
                    z.transform.position = respawn_pos[i];
                else
                    z.transform.position = RespawnZone[Random.Range(0, RespawnZone.Count)].transform.position;
            }
        }

        // 꺼진 BoxCollider2D = 죽은 좀비: 초기화 후 풀로 돌려준다
        for (int i = 0; i < EnemyTypeCnt; i++)
        {
            for (int j = 0; j < EnemyMaxPool; j++)
            {
                GameObject z = EnemyArray[i][j];
                // The zombie is reset with ZombieInit and its collider re-enabled before it goes
                // back to the pool, so a reused object starts alive. Clearing the slot lets the
                // spawn step use it again.
                if (z && !z.GetComponent<BoxCollider2D>().enabled)
                {
                    z.SendMessage("ZombieInit");
                    z.GetComponent<BoxCollider2D>().enabled = true;
                    MPool[i].RemoveItem(z);
                    EnemyArray[i][j] = null;
                }
            }
        }
    }

    private void StatInit(GameObject z, int stat)
    {
        // The stat goes to whichever zombie script matches EnemyActTypeNo, so 5 goes to
        // EnemyZombieGun. A number outside 0 to 9 sets nothing, but ZombieStatInit is still sent.
        switch (z.GetComponent<EnemyActType>().EnemyActTypeNo)
        {
            case 0: case 4: case 8: z.GetComponent<EnemyZombie>().ZomStat = stat; break;
            case 1: case 5: z.GetComponent<EnemyZombieGun>().ZomStat = stat; break;
            case 2: case 6: z.GetComponent<EnemyZombieSuicideBomb>().ZomStat = stat; break;
            case 3: case 7: z.GetComponent<EnemyZombieBomb>().ZomStat = stat; break;
            case 9: z.GetComponent<EnemyZombieAutoBomb>().ZomStat = stat; break;
        }
        z.SendMessage("ZombieStatInit");
    }

    private IEnumerator RespawnCycleControl()
    {
        RespawnState = false;
        yield return new WaitForSeconds(0.4f);
        RespawnState = true;
    }

    /// <summary> 1 초마다 (EnemyMgr 와 같은 규칙) 웨이브를 싣고, 스테이지를 깨면 다음 서바이벌 스테이지로 (마지막은 반복)</summary>
    private IEnumerator WaveCycleControl()
    {
        yield return new WaitForSeconds(1f);

        Dictionary<int, int> spawn_type = DataMgr.Instance.survival_spawn_type;
        // Type-2 slots start a wave each second in which every zombie loaded so far this stage is
        // dead.
        for (int i = 0; i < 8; i++)
        {
            // A type-1 slot starts its wave now if no zombie is left alive, and then stays
            // unmarked. Otherwise it is scheduled after survival_spawn_time[i] seconds and marked,
            // so it is scheduled only once.
            if (spawn_type[i] == 1 && !isWaveRespawn[i])
            {
                if (EnemyWaveTotalCnt <= EnemyDeathTotalCnt)
                    StartWave();
                else
                {
                    Invoke("StartWave", DataMgr.Instance.survival_spawn_time[i]);
                    isWaveRespawn[i] = true;
                }
            }
            else if (spawn_type[i] == 2 && EnemyWaveTotalCnt > 0 && EnemyWaveTotalCnt <= EnemyDeathTotalCnt)
                StartWave();
        }

        // Both totals count from the stage start, so this holds once every zombie of the stage has
        // died. Scheduled waves are cancelled and all counters reset before the stage number may
        // advance and the new total is read.
        if (EnemyStageTotalCnt <= EnemyDeathTotalCnt)
        {
            CancelInvoke("StartWave");
            wave_no = 0;
            EnemyWaveTotalCnt = -1;
            EnemyDeathTotalCnt = 0;
            System.Array.Clear(wave_count, 0, EnemyTypeCnt);
            System.Array.Clear(respawn_cnt, 0, EnemyTypeCnt);
            System.Array.Clear(isWaveRespawn, 0, 8);

            if (DataMgr.Instance.StageSurvivalTotalCnt > PlayerPrefs.GetInt("GameStageSurvival", 1))
                DataMgr.Instance.SetSurvivalNextStage();
            EnemyStageTotalCnt = DataMgr.Instance.EnemyStageSurvivalTotalCnt;
        }

        // StartCoroutine runs the new cycle only up to its first one-second wait, so the gem check
        // below still runs in this pass.
        StartCoroutine(WaveCycleControl());

        // SurvivalMgr 가 30 초마다 세우는 플래그: 젬 좀비 등장
        if (DataMgr.Instance.isGemZombieStage)
        {
            GemZombie.SetActive(true);
            DataMgr.Instance.isGemZombieStage = false;
        }
    }

    private void StartWave()
    {
        // 웨이브는 8 개뿐
        if (wave_no > 7)
            return;

        // 항목: 타입, 스탯, 수, 위치 타입, x, y (수는 웨이브마다 더해진다)
        foreach (string wave in DataMgr.Instance.survival_spawn_wave[wave_no])
        {
            string[] temp = wave.Split(',');
            int t = int.Parse(temp[0]);
            // Counts add across waves. If a type gets 5 and then 3, wave_count becomes 8 and
            // spawning continues toward 8. Stat and position are overwritten by the latest wave.
            wave_count[t] += int.Parse(temp[2]);
            zombie_stat[t] = int.Parse(temp[1]);
            respawn_type[t] = int.Parse(temp[3]);
            // InvariantCulture makes '.' the decimal separator whatever the device locale.
            respawn_pos[t] = new Vector3(float.Parse(temp[4], CultureInfo.InvariantCulture), float.Parse(temp[5], CultureInfo.InvariantCulture), 0f);
        }
        wave_no++;

        // This is the cumulative count loaded this stage, which WaveCycleControl compares with
        // EnemyDeathTotalCnt.
        EnemyWaveTotalCnt = 0;
        for (int i = 0; i < EnemyTypeCnt; i++)
            EnemyWaveTotalCnt += wave_count[i];
    }

    public void ZombieDeath()
    {
        // Lowering EnemyCnt frees room under the 30 cap, and the death total drives wave and stage
        // progress.
        EnemyCnt--;
        EnemyDeathTotalCnt++;
        DataMgr.Instance.SurvivalZombiekillCount++;
    }
}
