// The host's part: lays out each scene's objects as the scene would, feeds the input device one
// line a frame from standard input, runs the engine's frames and prints what a player would see.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects by hand and drives the stub engine with text lines; scene and frame
/// are the only state it keeps from one line to the next.
/// </summary>
public static class Host
{
    /// <summary>
    /// Name of the scene now laid out; Run compares it with Application.loadedLevelName after each
    /// frame, so a script's LoadLevel call leads to a rebuild.
    /// </summary>
    public static string scene;
    /// <summary>
    /// Frames run since start, never reset on a scene change.
    /// </summary>
    static int frame;

    public static void Main()
    {
        // The main menu is built before any input is read, so the first line can already click its
        // buttons.
        Load("mainmenu");
        // Each line runs to the end, scene changes included, before the next is read; the loop
        // stops at end of input.
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
    }

    // One input line: an optional count N, then what is held or done for each of N frames.
    public static void Run(string line)
    {
        // Empty entries are dropped, so repeated spaces make no empty words; an empty line gives
        // no words and still runs one frame with nothing held.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int count = 1;
        // A leading integer is the frame count and is removed, e.g. "3 W" runs three frames
        // holding W. TryParse sets count to 0 when it fails, so the else branch restores 1;
        // without it a line such as "W" would run no frame.
        if (words.Length > 0 && int.TryParse(words[0], out count)) words = words[1..];
        else count = 1;
        for (int n = 0; n < count; n++)
        {
            // Rebuilt every frame from this line's words, so a touch lasts only for the frames its
            // line runs.
            var touches = new System.Collections.Generic.List<Touch>();
            for (int i = 0; i < words.Length; i++)
            {
                // The two words after "mouse" are x and y; they still go on through the loop and
                // into Input.Set, where no KeyCode name matches them.
                if (words[i] == "mouse") Input.mousePosition = new Vector3(Number(words[i + 1]), Number(words[i + 2]));
                if (words[i] == "touch") touches.Add(new Touch { position = new Vector2(Number(words[i + 1]), Number(words[i + 2])) });
                // The click fires before the frame, on each frame of the count, and does nothing
                // when no object has that name or it has no Button.
                if (words[i] == "click") GameObject.Find(words[i + 1])?.GetComponent<Button>()?.onClick();
            }
            // Set moves the previous held set into last, so a key is down only on the first frame
            // that holds it, e.g. "2 E" after a line without E gives GetKeyDown(E) true, then
            // false.
            Input.Set(words);
            Input.touches = touches.ToArray();
            Engine.Frame();
            frame++;
            // Printed before any reload, so the line shows the frame in the scene it ran in.
            Console.WriteLine(Status());
            // The new scene is built here, and the remaining frames of the count run in it.
            if (Application.loadedLevelName != scene) Load(Application.loadedLevelName);
        }
    }

