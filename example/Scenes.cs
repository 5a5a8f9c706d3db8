// The scenes, built in code with the game's own components, as the editor's scene files would
// hold them. Art is left out: renderers, sounds and sprites are blank placeholders.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Effects;

public static class Scenes
{
    // A scene file holds local poses: a child is placed and turned as its parent is.
    static GameObject Obj(string name, Transform parent, float x, float y, float z, int layer = 0)
    {
        var g = new GameObject(name) { layer = layer };
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        g.transform.localRotation = Quaternion.identity;
        return g;
    }

    static T Add<T>(GameObject g, Action<T> set = null) where T : Component, new()
    {
        T c = g.AddComponent<T>();
        if (set != null) set(c);
        return c;
    }

    static T Box<T>(GameObject g, float x, float y, float z, bool trigger = false) where T : Collider, new()
    {
        return Add<T>(g, c => { c.size = new Vector3(x, y, z); c.isTrigger = trigger; });
    }

    static Material Mat(string name, Color color) { return new Material { name = name, color = color }; }

    // A persistent listener, as the inspector wires it: the target's public method by name.
    static void Wire(UnityEvent e, object target, string method)
    {
        e.AddListener(() => target.GetType().GetMethod(method).Invoke(target, null));
    }

    static GameObject Button(GameObject panel, string name, object target, string method)
    {
        var g = Obj(name, panel.transform, 0, 0, 0);
        Wire(Add<Button>(g).onClick, target, method);
        return g;
    }

    // The pause menu, the quit prompt and the settings panel, wired to the scene's manager, which
    // is made after them so that Settings starts before the manager hides it.
    static void Menus(GameObject canvas, string quit, Func<MonoBehaviour> add)
    {
        var settings = Obj("Settings Panel", canvas.transform, 0, 0, 0);
        var s = Add<Settings>(settings);
        Func<string, float, float, string, Slider> slider = (name, min, max, getter) =>
        {
            var sl = Add<Slider>(Obj(name + " Slider", settings.transform, 0, 0, 0), x => { x.minValue = min; x.maxValue = max; });
            Wire(sl.onValueChanged, s, getter);
            return sl;
        };
        Func<string, Text> label = name => Add<Text>(Obj(name + " Label", settings.transform, 0, 0, 0));
        s.sensitivityUI = slider("Sensitivity", 0.1f, 2, "GetSensitivity"); s.sensitivityText = label("Sensitivity");
        s.gameVolUI = slider("Game Volume", 0, 1, "GetGameVolume"); s.gameVolText = label("Game Volume");
        s.musicVolUI = slider("Music Volume", 0, 1, "GetMusicVolume"); s.musicVolText = label("Music Volume");
        s.qualityUI = slider("Quality", 0, 3, "GetQuality"); s.qualityText = label("Quality");
        s.grassDensityUI = slider("Grass Density", 0, 0.5f, "GetGrassDensity"); s.grassDensityText = label("Grass Density");
        s.grassDistanceUI = slider("Grass Distance", 0, 10, "GetGrassDistance"); s.grassDistanceText = label("Grass Distance");
        s.debrisUI = slider("Debris", 0, 100, "GetDebris"); s.debrisText = label("Debris");
        s.fovUI = slider("FOV", 40, 110, "GetFOV"); s.fovText = label("FOV");
        s.fullscreenUI = Add<Toggle>(Obj("Fullscreen Toggle", settings.transform, 0, 0, 0));
        Wire(s.fullscreenUI.onValueChanged, s, "GetFullscreen");
        s.resolutionsUI = Add<Dropdown>(Obj("Resolution Dropdown", settings.transform, 0, 0, 0));
        Wire(s.resolutionsUI.onValueChanged, s, "GetResolution");
        var pause = Obj("Pause Panel", canvas.transform, 0, 0, 0);
        var prompt = Obj("Quit Prompt", canvas.transform, 0, 0, 0);

        MonoBehaviour m = add();
        Button(settings, "Apply", m, "ApplySettings");
        Button(settings, "Revert", m, "RevertSettings");
        Button(settings, "Back", m, "CloseSettingsMenu");
        Button(pause, "Resume", m, "ClosePauseMenu");
        Button(pause, "Settings", m, "OpenSettingsMenu");
        Button(pause, "Quit", m, "PromptQuit");
        Button(prompt, "Yes", m, quit);
        Button(prompt, "No", m, "ClosePromptQuit");
        m.GetType().GetField("pauseInterface").SetValue(m, pause);
        m.GetType().GetField("settingsInterface").SetValue(m, settings);
        m.GetType().GetField("promptQuitUI").SetValue(m, prompt);
    }

