/*
 * Plays the game scene by scene through the Host and Engine harness, one scenario per fact. Play
 * loads the scene and runs its opening frames. Each test then feeds Host.Run command strings, such
 * as a count, key names, mouse or touch coordinates, and asserts on the live objects. The static
 * lookups Player, Walk, Cabin and Truck search the current scene on every access, and RuleTests
 * reuses them through a static import. Several tests clear an isMine flag so that the copy under
 * test behaves as one another client owns, which checks that only the owning copy applies damage.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// What players do, one test each, played on the example's "Photon_test" scene.
public class GameTests
{
    /// <summary>
    /// Each of these is an expression-bodied property, so it searches the scene again on every
    /// access and always finds the objects of the most recent Host.Load.
    /// </summary>
    internal static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    internal static playerMovement Walk => Player.GetComponent<playerMovement>();
    /// <summary>
    /// The cabin is the first child of the object named Truck, and its truckMove is read as the
    /// truck's state.
    /// </summary>
    internal static Transform Cabin => GameObject.Find("Truck").transform.GetChild(0);
    internal static truckMove Truck => Cabin.GetComponent<truckMove>();

    // Loads the game and runs its first frames: connected, the player set on the driving seat.
    internal static void Play()
    {
        Host.Load("Photon_test");
        Host.Run("2");
    }

    /// <summary>
    /// Instantiate returns an Object here, so the result is cast back to GameObject for comparison
    /// against Engine.All.
    /// </summary>
    internal static GameObject Spawn(GameObject prefab, Vector3 at) => (GameObject)Object.Instantiate(prefab, at, Quaternion.identity);

    [Fact]
    public void ConnectingJoinsARoomWithTheLocalPlayerEnabled()
    {
        Host.Load("Photon_test");
        // An empty command is used across these tests to advance a single step with no input.
        Host.Run("");
        Assert.Equal("0.1", PhotonNetwork.gameVersion);
        // Single also fails if any other label is drawn, so exactly one GUI label must be shown
        // after joining.
        Assert.Equal("Joined", GUILayout.labels.Single());
        Assert.True(Walk.enabled);
    }

    [Fact]
    public void WalkingMovesThePlayerAndTheCameraFollows()
    {
        Play();
        // Before any input, the player stands exactly on station 0, which Play's comment calls the
        // driving seat.
        Assert.Equal(Walk.stations[0].transform.position, Player.transform.position);
        Host.Run("10 W");
        Assert.True(Player.transform.position.y > Walk.stations[0].transform.position.y + 0.1f);
        // Holding W puts the knob one unit above the pad's centre, and the pad's width tracks
        // twice the camera's orthographic size.
        Assert.Equal(1, (Walk.knob.position - Walk.pad.position).y, 3);
        Assert.Equal(Camera.main.orthographicSize * 2, Walk.pad.localScale.x, 3);
        Assert.True(Camera.main.orthographicSize < 10.01f);
    }

    [Fact]
    public void ETakesATouchedStationAndRLeavesIt()
    {
        Play();
        Host.Run("E");
        Assert.Equal(0, Walk.station);
        Assert.True(Truck.isOccupied);
        Host.Run("R");
        Assert.Equal(-1, Walk.station);
        Assert.False(Truck.isOccupied);
    }

    [Fact]
    public void DrivingPushesTheCabinForwardAndQPushes()
    {
        Play();
        Host.Run("E");
        Host.Run("30 W");
        // After 30 frames of W on the driving station, the wheel spin exceeds 0.9 and the cabin
        // has climbed past y 2.5.
        Assert.True(Truck.wheelSpin > 0.9f);
        Assert.True(Cabin.position.y > 2.5f);
        float speed = Cabin.GetComponent<Rigidbody2D>().velocity.magnitude;
        // The extra empty run lets the push from Q take effect before the velocity is compared
        // against the saved speed.
        Host.Run("Q");
        Host.Run("");
        Assert.True(Cabin.GetComponent<Rigidbody2D>().velocity.magnitude > speed + 50);
    }

    [Fact]
    public void AMannedTurretTurnsAndFiresItsShots()
    {
        Play();
        var turret = Walk.stations[2].GetComponent<turretMove>();
        Player.transform.position = turret.transform.position;
        // The player is placed on turret station 2, so E takes it, and the held W then turns it
        // past 20 degrees.
        Host.Run("12 E W");
        Assert.Equal(2, Walk.station);
        Assert.True(turret.transform.localRotation.eulerAngles.z > 20);
        // Every shot the turret counts must still exist as a projectile, so the two counts match.
        Assert.Equal(turret.shots, Engine.Components<projectile>().Count());
    }

    [Fact]
    public void ABulletHittingAnEnemyTakesTenHealthAndDeadEnemiesAreCounted()
    {
        Play();
        Host.Run("B");
        var enemy = Engine.Components<BuzzerScript>().Single();
        var prefab = Walk.stations[2].GetComponent<turretMove>().Bullet;
        var bullet = Spawn(prefab, enemy.transform.position);
        Host.Run("");
        // From 100, a single hit leaves 90, and exactly one autoKill object appears while the
        // bullet itself is removed.
        Assert.Equal(90, enemy.health);
        Assert.Single(Engine.Components<autoKill>());
        Assert.DoesNotContain(bullet, Engine.All());
        // Another client's copy of the enemy is hit by this client's copy of the bullet.
        enemy.n.isMine = false;
        Spawn(prefab, enemy.transform.position);
        Host.Run("");
        // Once the enemy is not locally owned, the second bullet leaves its health at 90.
        Assert.Equal(90, enemy.health);
        Host.Run("P");
        Assert.Equal(0, Truck.enemyCount);
        Assert.Empty(Engine.Components<BuzzerScript>());
        // A bullet far from every target is still present after 99 frames and gone one frame
        // later.
        bullet = Spawn(prefab, new Vector3(0, 100));
        Host.Run("99");
        Assert.Contains(bullet, Engine.All());
        Host.Run("");
        Assert.DoesNotContain(bullet, Engine.All());
    }

    [Fact]
    public void BAndTheCountdownSpawnEnemiesBehindTheTruck()
    {
        Play();
        Host.Run("B");
        var enemy = Engine.Components<BuzzerScript>().Single();
        Assert.True(enemy.enabled);
        // The enemy appears 30 units behind the cabin, measured along the cabin's up axis.
        Assert.Equal(Cabin.position - Cabin.up * 30, enemy.transform.position);
        Truck.spawn = 4;
        Host.Run("");
        Assert.Equal(2, Truck.enemyCount);
        // Forcing spawn to 4 makes the countdown fire within the next frame, which adds a second
        // enemy and resets the countdown to 4000.
        Assert.Equal(4000, Truck.spawn);
    }

    [Fact]
    public void ASpawnedEnemyClosesInAndFiresAtTheTruck()
    {
        Play();
        Host.Run("B");
        Host.Run("");
        var buzzer = Engine.Components<BuzzerScript>().Single();
        var enemy = buzzer.transform;
        // A hold point within firing range; Start draws one at random, some out of range.
        (buzzer.relativeXOffset, buzzer.relativeYOffset, buzzer.n.isMine) = (8, -5, false);
        Host.Run("400");
        // Not owned locally, the enemy closes to within 15 units but deals no damage; once owned,
        // it lowers truck health.
        Assert.True((enemy.position - Cabin.position).magnitude < 15);
        Assert.Equal(100, Truck.truckHealth);
        buzzer.n.isMine = true;
        Host.Run("100");
        Assert.True(Truck.truckHealth < 100);
        // Past the left edge it is put back at (117, -5) and flies on from there.
        enemy.position = new Vector3(110, 0);
        Host.Run("200");
        Assert.True(enemy.position.x > 120);
    }

    [Fact]
    public void AnEnemyBulletOnATruckPartTakesOneHealthAndTheBarShows()
    {
        Play();
        var prefab = PhotonNetwork.prefabs["testEnemy"].GetComponent<BuzzerScript>().enemyBullet;
        // Child 1 of Truck is a truck part other than the cabin, and hitting it still costs the
        // shared truck health one point.
        Spawn(prefab, GameObject.Find("Truck").transform.GetChild(1).position);
        Host.Run("");
        Assert.Equal(99, Truck.truckHealth);
        Assert.Single(Engine.Components<autoKill>());
        // Another client owns the truck: its own copy of the bullet sends the damage.
        Cabin.GetComponent<PhotonView>().isMine = false;
        Spawn(prefab, GameObject.Find("Truck").transform.GetChild(1).position);
        Host.Run("");
        Assert.Equal(99, Truck.truckHealth);
        Truck.truckHealth = 40;
        Host.Run("20");
        var bar = Truck.healthbar;
        // At 40 of 100 health, the bar is narrower than half of orthographicSize / 7 and is tinted
        // more red than green.
        Assert.True(bar.transform.localScale.x < 0.5f * Camera.main.orthographicSize / 7);
        Assert.True(bar.GetComponent<SpriteRenderer>().color.r > bar.GetComponent<SpriteRenderer>().color.g);
    }

    [Fact]
    public void NoHealthLeftLoadsGameOver()
    {
        Play();
        Truck.truckHealth = 0;
        Host.Run("");
        Assert.Equal("gameover", Host.scene);
        // Losing all health both loads the gameover scene and disconnects from the network.
        Assert.False(PhotonNetwork.connected);
    }

    [Fact]
    public void ReachingTheFinishLoadsWin()
    {
        Play();
        Cabin.position = GameObject.FindGameObjectWithTag("Finish").transform.position;
        Host.Run("");
        Assert.Equal("win", Host.scene);
    }

    [Fact]
    public void FrictionDragsThePlayerAndMakesThePartItsSyncParent()
    {
        Play();
        Cabin.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 5);
        Host.Run("");
        // Moving the cabin makes its overlap object the player's sync parent, and one more frame
        // of friction gives the player upward velocity.
        Assert.Equal("cabinOverlap", Player.GetComponent<syncPlayer>().pa.name);
        Host.Run("");
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.y > 0.1f);
    }

    [Fact]
    public void TheCameraPassingATileLaysTheNext()
    {
        Host.Load("Photon_test");
        Camera.main.transform.position = new Vector3(160, 0, -10);
        Host.Run("");
        // With the camera moved to x 160, a tile is laid at (180, 0) with its left flag set.
        Assert.Contains(Engine.Components<followCamera>(), tile => (Vector2)tile.transform.position == new Vector2(180, 0) && tile.left);
    }

    [Fact]
    public void AFinishedExplosionIsRemoved()
    {
        Play();
        var explosion = Spawn(PhotonNetwork.prefabs["testEnemy"].GetComponent<BuzzerScript>().splode, Vector3.zero);
        // The explosion still exists after 49 frames and is gone two frames later.
        Host.Run("49");
        Assert.Contains(explosion, Engine.All());
        Host.Run("2");
        Assert.DoesNotContain(explosion, Engine.All());
    }

    [Fact]
    public void TheMouseTurretTurnsTwoDegreesAFrameAndFiresOnFire1()
    {
        Play();
        var turret = Engine.Components<externturret>().Single().transform;
        var above = Camera.main.WorldToScreenPoint(turret.position + new Vector3(0, 5));
        float before = turret.rotation.eulerAngles.z;
        Host.Run($"mouse {above.x} {above.y}");
        // One mouse frame turns the turret by exactly 2 degrees, and 90 more frames bring it to 90
        // degrees.
        Assert.Equal(2, System.Math.Abs(Mathf.DeltaAngle(before, turret.rotation.eulerAngles.z)), 2);
        Host.Run("90");
        Assert.Equal(90, turret.rotation.eulerAngles.z, 2);
        Host.Run("Fire1");
        Assert.Single(Engine.Components<projectile>());
    }

    [Fact]
    public void TheBasicShipLogsBangInRange()
    {
        var log = new StringWriter();
        System.Console.SetOut(log);
        Play();
        Host.Run("300");
        // Stdout is restored to an auto-flushing console writer, so later tests do not write into
        // the discarded StringWriter.
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Contains("BANG", log.ToString());
    }
}
