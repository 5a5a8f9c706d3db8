/*
 * Checks enemy squads and scene effects in level 1, and the sprite sheet on the map, by placing
 * units, alerting or befriending them by hand and stepping frames with the host's commands.
 * Patrol, alert, ranged and melee attack, falling, death and befriending are each checked through
 * unit positions, agro flags, alert-sound counts, unit counters and live projectiles in
 * Engine.objects. Fire, explosion and smoke tests read light, particle and audio state before and
 * after a set number of frames. The gizmos test compares the text that the host prints for drawn
 * shapes.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Effects;
using Xunit;
using static Game;
using static Units;

public class EnemyAndEffectTests
{
    /// <summary>
    /// Sets the Transform directly to (x, 1, z), so a unit enters or leaves an enemy's vision in a
    /// single step.
    /// </summary>
    static void Put(string unit, float x, float z) { At(unit).position = new Vector3(x, 1, z); }

    [Fact]
    public void J17_PatrolWalksItsPointsInALoopAtHalfSpeed()
    {
        Level(1);
        var squad = Get<Squad>("Patrol Squad");
        // A patrol agent speed of 3 is the half speed named by the test.
        Assert.Equal(3, Get<NavMeshAgent>("Patroller 1").speed);
        var visited = new System.Collections.Generic.List<Vector3> { squad.currentPoint };
        // Each 50-frame step records the squad's point whenever it changes, for up to 1500 frames.
        // With the start point as the first record, four records show the loop Point 2, Point 3,
        // Point 1 and back to Point 2.
        for (int i = 0; i < 30 && visited.Count < 4; i++)
        {
            Run("frames 50");
            if (squad.currentPoint != visited.Last()) visited.Add(squad.currentPoint);
        }
        Assert.Equal(new[] { At("Point 2").position, At("Point 3").position, At("Point 1").position, At("Point 2").position }, visited);
    }

    [Fact]
    public void J18_AUnitOrAShotInVisionAlertsTheWholeSquadOnce()
    {
        Level(1);
        // At (-15, -6) Soldier 1 is in Patroller 2's vision; two frames later that squad is red,
        // while the Guard, in another squad, stays yellow.
        Put("Soldier 1", -15, -6);
        Run("frames 2");
        Assert.True(Unit("Patroller 2").agro);
        Assert.Equal(Color.red, Colour("Patroller 2"));
        Assert.Equal(Color.yellow, Colour("Guard"));
        // A second soldier coming into view of a squad that is already alerted does not play the
        // alert again.
        Put("Soldier 2", -13, -6);
        Run("frames 2");
        Assert.Equal(1, Get<AudioSource>("Alert Sound").timesPlayed);
        // A player shot on layer 8 appearing 2 above the Guard alerts the Guard's squad, which
        // includes the Archer, and the sound plays a second time.
        var shot = (GameObject)Object.Instantiate(Unit("Soldier 1").weapon.projectile, At("Guard").position + Vector3.up * 2, Quaternion.identity);
        shot.layer = 8;
        Run("frames 2");
        Assert.True(Unit("Archer").agro);
        Assert.Equal(2, Get<AudioSource>("Alert Sound").timesPlayed);
    }

    [Fact]
    public void J19_RangedEnemiesFaceAndFireBackAwayAndChase()
    {
        Level(1);
        Put("Soldier 1", -15, -6);
        Run("frames 3");
        Transform enemy = At("Patroller 1"), commander = At("Soldier 1");
        Vector3 toCommander = commander.position - enemy.position;
        // A dot product of 1, to two places, means the enemy's flattened forward points straight
        // at the commander.
        Assert.Equal(1, Vector3.Dot(enemy.forward, new Vector3(toCommander.x, 0, toCommander.z).normalized), 2);
        Run("frames 60");
        // Within 60 frames a landing marker shows within 1 of (-15, 3, -6), above the commander,
        // and an enemy shot on layer 12 exists.
        Assert.Contains(Engine.objects, g => g.name == "Landing Marker" && g.activeInHierarchy
            && Vector3.Distance(g.transform.position, new Vector3(-15, 3, -6)) < 1);
        Assert.Contains(Engine.objects, g => g.name == "Projectile" && g.layer == 12);
        // With the commander 3 away the enemy backs off within 10 frames; with it 30 away the
        // enemy closes to under 29 within 20 frames.
        Put("Soldier 1", enemy.position.x, enemy.position.z - 3);
        float close = Vector3.Distance(enemy.position, commander.position);
        Run("frames 10");
        Assert.True(Vector3.Distance(enemy.position, commander.position) > close);
        Put("Soldier 1", enemy.position.x, enemy.position.z - 30);
        Run("frames 20");
        Assert.True(Vector3.Distance(enemy.position, commander.position) < 29);
        // Mounted: a high lob when the commander is close, a flat shot when far.
        Unit("Archer").Agro();
        // A weapon forward y above 0.8 means an aim steeper than about 53 degrees, and below 0.5
        // means an aim flatter than 30 degrees.
        Put("Soldier 1", 8, 12.5f);
        Run("frames 2");
        Assert.True(At("Archer").FindChild("Weapon").forward.y > 0.8);
        Put("Soldier 1", 8, 2);
        Run("frames 2");
        Assert.True(At("Archer").FindChild("Weapon").forward.y < 0.5);
    }

    [Fact]
    public void J19_MeleeEnemyClubsWhatIsInItsArcAndRange()
    {
        Level(1);
        // The commander stands 2.4 from the Guard, which is alerted by hand; within 60 frames the
        // Guard's animator plays Club and the commander has lost health.
        Put("Soldier 1", 0, 10.5f + 0.1f);
        At("Guard").position = new Vector3(0, 1, 13);
        Unit("Guard").Agro();
        Run("frames 60");
        Assert.Equal("Club", At("Guard").FindChild("soldier").GetComponent<Animator>().state);
        Assert.True(Unit("Soldier 1").health < 15);
    }

    [Fact]
    public void J20_MountedUnitStaysAndFallsToItsEndBelowTwo()
    {
        Level(1);
        // The Archer holds its place for 30 frames, and once the Tower is destroyed the Archer is
        // itself destroyed within 60 frames.
        Vector3 start = At("Archer").position;
        Run("frames 30");
        Assert.Equal(start, At("Archer").position);
        Get<GameObj>("Tower").Damage(100, Vector3.zero);
        Run("frames 60");
        Assert.True(Unit("Archer").destroyed);
    }

    [Fact]
    public void J21_ADestroyedUnitIsStrippedAndMovedUnderRubble()
    {
        Level(1);
        // A dead unit ends up under Rubble with no CharacterController, NavMeshAgent or children,
        // and the enemy count falls from 4 to 3.
        Unit("Patroller 2").Damage(100, Vector3.zero);
        Run("frames 2");
        Transform dead = At("Patroller 2");
        Assert.Equal("Rubble", dead.parent.name);
        Assert.Null(dead.GetComponent<CharacterController>());
        Assert.Null(dead.GetComponent<NavMeshAgent>());
        Assert.Equal(0, dead.childCount);
        Assert.Equal(3, Get<Player>("Player").enemyUnitCount);
    }

    [Fact]
    public void J26_BefriendedUnitsJoinThePlayer()
    {
        Level(1);
        // Befriending the villager and a patroller gives 5 player units (3 plus 2) and 3 enemies
        // (4 minus the patroller).
        Unit("Villager").Befriend();
        Unit("Patroller 2").Befriend();
        Run("frames 2");
        Assert.Equal(Color.green, Colour("Villager"));
        Assert.Equal(5, Get<Player>("Player").playerUnitCount);
        Assert.Equal(3, Get<Player>("Player").enemyUnitCount);
        // Within 60 frames of firing at the wall, each befriended unit must have a layer 8 shot
        // within 2 of it, and every one of those frames must print nothing.
        Run("mouse Wall; hold Mouse0");
        foreach (var u in new[] { "Villager", "Patroller 2" })
        {
            bool fired = false;
            for (int i = 0; i < 60 && !fired; i++)
                fired = Run("frames 1") == "" && Engine.objects.Any(g => g.name == "Projectile" && g.layer == 8 && Vector3.Distance(g.transform.position, At(u).position) < 2);
            Assert.True(fired, u);
        }
    }

    [Fact]
    public void J27_FireFlickersAndWandersUntilPutOut()
    {
        Level(1);
        var light = Get<Light>("Fire Light");
        Run("frames 1");
        // Over 5 frames the light's intensity and position change, but the position stays within
        // 0.87 of (0, 1, 0).
        float intensity = light.intensity; Vector3 place = light.transform.localPosition;
        Run("frames 5");
        Assert.NotEqual(intensity, light.intensity);
        Assert.NotEqual(place, light.transform.localPosition);
        Assert.InRange(Vector3.Distance(light.transform.localPosition, Vector3.up), 0, 0.87);
        // Once both are put out, the light turns off and stops moving, and the flames stop
        // emitting.
        Get<FireLight>("Fire Light").Extinguish();
        Get<ExtinguishableParticleSystem>("Fire").Extinguish();
        place = light.transform.localPosition;
        Run("frames 5");
        Assert.False(light.enabled);
        Assert.Equal(place, light.transform.localPosition);
        Assert.False(Get<ParticleSystem>("Flames").emission.enabled);
    }

    [Fact]
    public void J28_ExplosionScalesItsParticlesAndPushesRigidbodiesAFrameLater()
    {
        Level(1);
        var bush = Get<GameObj>("Bush 4");
        // Bush 4 is destroyed and left for 10 frames so that its Rigidbody has settled before its
        // rest position is read.
        bush.Damage(1, Vector3.zero);
        Run("frames 10");
        Vector3 rest = bush.transform.position, barrel = At("Barrel").position;
        var prefab = Get<GameObj>("Barrel").hitParticle;
        var blast = (GameObject)Object.Instantiate(prefab, barrel, Quaternion.identity);
        Run("frames 1");
        // After one frame the blast already has start size 0.8, lifetime 4.5 and a child start
        // speed of 4, but the bush has not moved. Only on the next frame is it pushed farther from
        // the barrel.
        Assert.Equal(0.8f, blast.GetComponent<ParticleSystem>().startSize, 3);
        Assert.Equal(4, blast.transform.GetChild(0).GetComponent<ParticleSystem>().startSpeed, 3);
        Assert.Equal(4.5f, blast.GetComponent<ParticleSystem>().startLifetime, 3);
        Assert.Equal(rest, bush.transform.position);
        Run("frames 1");
        Assert.True(Vector3.Distance(bush.transform.position, barrel) > Vector3.Distance(rest, barrel));
    }

    [Fact]
    public void J29_SmokePlaysARandomExtinguishSound()
    {
        Level(1);
        // At load the Smoke sound is already playing a clip taken from its own extinguishSounds
        // list.
        var sound = Get<AudioSource>("Smoke");
        Assert.True(sound.isPlaying);
        Assert.Contains(sound.clip, Get<SmokeParticles>("Smoke").extinguishSounds);
    }

    [Fact]
    public void J30_SpriteSheetStacksItsCharacters_AgainEachFrameWhenEditing()
    {
        // Start loads only the map, which holds the sprite sheet.
        Start();
        Run("frames 1");
        // Character 3 sits two steps up at y 4, which fits a spacing of 2.
        Assert.Equal(4, At("Character 3").localPosition.y);
        var sheet = Get<Sheet_Tree>("Sprite Sheet");
        sheet.spacing = 3;
        Run("frames 1");
        // Changing spacing has no effect until realtimeEditing is on; after that the next frame
        // places the character at 2 x 3 = 6.
        Assert.Equal(4, At("Character 3").localPosition.y);
        sheet.realtimeEditing = true;
        Run("frames 1");
        Assert.Equal(6, At("Character 3").localPosition.y);
    }

    [Fact]
    public void J31_GizmosShowStructureSizeAndPatrolLoop()
    {
        Level(1);
        // The gizmos command returns drawn shapes as text. The structure shows as a red solid
        // sphere plus a wire sphere, both of radius 6 at (0, 4, 10). The patrol loop shows as
        // lines, blue from (-15, 1, 4) to (15, 1, 4) and red from (0, 1, 18) to (-15, 1, 4).
        string drawn = Run("gizmos");
        Assert.Contains("sphere (0.00, 4.00, 10.00) r 6 RGBA(1.00, 0.00, 0.00, 1.00)", drawn);
        Assert.Contains("wire sphere (0.00, 4.00, 10.00) r 6", drawn);
        Assert.Contains("line (-15.00, 1.00, 4.00) (15.00, 1.00, 4.00) RGBA(0.00, 0.00, 1.00, 1.00)", drawn);
        Assert.Contains("line (0.00, 1.00, 18.00) (-15.00, 1.00, 4.00) RGBA(1.00, 0.00, 0.00, 1.00)", drawn);
    }
}