    static void Ground()
    {
        var ground = Obj("Ground", null, 0, -1, 0);
        Box<Collider>(ground, 400, 2, 400);
        Add<Terrain>(ground);
        Add<TerrainSettings>(ground);
    }

    static void Sound(string name, bool music)
    {
        var g = Obj(name, null, 0, 0, 0);
        Add<AudioSource>(g);
        Add<SoundManager>(g, m => m.music = music);
    }

    // Scene 0: the level-select map.
    public static void LevelSelect()
    {
        Add<Clear_Saves>(Obj("Clear Saves", null, 0, 0, 0), c => c.clearOnPlay = Host.clearSaves);
        Ground();
        var controller = Obj("Controller", null, 0, 30, -20);
        var ctl = Add<levelSelect_Controller>(controller, c => { c.moveSpeed = 10; c.rotationSensitivity = 0.5f; c.height = 30; c.smoothing = 0.2f; });
        var lm = Add<LevelsManager>(controller);
        Add<CharacterController>(controller);
        Add<Camera>(Obj("Main Camera", controller.transform, 0, 0, 0)).transform.localRotation = Quaternion.Euler(45, 0, 0);
        lm.levels = new[] { Marker(1, -20, "Storm the fort's outer wall."), Marker(2, 20, "Take the keep.") };

        var canvas = Obj("Canvas", null, 0, 0, 0);
        Add<Canvas>(canvas);
        var panel = lm.levelInterface = Obj("Level Panel", canvas.transform, 0, 0, 0);
        lm.imageUI = Add<Image>(Obj("Level Image", panel.transform, 0, 0, 0)).gameObject;
        lm.descriptionUI = Add<Text>(Obj("Level Description", panel.transform, 0, 0, 0)).gameObject;
        lm.playButtonUI = Button(panel, "Play", lm, "PlayLevel");
        lm.previousButtonUI = Button(panel, "Prev", lm, "PreviousLevel");
        lm.nextButtonUI = Button(panel, "Next", lm, "NextLevel");
        Menus(canvas, "QuitGame", () => ctl);

        Sound("Music", true);
        var sheet = Obj("Sprite Sheet", null, 0, 0, -60);
        Add<Sheet_Tree>(sheet, t => t.spacing = 2);
        for (int i = 1; i <= 3; i++) Obj("Character " + i, sheet.transform, 0, 0, 0);
        Add<MyWater>(Obj("Water", null, 0, 0, 60));
    }

    static Level Marker(int n, float x, string description)
    {
        var g = Obj("Level " + n, null, x, 1, 20);
        Box<Collider>(g, 4, 2, 4);
        Add<MeshRenderer>(g);
        // Level, as the roaming controller keeps it; its camera child carries the pitch.
        Obj("Viewpoint", g.transform, 0, 14, -14);
        return Add<Level>(g, l =>
        {
            l.level = n; l.sprite = new Sprite { name = "Level " + n + " image" }; l.description = description;
            l.completedMat = Mat("Completed", Color.green); l.playableMat = Mat("Playable", Color.yellow); l.unplayableMat = Mat("Locked", Color.red);
        });
    }

    // Layers: 0 ground and structures, 2 vision triggers, 8 friendly shot, 9 player unit,
    // 10 rubble, 12 enemy shot, 13 enemy unit.
    const int Ground0 = 1 << 0, PlayerUnits = 1 << 9, EnemyUnits = 1 << 13;

    class Prefabs { public GameObject projectile, marker, hitParticle, hitSound; }

