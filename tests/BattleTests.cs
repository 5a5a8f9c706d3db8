/*
 * Plays levels 1 and 2 through the host's text commands and checks the battle rules of the scene
 * that results: camera, commander and squad movement, firing and damage, rubble and collapse,
 * explosions, regeneration, win and defeat, pausing and settings. Each test boots a fresh game
 * with Game.Level, which by default saves level 1 as completed. It then alternates command strings
 * with asserts, so the frame counts given to Run decide what has happened by each check. Tests run
 * one at a time, because Game.cs turns off parallel runs and they read static state such as
 * Engine.objects, PlayerPrefs and Player.objectsDestroyed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;
using static Units;

public class BattleTests
{
    [Fact]
    public void J9_CameraFollowsPansRotatesZoomsAndRestarts()
    {
        Level(1);
        Transform player = At("Player"), arm = At("Camera Arm");
        Run("mouse 960 540; frames 80");
        // The middle of the view lands on the ground by the squad.
        Assert.InRange(Vector3.Distance(Get<Player>("Player").mouseOverPoint, new Vector3(0, 0, -30)), 0, 3);
        Assert.Equal(0, player.position.x, 1);
        Assert.Equal(-30, player.position.z, 1);
        // A cursor at x 1920 sits at the right edge of the screen and pans the player toward +x:
        // 80 frames give 4.8, or 0.06 a frame.
        Run("mouse 1920 540; frames 80");
        Assert.Equal(4.8, player.position.x, 1);
        // Dragging with Mouse2 100 pixels to the right within one frame gives a forward x of -0.5,
        // which is a 30 degree turn.
        Run("hold Mouse2; mouse 2020 540; frames 1; release Mouse2");
        Assert.Equal(-0.5, player.forward.x, 2);
        // The two Escapes after Apply close first the settings panel and then the pause panel, so
        // the scroll reaches the camera and not a menu.
        Run("press Escape; click Settings; set Sensitivity Slider 0.5; click Apply; press Escape; press Escape; scroll 1");
        // Height and depth zoom alike, by the sensitivity.
        Assert.Equal(14.9, arm.localPosition.y, 2);
        Assert.Equal(14.9, arm.localPosition.z, 2);
        // A hundred scrolls of 3 would pass any height, so an arm that ends between 4 and 6 shows
        // that zoom stops at a lower limit.
        for (int i = 0; i < 100; i++) Run("scroll 3");
        Assert.InRange(arm.localPosition.y, 4, 6);
        // R reloads the scene: a new Player object replaces the old one and level 1 stays loaded.
        Run("press R; frames 1");
        Assert.NotSame(player, At("Player"));
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void J10_WasdMovesTheCommanderRelativeToTheCamera_IdleItStays()
    {
        // Standard error is captured only around the idle frames, so the empty-string check below
        // sees just what those frames wrote.
        System.IO.TextWriter stderr = System.Console.Error, errors = new System.IO.StringWriter();
        System.Console.SetError(errors);
        Level(1);
        Transform c = At("Soldier 1");
        Vector3 start = c.position;
        Run("frames 20");
        System.Console.SetError(stderr);
        Assert.Equal(start, c.position);
        // No unit, commander or follower, asks its controller for a move that is not a number.
        Assert.Equal("", errors.ToString());
        // Ten frames of W move the commander 1.2 along +z, or 0.12 a frame; A gives the same
        // distance along -x with the camera as it starts.
        Run("hold W; frames 10; release W");
        Assert.Equal(start.z + 1.2, c.position.z, 2);
        Run("hold A; frames 10; release A");
        Assert.Equal(start.x - 1.2, c.position.x, 2);
    }

    [Fact]
    public void J11_FollowersKeepSpacingFollowAndHalt_CommandPasses_ColoursShowStanding()
    {
        Level(1);
        Run("frames 30");
        // After 30 frames the first follower stands 2.5 to 3 from the commander, which is the
        // spacing it keeps.
        Assert.InRange(Vector3.Distance(At("Soldier 1").position, At("Soldier 2").position), 2.5, 3);
        // Blue marks the commander and green its followers. Yellow marks an enemy not yet alerted,
        // which turns red on alert. Brown (139, 69, 19) marks the villager, which turns green when
        // befriended.
        Assert.Equal(Color.blue, Colour("Soldier 1"));
        Assert.Equal(Color.green, Colour("Soldier 2"));
        Assert.Equal(Color.yellow, Colour("Patroller 1"));
        Assert.Equal((Color)new Color32(139, 69, 19, 255), Colour("Villager"));
        // The third soldier reaches z -24 to -20 and is recorded three frames after W is released;
        // 30 more frames move it at most 0.2, so followers stop when the commander does.
        Run("hold W; frames 100; release W; frames 3");
        Assert.InRange(At("Soldier 3").position.z, -24, -20);
        Vector3 halted = At("Soldier 3").position;
        Run("frames 30");
        Assert.InRange(Vector3.Distance(halted, At("Soldier 3").position), 0, 0.2);
        // One hundred damage kills the commander, and within two frames command passes to Soldier
        // 2, which turns blue.
        Unit("Soldier 1").Damage(100, Vector3.zero);
        Run("frames 2");
        Assert.True(Unit("Soldier 2").isCommander);
        Assert.Equal(Color.blue, Colour("Soldier 2"));
    }

    [Fact]
    public void J12_HoldingFireMakesEveryUnitShootAnArc_CommanderPreviewWidens()
    {
        Level(1);
        var line = At("Soldier 1").FindChild("Weapon").GetComponent<LineRenderer>();
        // Aimed at the barrel with the button held, the commander's weapon line must be at least
        // 0.1 wide after 10 frames and at least 0.1 narrower than it is after 20, so the preview
        // widens while the button is held.
        Run("mouse Barrel; hold Mouse0; frames 10");
        float early = line.endWidth;
        Run("frames 10");
        Assert.InRange(early, 0.1, line.endWidth - 0.1);
        Assert.True(line.positions.Length > 2);
        // A follower draws no preview, so its line keeps width 0.
        Assert.Equal(0, At("Soldier 2").FindChild("Weapon").GetComponent<LineRenderer>().endWidth);
        Run("frames 20");
        // After 40 frames there are three live shots, one for each of the three soldiers, all on
        // layer 8 and all launched upward.
        var shots = Engine.objects.Where(g => g.name == "Projectile" && g.activeInHierarchy).ToList();
        Assert.Equal(3, shots.Count);
        Assert.All(shots, s => Assert.Equal(8, s.layer));
        Assert.All(shots, s => Assert.True(s.GetComponent<Rigidbody>().velocity.y > 0));
    }

    [Fact]
    public void J13_ShotsPlayHitEffectsDamageByLayerShakeAndAreRemoved()
    {
        Level(1);
        var wall = Get<GameObj>("Wall");
        // An enemy shot hurts the player's units, not structures.
        var prefab = Unit("Soldier 1").weapon.projectile;
        // Enemy shots use layer 12; each shot is dropped 3 units above its target.
        foreach (var target in new[] { "Wall", "Soldier 1" })
            ((GameObject)Object.Instantiate(prefab, At(target).position + Vector3.up * 3, Quaternion.identity)).layer = 12;
        Run("frames 60");
        // The wall keeps its 100 health, while the commander falls from its full 15 to 10.
        Assert.Equal(100, wall.health);
        Assert.Equal(10, Unit("Soldier 1").health);
        // The squad walks forward for 150 frames to get in range and then fires. The loop steps
        // one frame at a time, up to 200 frames, and stops at the first hit, so the hit effects
        // are checked while they are still live.
        Run("hold W; frames 150; release W; mouse Wall; hold Mouse0");
        for (int i = 0; i < 200 && wall.health == 100; i++) Run("frames 1");
        // One player shot takes 10 from the wall.
        Assert.Equal(90, wall.health);
        Assert.NotEqual(Vector3.zero, At("Main Camera").localPosition);
        Assert.Contains(Engine.objects, g => g.name == "Hit Particle" && g.activeInHierarchy && g.GetComponent<ParticleSystem>().isPlaying);
        Assert.Contains(Engine.objects, g => g.name == "Hit Sound" && g.activeInHierarchy && g.GetComponent<AudioSource>().isPlaying);
        // After 150 frames without firing no player shot remains, so spent shots are removed.
        Run("release Mouse0; frames 150");
        Assert.DoesNotContain(Engine.objects, g => g.name == "Projectile" && g.layer == 8);
    }

    [Fact]
    public void J14_ObjectsBecomeRubbleBelowZero_StructureCollapsesWithItsFoundation()
    {
        Level(1);
        var pillar = Get<GameObj>("Pillar L");
        // Five damage leaves the pillar standing and a sixth point destroys it, in line with the
        // rule in the test name that an object breaks below zero health.
        pillar.Damage(5, Vector3.zero);
        Assert.False(pillar.destroyed);
        pillar.Damage(1, Vector3.zero);
        Assert.True(pillar.destroyed);
        // A destroyed object moves to layer 10 under Rubble, turns white and gains a Rigidbody.
        Assert.Equal(10, pillar.gameObject.layer);
        Assert.Equal("Rubble", pillar.transform.parent.name);
        Assert.Equal(Color.white, pillar.GetComponent<MeshRenderer>().material.color);
        Assert.NotNull(pillar.GetComponent<Rigidbody>());
        // Two frames later the camera is shaken, and the wall has collapsed with its foundation
        // and plays its sound.
        Run("frames 2");
        Assert.NotEqual(Vector3.zero, At("Main Camera").localPosition);
        var wall = Get<GameObj>("Wall");
        Assert.True(wall.destroyed);
        Assert.Equal("Rubble", wall.transform.parent.name);
        Assert.True(Get<AudioSource>("Wall Sound").isPlaying);
    }

    [Fact]
    public void J15_OldestRubbleGoesPastTheLimit_RubbleTakesItsMass_KeypadChangesTheLimit()
    {
        Level(1);
        // Twenty KeypadMinus presses bring the rubble limit so low that both bushes are gone five
        // frames after they break.
        for (int i = 0; i < 20; i++) Run("press KeypadMinus");
        Get<GameObj>("Bush 1").Damage(1, Vector3.zero);
        Get<GameObj>("Bush 2").Damage(1, Vector3.zero);
        Run("frames 5");
        Assert.Equal(0, At("Rubble").childCount);
        // A single KeypadPlus is enough to keep two pieces, the pillar and the wall that falls
        // with it.
        Run("press KeypadPlus");
        Get<GameObj>("Pillar L").Damage(10, Vector3.zero);
        Run("frames 5");
        Assert.Equal(2, At("Rubble").childCount);
        // Each piece keeps its own mass: 2 for the pillar and 20 for the wall.
        Assert.Equal(2, Get<Rigidbody>("Pillar L").mass);
        Assert.Equal(20, Get<Rigidbody>("Wall").mass);
    }

    [Fact]
    public void J16_ExplosiveDamagesAllButThePlayersUnitsAndAlertsEverySquad()
    {
        Level(1);
        // Level 1 is restarted first, then the commander is put near the barrel before one point
        // of damage sets the barrel off.
        Run("press R; frames 2");
        At("Soldier 1").position = new Vector3(-2.5f, 1, -6);
        Get<GameObj>("Barrel").Damage(1, Vector3.zero);
        Run("frames 2");
        // The blast destroys Bush 4 but not Bush 1 and leaves the commander at its full 15. Its
        // three enemies belong to two squads, so the alert sound plays twice, once for each squad.
        Assert.True(Get<GameObj>("Bush 4").destroyed);
        Assert.False(Get<GameObj>("Bush 1").destroyed);
        Assert.Equal(15, Unit("Soldier 1").health);
        Assert.All(new[] { "Patroller 2", "Guard", "Archer" }, u => Assert.True(Unit(u).agro));
        Assert.Equal(2, Get<AudioSource>("Alert Sound").timesPlayed);
    }

    [Fact]
    public void J22_EnoughDestroyedObjectsRegenerateAUnit_SliderShowsProgress()
    {
        Level(1);
        Get<GameObj>("Bush 1").Damage(1, Vector3.zero);
        Run("frames 1");
        var slider = Get<Slider>("Regen Slider");
        // One destroyed bush shows 1 out of 100 on the slider.
        Assert.Equal(1, slider.value);
        Assert.Equal(100, slider.maxValue);
        // The static counter is set straight to 99, so the next destruction reaches 100. A recruit
        // then spawns within 1 of the commander, the player has 4 units and the next goal rises to
        // 170.
        Player.objectsDestroyed = 99;
        Get<GameObj>("Bush 2").Damage(1, Vector3.zero);
        Run("frames 2");
        Assert.Equal("Player Units", At("Recruit").parent.name);
        Assert.InRange(Vector3.Distance(At("Recruit").position, At("Soldier 1").position), 0, 1);
        Assert.True(Get<AudioSource>("Change Arc Sound").isPlaying);
        Assert.Equal(4, Get<Player>("Player").playerUnitCount);
        Assert.Equal(170, slider.maxValue);
    }

    [Fact]
    public void J23_CounterWinSavesProgressEnterReturns_DefeatText_F12HidesTheHud()
    {
        // Level 1 starts with an empty save, so any level value saved afterward comes from
        // winning.
        Level(1, "");
        Assert.Contains("Enemies Left: 4", Run("show"));
        // Killing all four enemies brings the counter to zero, and the win text appears on the
        // next frame.
        foreach (var u in new[] { "Patroller 1", "Patroller 2", "Guard", "Archer" }) Unit(u).Damage(100, Vector3.zero);
        Assert.Contains("You Captured the Fort! / [Enter] to return to level select", Run("frames 1; show"));
        Assert.Equal(1, PlayerPrefs.GetInt("level"));
        Run("press F12");
        Assert.False(Get<Canvas>("Canvas").enabled);
        // Return goes back to the map, where Level 2 is now Playable.
        Run("press Return; frames 1");
        Assert.Equal("Playable", Get<MeshRenderer>("Level 2").material.name);
        Level(2);
        foreach (var u in new[] { "Soldier 1", "Soldier 2", "Soldier 3" }) Unit(u).Damage(100, Vector3.zero);
        Assert.Contains("You have been Defeated! / Shift + R to Restart", Run("frames 1; show"));
    }

    [Fact]
    public void J24_EscapePausesTimeMenusChainAndQuitReturnsToTheMap()
    {
        Level(2);
        // Escape sets timeScale to 0, so five frames of W leave the commander where it was.
        Run("press Escape; frames 2");
        Vector3 start = At("Soldier 1").position;
        Run("hold W; frames 5; release W");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(start, At("Soldier 1").position);
        // Each Escape closes only the top panel: first settings, then the quit prompt, and after
        // that the pause panel, which brings timeScale back to 1.
        Run("click Settings; press Escape");
        Assert.False(Active("Settings Panel"));
        Run("click Quit; press Escape");
        Assert.False(Active("Quit Prompt"));
        Run("press Escape; frames 1");
        Assert.False(Active("Pause Panel"));
        Assert.Equal(1, Time.timeScale);
        // Quit followed by Yes loads scene 0, which is the map.
        Run("press Escape; click Quit; click Yes; frames 1");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void J25_VolumesAndGrassFollowTheSettings()
    {
        Level(1);
        // A grass distance of 5 becomes 500 on the terrain, a factor of 100, while music volume,
        // game volume and grass density pass through unchanged.
        Run("press Escape; click Settings; set Music Volume Slider 0.2; set Game Volume Slider 0.8; set Grass Density Slider 0.25; set Grass Distance Slider 5; click Apply; frames 1");
        Assert.Equal(0.2f, Get<AudioSource>("Music").volume);
        Assert.Equal(0.8f, Get<AudioSource>("Battle Sound").volume);
        Assert.Equal(0.25f, Get<Terrain>("Ground").detailObjectDensity);
        Assert.Equal(500, Get<Terrain>("Ground").detailObjectDistance);
    }
}
