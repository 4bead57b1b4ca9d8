/*
 * Drives the RunnerScene through Host command strings and checks what it produces: forward motion,
 * the road and background chain, item placement taken from the music's notes, combo and boost
 * counts, lane swipes, the schanze jump, the end of a run, bullets and sound fade. Begin loads the
 * scene and then runs its commands, and the static properties re-read scene state each time they
 * are used, so a value read before a Run is stale afterwards. Across these tests an item's z is
 * expected to be its note time × 20 + 8.5, and the character advances 20 units per 60 frames.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunnerTests : HostTest
{
    /// <summary>
    /// The three lane x positions, left to right, that Lane checks against.
    /// </summary>
    static readonly float[] Lanes = { -1.55f, 0f, 1.55f };

    /// <summary>
    /// Reads a field by name through Host.Get, which lets tests see non-public counters such as
    /// comboCount_. The cast throws if the field's type does not match T.
    /// </summary>
    static T Get<T>(object o, string field) => (T)Host.Get(o, field);

    static CharacterObj Char => Find("Player").GetComponent<CharacterObj>();
    static float Z => Find("Player").transform.position.z;
    static int Combo => Get<int>(GameUIManager.instance_, "comboCount_");
    static int Boost => Get<int>(GameUIManager.instance_, "boostCount_");
    /// <summary>
    /// Only spawned clones count, and they are sorted by ObjectPosition, so r[0] is always the road
    /// furthest back, whatever order AllObjects lists them in.
    /// </summary>
    static TerrainBlock[] Roads => Engine.AllObjects.Where(g => g.name.StartsWith("Road") && g.name.EndsWith("(Clone)"))
        .Select(g => g.GetComponent<TerrainBlock>()).OrderBy(b => b.ObjectPosition).ToArray();
    /// <summary>
    /// An item here is any object active in the hierarchy that has a TerrainObject component, so
    /// inactive pooled items are left out.
    /// </summary>
    static GameObject[] ActiveItems => Engine.AllObjects.Where(g => g.activeInHierarchy && g.GetComponent<TerrainObject>() != null).ToArray();

    void Begin(params string[] lines) { Start("RunnerScene"); Run(lines); }
    /// <summary>
    /// Passes when x is within 0.01 of any lane, which absorbs float error from moves and products.
    /// </summary>
    static void Lane(float x) => Assert.Contains(Lanes, l => Math.Abs(l - x) < 0.01f);

    [Fact]
    public void Runner_starts_and_character_moves_forward()
    {
        Begin("frames 1");
        Assert.Equal(GameManager.GAME_STATE.PLAYING, GameManager.instance_.CurrentGameState);
        Assert.True(Char.IsPlaying);
        float z = Z;
        Run("frames 60");
        // 60 frames must add exactly 20 units of z, to 2 decimal places.
        Assert.Equal(z + 20f, Z, 2);
    }

    [Fact]
    public void Roads_chain_ahead_with_a_schanze_on_bottom_roads_only()
    {
        Begin("frames 1");
        var r = Roads;
        // Four roads exist from the first frame, and the chain begins at z 0.
        Assert.Equal(4, r.Length);
        Assert.Equal(0f, r[0].ObjectPosition);
        for (int i = 0; i < 4; i++)
        {
            var s = r[i].transform.Cast<Transform>().FirstOrDefault(t => t.name == "Schanze(Clone)");
            bool bottom = r[i].RoadAttribute == TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_ROAD;
            // Roads alternate, with odd indices being bottom roads that sit at y −4.5.
            Assert.Equal(i % 2 == 1, bottom);
            Assert.Equal(bottom ? -4.5f : 0f, r[i].transform.position.y);
            if (!bottom) { Assert.Null(s); continue; }
            Assert.Equal("SCHANZE", s.tag);
            Lane(s.localPosition.x);
            // The schanze sits 2 units before the road's end, in its local space.
            Assert.Equal(r[i].ObjectDistance - 2, s.localPosition.z);
            // An exact float equality, so the offset has to come from this same product of
            // SchanzeLine and 1.5500001.
            Assert.Equal(s.localPosition.x, r[i].SchanzeLine * 1.5500001f);
        }
    }

    [Fact]
    public void Passed_roads_and_backgrounds_move_ahead_keeping_the_chain()
    {
        // After 900 frames the character is far enough along that the first roads have been
        // recycled forward.
        Begin("frames 900");
        float z = Z;
        var r = Roads;
        Assert.True(r[0].ObjectPosition > 0);
        // No road may lie wholly more than 1 unit behind the character.
        Assert.All(r, b => Assert.True(b.ObjectPosition + b.ObjectDistance >= z - 1));
        // Each road starts 4.5 units past the end of the one before it; that is the gap between
        // consecutive blocks.
        for (int i = 1; i < 4; i++) Assert.Equal(r[i - 1].ObjectPosition + r[i - 1].ObjectDistance + 4.5f, r[i].ObjectPosition, 3);
        var back = Engine.AllObjects.Where(g => g.name == "BottomBackground(Clone)").Select(g => g.transform.position.z).OrderBy(v => v).ToArray();
        // Rounds z down to a multiple of 30; for example z 305 gives 300, so backgrounds are
        // expected at 300, 330, 360 and 390.
        float floor = (int)(z / 30) * 30;
        Assert.Equal(new[] { floor, floor + 30, floor + 60, floor + 90 }, back);
    }

    [Fact]
    public void Items_appear_ahead_at_the_notes_distances()
    {
        Begin("frames 30");
        // At 30 frames the first note, at 3.0 s, has not spawned yet.
        Assert.Empty(ActiveItems);
        Run("frames 10");
        var first = Assert.Single(ActiveItems);
        Assert.Equal("BoostItem(Clone)", first.name); // BeatType 1 at 3.0 s
        // 3.0 × 20 + 8.5 = 68.5.
        Assert.Equal(3.0f * 20 + 8.5f, first.transform.position.z, 3);
        Assert.Equal(0f, first.transform.position.y);
        Lane(first.transform.position.x);
        Run("frames 30");
        var second = ActiveItems.Single(g => g != first);
        Assert.Equal("BoostItem2(Clone)", second.name); // BeatType 0 at 3.5 s
        Assert.Equal(3.5f * 20 + 8.5f, second.transform.position.z, 3);
    }

    [Fact]
    public void Notes_within_a_tenth_of_a_second_of_the_previous_are_skipped()
    {
        Begin("frames 2");
        // Reads the private list of note positions that the terrain manager built, and takes each
        // entry's position_ field.
        var notes = Get<IList>(TerrainManager.instance_, "visibleOriginPosition_").Cast<object>()
            .Select(n => Get<float>(n, "position_")).ToList();
        // Forty notes give 39 positions, because the note at 9.0625 s falls within 0.1 s of the
        // one at 9.0 s and is dropped.
        Assert.Equal(39, notes.Count); // 40 notes, 9.0625 s follows 9.0 s
        Assert.Contains(9.0f * 20 + 8.5f, notes);
        Assert.DoesNotContain(9.0625f * 20 + 8.5f, notes);
    }

    [Fact]
    public void Items_sit_on_a_block_at_its_height_and_leave_the_schanze_lane()
    {
        Begin("frames 1");
        // Samples 120 times at 10-frame steps, so items are checked across many recycled roads.
        for (int f = 0; f < 120; f++)
        {
            Run("frames 10");
            float z = Z;
            foreach (var it in ActiveItems.Where(g => g.transform.position.z > z))
            {
                Vector3 p = it.transform.position;
                // Single requires exactly one road whose inner span, from 2.5 past its start to 3
                // before its end, holds the item, so an item in a gap or near an edge fails the
                // test.
                var b = Roads.Single(r => r.ObjectPosition + 2.5f < p.z && p.z < r.ObjectPosition + r.ObjectDistance - 3);
                bool bottom = b.RoadAttribute == TerrainBlock.ROAD_ATTRIBUTE.BOTTOM_ROAD;
                Assert.Equal(bottom ? -4.5f : 0f, p.y);
                Lane(p.x);
                // On a bottom road whose schanze is off centre, any item in the last 9 units must
                // sit in the centre lane.
                if (bottom && b.SchanzeLine != 0 && p.z > b.ObjectPosition + b.ObjectDistance - 9) Assert.Equal(0f, p.x);
            }
        }
    }

    [Fact]
    public void Taking_an_item_raises_the_combo_beats_the_background_and_a_missed_item_resets_it()
    {
        // Frame 40 is just after the 3.0 s item spawns; the contact then takes it.
        Begin("frames 40", "contact BoostItem(Clone)#0 Player", "frames 1");
        Assert.Equal(1, Combo);
        Assert.False(Find("BoostItem(Clone)#0").activeSelf);
        var backs = Engine.AllObjects.Where(g => g.name == "BottomBackground(Clone)").ToArray();
        Assert.Equal(4, backs.Length);
        // Every animator on all four backgrounds must have received Bit1 last.
        Assert.All(backs, b => Assert.All(b.GetComponentsInChildren<Animator>(), a => Assert.Equal("Bit1", a.LastTrigger)));
        var text = Find("ComboText");
        Assert.True(text.activeSelf);
        Assert.Equal("1 COMBO", text.GetComponent<Text>().text);
        Run("frames 35");
        // The combo text hides again within 35 frames.
        Assert.False(text.activeSelf);
        Run("frames 149");
        // The character is now more than 5.5 units past the taken item at 68.5.
        Assert.True(Z - 4 - 1.5f > 68.5f);
        Assert.Equal(1, Combo);  // the taken item left behind does not reset it
        Run("frames 81"); // the 3.5 s item is passed untouched
        // The item at 3.5 s (z 78.5) was never touched, so passing it sets the combo back to zero.
        Assert.Equal(0, Combo);
    }

    [Theory]
    [InlineData(new[] { -40f, -40f }, -1)] // left edge: nothing
    [InlineData(new[] { -40f, 40f }, 0)]
    [InlineData(new[] { 8f }, 0)] // under the 10-pixel threshold
    public void Swipes_change_lane_within_minus_one_to_one(float[] dxs, int lane)
    {
        Begin("frames 1");
        // Each swipe gets 3 frames so that it registers before the next one.
        foreach (float dx in dxs) Run($"touch {dx} 0", "frames 3");
        Assert.Equal(lane, Char.CurrentLine);
        Run("frames 30");
        float x = Find("Player").transform.position.x;
        // After 30 frames x is exactly 0 in the centre lane, and otherwise lies on the side the
        // lane number gives.
        Assert.True(lane == 0 ? x == 0 : Math.Sign(x) == lane);
    }

    [Fact]
    public void Back_to_the_centre_lane_after_an_uneven_frame_snaps_to_it()
    {
        Begin("frames 1", "touch -40 0", "frames 40", "touch 40 0", "frames 3");
        Time.timeScale = 0.5f;  // one slow frame: the steps no longer land on the ±0.1 window
        Run("frames 1");
        Time.timeScale = 1f;
        Run("frames 30");
        Assert.Equal(0f, Find("Player").transform.position.x);
        // The move flag is cleared once the character has snapped to the lane.
        Assert.False(Get<bool>(Char, "isMove_"));
    }

    [Fact]
    public void A_vertical_swipe_uses_the_boost_before_any_lane_change()
    {
        Begin("frames 40", "contact BoostItem(Clone)#0 Player", "frames 1");
        Assert.Equal(1, Boost);
        // The vertical part (150) outweighs the horizontal part (−40), so the swipe spends the
        // boost and the lane stays at 0.
        Run("touch -40 150", "frames 3");
        Assert.Equal(0, Boost);
        Assert.Equal(0, Char.CurrentLine);
    }

    [Fact]
    public void Touching_a_schanze_starts_the_jump()
    {
        Begin("frames 1");
        var p = Find("Player").transform;
        p.localPosition = new Vector3(0, -4.5f, p.localPosition.z); // on a bottom road (no gravity here)
        Run("contact Schanze(Clone)#0 Player", "frames 1");
        Assert.Equal("Jump", Find("Player").GetComponent<Animator>().LastTrigger);
        Assert.True(p.localPosition.y > -4.5f);
        Run("frames 20");
        // Within 20 frames the character rises at least 9 units from −4.5, and 5 frames later y
        // has not changed at all.
        Assert.True(p.localPosition.y >= 4.5f);
        float y = p.localPosition.y;
        Run("frames 5");
        Assert.Equal(y, p.localPosition.y);
    }

    [Fact]
    public void A_block_hitting_the_character_ends_the_run_and_stops_it()
    {
        // Frame 10 makes sure the run is already playing before the collision.
        Begin("frames 10", "contact Wall#0 Player");
        Assert.Equal(GameManager.GAME_STATE.RESULT, GameManager.instance_.CurrentGameState);
        Assert.False(Char.IsPlaying);
        Assert.False(Find("Player").GetComponent<Rigidbody>().useGravity);
        // A non-zero stop time means the music was told to stop.
        Assert.NotEqual(0f, Find("Track01_0").GetComponent<SoundPlayer>()._StopCompleteTime);
        float z = Z;
        Run("frames 60");
        // The character's z stays the same after the run ends.
        Assert.Equal(z, Z);
    }

    [Fact]
    public void Bullets_fire_from_a_lane_at_the_character_and_fly_ahead()
    {
        Begin("frames 1");
        var b = Find("RandomBulletObject/Bullet0");
        int n = 0;
        while (!b.activeSelf && n++ < 200) Run("frames 1");
        Vector3 p = b.transform.position;
        Lane(p.x);
        Assert.Equal(5f, p.y);
        // The bullet starts somewhere between z 20 and the character's z.
        Assert.InRange(p.z, 20f, Z);
        Run("frames 10");
        // A bullet covers 6 units in 10 frames.
        Assert.Equal(p.z + 6f, b.transform.position.z, 3);
    }

    [Fact]
    public void A_sound_fades_after_its_stop_and_removes_itself()
    {
        Begin("frames 5");
        var go = Find("Track01_0");
        Assert.Equal("Main Camera", go.transform.parent.name);
        var src = go.GetComponent<AudioSource>();
        Assert.True(src.isPlaying);
        Run("send SoundManager SetStop Track01_0", "frames 3");
        // Three frames after the stop the volume is fading: above 0.01 and below 0.59.
        Assert.InRange(src.volume, 0.01f, 0.59f);
        Run("frames 5");
        // Unity's overloaded == reports a destroyed object as null, so this shows the sound object
        // was removed.
        Assert.True(go == null);
        Assert.Empty(SoundManager.s_Inst._mapPlayingList);
    }

    [Fact]
    public void Unknown_music_runs_without_items_or_sound()
    {
        Start("RunnerScene");
        // The music name is changed before any frame runs, so the scene never finds notes or a
        // track for it.
        GameManager.instance_.SelectMusicName = "None";
        Run("frames 300");
        Assert.Empty(ActiveItems);
        Assert.Empty(SoundManager.s_Inst._mapPlayingList);
        // 300 frames at 20 units per 60 frames is about 100 units, so the run keeps going without
        // music.
        Assert.True(Z > 90);
    }
}