    // Scenes 1 and 2: a battle at the fort; level 2 has its fort further in. Prefabs wait under an
    // inactive holder.
    public static void Level(int level)
    {
        float fort = level == 1 ? 10 : 20;
        Ground();
        Add<RubbleManager>(Obj("Rubble", null, 0, 0, 0));
        var p = new Prefabs();
        var holder = Obj("Prefabs", null, 0, -50, 0);
        holder.SetActive(false);
        p.projectile = Obj("Projectile", holder.transform, 0, 0, 0);
        Add<Rigidbody>(p.projectile, r => r.mass = 0.1f);
        Box<Collider>(p.projectile, 0.2f, 0.2f, 0.2f);
        var trail = Obj("Trail", p.projectile.transform, 0, 0, 0);
        Add<TrailRenderer>(trail);
        Add<Projectile>(p.projectile, x => { x.damage = 5; x.trail = trail; x.friendlyTrail = Mat("Friendly Trail", Color.green); x.enemyTrail = Mat("Enemy Trail", Color.red); });
        p.marker = Obj("Landing Marker", holder.transform, 0, 0, 0);
        Add<MeshRenderer>(p.marker);
        p.hitParticle = Obj("Hit Particle", holder.transform, 0, 0, 0);
        Add<ParticleSystem>(p.hitParticle);
        p.hitSound = Obj("Hit Sound", holder.transform, 0, 0, 0);
        Add<AudioSource>(p.hitSound);
        var explosion = Obj("Explosion", holder.transform, 0, 0, 0);
        Add<ParticleSystem>(explosion);
        Add<ParticleSystem>(Obj("Sparks", explosion.transform, 0, 0, 0));
        Add<ParticleSystemMultiplier>(explosion, m => m.multiplier = 0.8f);
        Add<ExplosionPhysicsForce>(explosion);
        var recruit = Soldier("Recruit", holder, 0, 1, 0, Unit.Standing.Friendly, Weapon.WeaponType.Range, p, false, false).gameObject;

        // The player's view looks along -forward, so the player is turned to face the fort.
        var player = Obj("Player", null, 0, 0, -30);
        player.transform.localRotation = Quaternion.Euler(0, 180, 0);
        var arm = Obj("Camera Arm", player.transform, 0, 15, 15);
        arm.transform.LookAt(player.transform.position);
        var cam = Obj("Main Camera", arm.transform, 0, 0, 0);
        Add<Camera>(cam);
        Add<EZCameraShake.CameraShaker>(cam);
        var pl = Add<Player>(player, x =>
        {
            x.camSmoothing = 0.1f; x.zoomSensitivity = 2; x.rotationSensitivity = 0.3f; x.panSensitivity = 0.01f;
            x.maxZoom = 40; x.minZoom = 5; x.pointerMask = Ground0 | EnemyUnits; x.unitToRegen = recruit;
        });

        var units = Obj("Player Units", null, 0, 0, -30);
        for (int i = 0; i < 3; i++) Soldier("Soldier " + (i + 1), units, -2 + 2 * i, 1, 0, Unit.Standing.Friendly, Weapon.WeaponType.Range, p, i == 0, false);

        var enemies = Obj("Enemy Units", null, 0, 0, 0);
        var patrol = Obj("Patrol Squad", enemies.transform, 0, 0, 0);
        var points = Obj("Patrol Points", null, 0, 0, 0);
        Add<Squad>(patrol, sq =>
        {
            sq.patrolling = true;
            sq.patrolPoints = new[] { Obj("Point 1", points.transform, -15, 1, fort - 6).transform, Obj("Point 2", points.transform, 15, 1, fort - 6).transform, Obj("Point 3", points.transform, 0, 1, fort + 8).transform };
        });
        Vision(Soldier("Patroller 1", patrol, -15, 1, fort - 6, Unit.Standing.Enemy, Weapon.WeaponType.Range, p, false, false));
        Soldier("Patroller 2", patrol, -17, 1, fort - 6, Unit.Standing.Enemy, Weapon.WeaponType.Range, p, false, false);
        var guard = Obj("Guard Squad", enemies.transform, 0, 0, 0);
        Add<Squad>(guard, sq => sq.patrolPoints = new Transform[0]);
        Vision(Soldier("Guard", guard, 0, 1, fort + 6, Unit.Standing.Enemy, Weapon.WeaponType.Melee, p, false, false));
        Soldier("Archer", guard, 8, 5, fort + 6, Unit.Standing.Enemy, Weapon.WeaponType.Range, p, false, true);

        Soldier("Villager", Obj("Neutral Units", null, 0, 0, 0), 12, 1, -20, Unit.Standing.Neutral, Weapon.WeaponType.Melee, p, false, false);

        var wallSound = Obj("Wall Sound", null, 0, 4, fort);
        Add<AudioSource>(wallSound);
        var pillars = new[] { Block("Pillar L", -5, 1, fort, 1, 2, 1, 5, p), Block("Pillar R", 5, 1, fort, 1, 2, 1, 5, p) };
        var wall = Block("Wall", 0, 4, fort, 12, 4, 1, 100, p);
        wall.foundations = pillars; wall.destroyThreshold = 1; wall.structure = true; wall.size = 12; wall.destroySound = wallSound; wall.mass = 20;
        Add<NavMeshObstacle>(wall.gameObject, o => o.carving = true);
        Block("Tower", 8, 2, fort + 6, 3, 4, 3, 10, p);
        for (int i = 0; i < 12; i++) Block("Bush " + (i + 1), -12 + 2 * (i % 4), 0.5f, -12 + 2 * (i / 4), 1, 1, 1, 0, p);
        var barrel = Block("Barrel", -4, 0.5f, -6, 1, 1, 1, 0, p);
        barrel.hitParticle = explosion;
        Add<Explosive>(barrel.gameObject, e => { e.damage = 20; e.radius = 8; });
        var fire = Obj("Fire", null, -8, 0, fort + 4);
        Add<ExtinguishableParticleSystem>(fire);
        Add<ParticleSystem>(Obj("Flames", fire.transform, 0, 0, 0));
        Add<FireLight>(Add<Light>(Obj("Fire Light", fire.transform, 0, 1, 0)).gameObject);
        var smoke = Obj("Smoke", null, -8, 2, fort + 4);
        Add<AudioSource>(smoke);
        Add<SmokeParticles>(smoke, m => m.extinguishSounds = new[] { new AudioClip { name = "Hiss 1" }, new AudioClip { name = "Hiss 2" }, new AudioClip { name = "Hiss 3" } });

        var canvas = Obj("Canvas", null, 0, 0, 0);
        Add<Canvas>(canvas);
        var text = Add<Text>(Obj("Status Text", canvas.transform, 0, 0, 0));
        Add<UnitRegenSlider>(Add<Slider>(Obj("Regen Slider", canvas.transform, 0, 0, 0)).gameObject);
        var manager = Obj("Level Manager", null, 0, 0, 0);
        Menus(canvas, "Quitlevel", () => level == 1 ? (MonoBehaviour)Add<LevelManager_Level_1>(manager, m => m.text = text) : Add<LevelManager_Level_2>(manager, m => m.text = text));
        Sound("Music", true);
        Sound("Battle Sound", false);
        pl.changeArcSound = Add<AudioSource>(Obj("Change Arc Sound", null, 0, 0, 0));
        pl.alertSound = Add<AudioSource>(Obj("Alert Sound", null, 0, 0, 0));

    }