    /// <summary>
    /// Invariant culture, so "1.5" parses the same on any locale; a malformed number throws.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    public static string Status()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        // GetChild(0) is the cabin because Game creates it first under Truck; anything missing, as
        // in the menus, prints empty, and the station as a dash.
        var cabin = GameObject.FindGameObjectWithTag("Truck")?.transform.GetChild(0);
        var truck = cabin?.GetComponent<truckMove>();
        // The Vector2? casts drop z, so positions print as two numbers.
        return $"frame {frame} scene {scene} label {string.Join(" ", GUILayout.labels)} " +
            $"station {player?.GetComponent<playerMovement>().station.ToString() ?? "-"} player {(Vector2?)player?.transform.position} " +
            $"truck {(Vector2?)cabin?.position} angle {cabin?.rotation.eulerAngles.z:F1} health {truck?.truckHealth} enemies {truck?.enemyCount}";
    }

    public static void Load(string name)
    {
        // Both are set, so Run sees no change until a script loads another level.
        scene = Application.loadedLevelName = name;
        // Clearing the roots drops the whole old scene; clearing the prefabs keeps network
        // instantiation from copying an earlier game's templates.
        Engine.roots.Clear();
        PhotonNetwork.prefabs.Clear();
        // Only Photon_test builds the game; the two menus get buttons and any other name gets just
        // a returntomenu button.
        if (name == "mainmenu")
        {
            Button<run_game>();
            Button<openlevels>();
            Button<opencontrols>();
            Button<opencredits>();
        }
        else if (name == "levels")
        {
            Button<run_game>();
            Button<returntomenu>();
        }
        else if (name == "Photon_test") Game();
        else Button<returntomenu>();
    }

    static void Button<T>() where T : MonoBehaviour, new()
    {
        // Named after the script type, so "click run_game" finds it with GameObject.Find.
        var g = new GameObject(typeof(T).Name);
        // Binds the Button to this script instance's own onClick method; CreateDelegate throws if
        // T has no such method that fits Action.
        g.AddComponent<Button>().onClick = (Action)Delegate.CreateDelegate(typeof(Action), g.AddComponent<T>(), "onClick");
    }

    static GameObject Obj(string name, Transform parent, float x, float y, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        // The parent is set first because the parent setter keeps world position, and only then is
        // localPosition taken relative to it, e.g. cabin at (0, 2) under Truck at (150, 0) ends at
        // (150, 2).
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y);
        return g;
    }

    static GameObject Prefab(GameObject g)
    {
        // Out of the roots, the template is skipped by Frame, Find and physics; only its
        // Instantiate copies rejoin the scene.
        Engine.roots.Remove(g.transform);
        return g;
    }

    static Rigidbody2D Body(GameObject g, float mass, float radius)
    {
        // The circle is solid, and its radius also sets the body's turning inertia in the stub
        // physics.
        Circle(g, radius, false);
        var body = g.AddComponent<Rigidbody2D>();
        body.mass = mass;
        return body;
    }

    static void Circle(GameObject g, float radius, bool trigger)
    {
        var c = g.AddComponent<CircleCollider2D>();
        (c.radius, c.isTrigger) = (radius, trigger);
    }

    static void Trigger(GameObject g, float radius) => Circle(g, radius, true);

    static GameObject Effect(float duration)
    {
        var g = Prefab(new GameObject("effect"));
        // Frame adds 0.02 to time, so Effect(1) stays alive 50 frames and Effect(5) 250.
        g.AddComponent<ParticleSystem>().duration = duration;
        return g;
    }

    static void Game()
    {
        // Templates come first because weapons and enemies hold them; Instantiate repoints only
        // references to a copy's own parts, so these stay shared by all copies.
        var splode = Effect(1);
        splode.AddComponent<autoKill>();
        var fire = Effect(5);
        var bullet = Prefab(new GameObject("bullet"));
        var b = bullet.AddComponent<projectile>();
        (b.rb, b.splode) = (Body(bullet, 0.1f, 0.2f), splode);
        var enemyBullet = Prefab(new GameObject("enemy bullet"));
        var eb = enemyBullet.AddComponent<enemyProjectile>();
        (eb.rb, eb.splode, eb.fire) = (Body(enemyBullet, 0.1f, 0.2f), splode, fire);

        var player = Prefab(new GameObject("Player") { tag = "Player" });
        var view = player.AddComponent<PhotonView>();
        var sync = player.AddComponent<syncPlayer>();
        // This script is disabled below, so Frame neither starts nor updates it until something
        // enables it.
        var walk = player.AddComponent<playerMovement>();
        (sync.rb, sync.pv) = (Body(player, 0.0001f, 0.3f), view);
        // playerMovement shares syncPlayer's body, and a copy's fields are repointed to the copy's
        // own body.
        walk.rigidBody = sync.rb;
        (walk.enabled, walk.stations, walk.overlaps, walk.speed, walk.me) = (false, new Collider2D[6], new Collider2D[3], 0.002f, new Sprite());
        walk.sprite = Obj("sprite", player.transform, 0, 0);
        walk.sprite.AddComponent<SpriteRenderer>();
        // The key is the name PhotonNetwork.Instantiate must be given to copy this template.
        PhotonNetwork.prefabs["Player"] = player;

        var enemy = Prefab(new GameObject("testEnemy") { tag = "Enemy" });
        // The buzzer is likewise set disabled below.
        var buzzer = enemy.AddComponent<BuzzerScript>();
        (buzzer.body, buzzer.n, buzzer.enemyBullet, buzzer.splode) = (Body(enemy, 1, 0.5f), enemy.AddComponent<PhotonView>(), enemyBullet, splode);
        (buzzer.enabled, buzzer.maxV, buzzer.fireRate) = (false, 12, 10);
        PhotonNetwork.prefabs["testEnemy"] = enemy;

        Obj("Net", null, 0, 0).AddComponent<netJs>();
        var cam = Obj("Main Camera", null, 150, 0, "MainCamera");
        // Obj leaves z at 0, so the camera's z of -10 is set afterwards.
        cam.transform.localPosition = new Vector3(150, 0, -10);
        cam.AddComponent<Camera>().orthographicSize = 10;
        cam.AddComponent<cameraMovement>();
        Obj("pad", cam.transform, 0, 0).AddComponent<touchpad>();
        Obj("knob", cam.transform, 0, 0);
        Obj("green button", cam.transform, 0, 0);
        Obj("red button", cam.transform, 0, 0);
        var healthbar = Obj("health bar", cam.transform, 0, 0);
        healthbar.AddComponent<SpriteRenderer>();

        var truck = Obj("Truck", null, 150, 0, "Truck").transform;
        var cabin = Obj("cabin", truck, 0, 2, "truckPart");
        var cabinBody = Body(cabin, 10, 1.5f);
        var engine = cabin.AddComponent<truckMove>();
        (engine.rigidBody, engine.photonView, engine.healthbar) = (cabinBody, cabin.AddComponent<PhotonView>(), healthbar);
        (engine.engine, engine.leftWheel, engine.rightWheel, engine.smoothing, engine.turnRange) = (50, 1, 1, 0.1f, 30);
        // The seats have no body of their own, so attachedRigidbody gives the cabin's and physics
        // never pairs them with the cabin's circle.
        Trigger(Obj("driving seat", cabin.transform, 0, 0.6f), 0.3f);
        Trigger(Obj("overview seat", cabin.transform, 0, -0.6f), 0.3f);
        Overlap(cabin.transform, "cabinOverlap");
        Obj("mouse turret", cabin.transform, 0, 1).AddComponent<externturret>().Bullet = bullet;
        var left = Part(truck, "left", -1.5f, 180, 90, 270, bullet);
        var right = Part(truck, "right", 1.5f, 0, 270, 90, bullet);
        var synchronize = cabin.AddComponent<truckSynchronize>();
        synchronize.eng = engine;
        // rbs and transforms list cabin, left and right in the same order, so index i matches
        // across both.
        synchronize.rbs = new[] { cabinBody, left.GetComponent<Rigidbody2D>(), right.GetComponent<Rigidbody2D>() };
        synchronize.transforms = new[] { cabin.transform, left, right };
        cabin.AddComponent<WinCondition>();

        Trigger(Obj("finish", null, 150, 300, "Finish"), 3);
        var tile = Prefab(new GameObject("background"));
        tile.AddComponent<followCamera>();
        Obj("background", null, 150, 0).AddComponent<followCamera>().bkg = tile;
        var ship = Obj("ship", null, 170, 20);
        // The ship takes the cabin as its player target.
        var ai = ship.AddComponent<BasicAIMovement>();
        (ai.player, ai.body, ai.maxV, ai.relativeXOffset) = (cabin, ship.AddComponent<Rigidbody2D>(), 5, 8);
    }

    // A side part: two turrets (the front one first) and then its overlap area.
    static Transform Part(Transform truck, string name, float x, float angle, float min, float max, GameObject bullet)
    {
        // Each side part sits 1.5 below the truck's origin and 1.5 to its side, e.g. left at
        // (148.5, -1.5) in the world.
        var part = Obj(name, truck, x, -1.5f, "truckPart");
        var body = Body(part, 10, 1.5f);
        foreach (var y in new[] { 0.6f, -0.6f })
        {
            // Turret x is x * 0.55 in the part's frame, e.g. -0.825 on the left; the angle is set
            // locally, 180 on the left and 0 on the right.
            var turret = Obj("turret", part.transform, x * 0.55f, y);
            turret.transform.localRotation = Quaternion.Euler(0, 0, angle);
            Trigger(turret, 0.3f);
            turret.AddComponent<PhotonView>();
            // Each turret is given the part's body, not one of its own.
            var t = turret.AddComponent<turretMove>();
            (t.Bullet, t.rb, t.speed, t.shots, t.spread, t.min_angle, t.max_angle) = (bullet, body, 10, 3, 5, min, max);
        }
        Overlap(part.transform, name + "Overlap");
        return part.transform;
    }

    static void Overlap(Transform part, string name)
    {
        var overlap = Obj(name, part, 0, 0);
        // The 2.2 trigger reaches past the part's 1.5 body circle.
        Trigger(overlap, 2.2f);
        overlap.AddComponent<playerFriction>().rigidBody = part.GetComponent<Rigidbody2D>();
    }
}
