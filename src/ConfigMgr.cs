/*
 * Holds tuning values for the player, each zombie type, stages and waves, set in the inspector and
 * read by other scripts through the static Instance; it has no logic of its own.
 */
using UnityEngine;

public class ConfigMgr : MonoBehaviour {
    public static ConfigMgr Instance = null;
    //Player value value
    public int player_gun;
    public int player_hp;
    public float player_move_speed;
    /// <summary>
    /// Array fields carry no length or index rules here; readers choose the index, so each array
    /// must be long enough for the indexes they use.
    /// </summary>
    public float[] player_gun_power;
    public float[] player_gun_speed;
    public float[] player_gun_delay;
    public float[] player_gun_distance;
    public float player_fire_radius;
    public int player_bomb;
    public float[] player_bomb_time;
    public float[] player_bomb_power;
    public float[] player_bomb_delay;
    public float[] player_bomb_amount;
    public float[] player_bomb_radius;

    //Enemy Active Value
    public float[] zombie_gun_speed;
    public float[] zombie_gun_delay;
    public float[] zombie_gun_distance;

    public float zombie_fire_radius;

    public float zombie_bomb_speed;
    public float zombie_speed;
    public float zombie_dash_speed;

    public float zombie_boss_speed;
    public float zombie_boss_dash_speed;

    public float zombiebomb_speed;
    public float zombiebomb_dash_speed;

    public float zombie_suicidebomb_speed;
    public float zombie_suicidebomb_dash_speed;
    
    public float zombiegun_speed;

    //Enemy hp Value
    public float zombie_hp;
    public float zombie_boss_hp;
    public float zombiegun_hp;
    public float zombiebomb_hp;
    public float zombiesuicidebomb_hp;

    public float zombie_dash_radius;
    public float zombie_boss_dash_radius;
    public float zombiebomb_dash_radius;
    public float zombiesuicidebomb_dash_radius;

    //Stage Value

    public int stage;
    public float[] stage_zombie_hp;
    public int[] stage_zombie_max;
    public int[] stage_zombieboss_max;
    public int[] stage_zombiegun_max;
    public int[] stage_zombiebomb_max;
    public int[] stage_zombiesuicidebomb_max;
    public float[] stage_respawn_delay;

    //Wave Value

    public int[] wave1_count;
    public int[] wave2_count;
    public int[] wave3_count;
    /// <summary>
    /// wave_time, the boss respawn percent and the hp item respawn time are single values shared
    /// across every stage.
    /// </summary>
    public float wave_time;
    public float enemy_boss_respawn_percent;
    public float hpitem_respawn_time;


    private void Awake()
    {
        // Instance stays null until this Awake runs, and if several ConfigMgr objects exist the
        // last one to wake replaces it.
        Instance = this;
    }
}