    // A destructible block; structures and bushes alike.
    static GameObj Block(string name, float x, float y, float z, float sx, float sy, float sz, int health, Prefabs p)
    {
        var g = Obj(name, null, x, y, z);
        Box<Collider>(g, sx, sy, sz);
        Add<MeshRenderer>(g);
        return Add<GameObj>(g, o => { o.health = health; o.damageable = true; o.mass = sx * sy * sz; o.foundations = new GameObj[0]; o.pitchRange = 0.2f; o.hitParticle = p.hitParticle; o.hitSound = p.hitSound; });
    }

    static Unit Soldier(string name, GameObject squad, float x, float y, float z, Unit.Standing standing, Weapon.WeaponType type, Prefabs p, bool commander, bool mounted)
    {
        bool melee = type == Weapon.WeaponType.Melee, friendly = standing == Unit.Standing.Friendly;
        var g = Obj(name, squad.transform, x, y, z, friendly ? 9 : 13);
        var u = Add<Unit>(g, o =>
        {
            o.standing = standing; o.isCommander = commander; o.mounted = mounted; o.moveSpeed = 6;
            o.minAttackDistance = melee ? 0 : 6; o.maxAttackDistance = melee ? 3 : 20;
            o.health = 15; o.damageable = true; o.mass = 1; o.pitchRange = 0.2f; o.foundations = new GameObj[0];
            o.hitParticle = p.hitParticle; o.hitSound = p.hitSound;
        });
        Box<CharacterController>(g, 1, 2, 1);
        Add<NavMeshAgent>(g, a => { a.speed = 6; a.stoppingDistance = melee ? 2.6f : 0; });
        var soldier = Obj("soldier", g.transform, 0, 0, 0);
        Add<Animator>(soldier);
        Obj("armature", soldier.transform, 0, 0, 0);
        Add<SkinnedMeshRenderer>(Obj("body", soldier.transform, 0, 0, 0));
        var w = Obj("Weapon", g.transform, 0, 0, 0);
        Add<LineRenderer>(w);
        Obj("firePos", w.transform, 0, 0.5f, 0.8f);
        u.weapon = Add<Weapon>(w, o =>
        {
            o.weaponType = type; o.damage = 5; o.projectile = p.projectile; o.projector = p.marker; o.reloadTime = friendly ? 30 : 50; o.velocity = friendly ? 20 : 15; o.inacuracy = 0.02f;
            o.friendlyMask = Ground0 | EnemyUnits; o.enemyMask = Ground0 | PlayerUnits; o.meleeAttackRange = 4; o.attackArc = 30; o.weaponUser = u;
        });
        return u;
    }

    static void Vision(Unit u)
    {
        var v = Obj("Vision", u.transform, 0, 0, 0, 2);
        Box<Collider>(v, 24, 6, 24, true);
        Add<Vision>(v);
    }
}
