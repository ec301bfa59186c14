/*
 * Checks that a serialized player, truck, wheel and turret state rebuilds a second copy, and
 * checks the rules for taking stations, turret arcs and touch input. Copies are made with
 * Object.Instantiate and marked as not locally owned, and Written carries each sender's output to
 * them.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static GameTests;

// Network state passing between two copies, and the rules the game rests on.
public class RuleTests
{
    /// <summary>
    /// Creates a stream in writing mode and lets the sender fill it, then switches it to reading,
    /// so the receiver reads the same values back in the same order.
    /// </summary>
    static PhotonStream Written(System.Action<PhotonStream> write)
    {
        var stream = new PhotonStream(true);
        write(stream);
        stream.isWriting = false;
        return stream;
    }

    [Fact]
    public void EachSerializedViewIsReadBackByTheOtherCopy()
    {
        Play();
        Host.Run("10 W");
        var (local, turret) = (Player, Walk.stations[2].GetComponent<turretMove>());
        var player = local.GetComponent<syncPlayer>();
        var remote = ((GameObject)Object.Instantiate(local, Vector3.zero, Quaternion.identity)).GetComponent<syncPlayer>();
        (remote.pv.isMine, remote.GetComponent<playerMovement>().enabled) = (false, false);
        remote.OnPhotonSerializeView(Written(s => player.OnPhotonSerializeView(s, null)), null);
        Assert.Same(player.pa, remote.transform.parent);
        var target = remote.targetPos;
        // The received target is an offset in the parent's frame, so the parent's position plus
        // the rotated target equals the local player's world position.
        Assert.Equal(0, (player.pa.position + player.pa.rotation * target - local.transform.position).magnitude, 3);
        float before = (remote.transform.localPosition - target).magnitude;
        Host.Run("");
        // Each frame closes 10% of the remaining gap; a gap of 1.0 becomes 0.9.
        Assert.Equal(0.9f * before, (remote.transform.localPosition - target).magnitude, 2);
        Host.Run("E");
        Host.Run("20 D");
        var truck = GameObject.Find("Truck").transform;
        var copy = ((GameObject)Object.Instantiate(truck.gameObject, new Vector3(0, -50), Quaternion.identity)).transform;
        var sync = Cabin.GetComponent<truckSynchronize>();
        // The truck copy is placed at y -50, and reading the stream moves its cabin onto the
        // original's position and velocity.
        copy.GetChild(0).GetComponent<truckSynchronize>().OnPhotonSerializeView(Written(s => sync.OnPhotonSerializeView(s, null)), null);
        Assert.Equal(0, (Cabin.position - copy.GetChild(0).position).magnitude, 3);
        Assert.Equal(Cabin.GetComponent<Rigidbody2D>().velocity, copy.GetChild(0).GetComponent<Rigidbody2D>().velocity);
        var engine = copy.GetChild(0).GetComponent<truckMove>();
        engine.OnPhotonSerializeView(Written(s => Truck.OnPhotonSerializeView(s, null)), null);
        Assert.Equal((Truck.wheelSpin, Truck.wheelAngle), (engine.wheelSpin, engine.wheelAngle));
        turret.transform.localRotation = Quaternion.Euler(0, 0, 30);
        var turretCopy = copy.GetChild(2).GetChild(0).GetComponent<turretMove>();
        turretCopy.OnPhotonSerializeView(Written(s => turret.OnPhotonSerializeView(s, null)), null);
        Assert.Equal(30, turretCopy.transform.localRotation.eulerAngles.z, 3);
    }

    [Fact]
    public void AnOccupiedStationIsNotTaken()
    {
        Play();
        Truck.isOccupied = true;
        Host.Run("E");
        Assert.Equal(-1, Walk.station);
        var turret = Walk.stations[3].GetComponent<turretMove>();
        turret.isOccupied = true;
        Player.transform.position = turret.transform.position;
        // One frame passes between moving the player and pressing E, and E still leaves the
        // occupied turret untaken.
        Host.Run("");
        Host.Run("E");
        Assert.Equal(-1, Walk.station);
        // Touching two free turrets at once takes the first, and the other stays free.
        turret.isOccupied = false;
        ((CircleCollider2D)Walk.stations[2]).radius = ((CircleCollider2D)Walk.stations[4]).radius = 0.6f;
        Player.transform.position = (Walk.stations[2].transform.position + Walk.stations[4].transform.position) / 2;
        Host.Run("");
        Host.Run("E");
        // Both circles are enlarged to a radius of 0.6 around the midpoint, and E takes station 2
        // while station 4 stays free.
        Assert.Equal(2, Walk.station);
        Assert.False(Walk.stations[4].GetComponent<turretMove>().isOccupied);
    }

    [Fact]
    public void TurretsStayWithinTheirArcs()
    {
        Play();
        // The right turret's arc runs from 270 through 0 to 90, the left one's from 90 to 270.
        foreach (var (station, aim) in new[] { (2, new Vector2(-1, -0.3f)), (3, new Vector2(1, -0.3f)) })
        {
            var turret = Walk.stations[station].GetComponent<turretMove>();
            // 120 calls with an aim outside each arc push both turrets to its edge, which is 270
            // for both of them.
            for (int i = 0; i < 120; i++) turret.move(aim, false);
            Assert.Equal(270, turret.transform.localRotation.eulerAngles.z, 2);
        }
    }

    [Fact]
    public void TouchesOffThePadPressTheButtonsAndOnItSteer()
    {
        Play();
        Vector3 Screen(Transform t) => Camera.main.WorldToScreenPoint(t.position);
        var green = Screen(Walk.greenBttn);
        // A touch 20 pixels off the green button still takes station 0, and one 20 pixels below
        // red leaves it.
        Host.Run($"touch {green.x + 20} {green.y}");
        Assert.Equal(0, Walk.station);
        var red = Screen(Walk.redBttn);
        Host.Run($"touch {red.x} {red.y - 20}");
        Assert.Equal(-1, Walk.station);
        var pad = Screen(Walk.pad);
        float x = Player.transform.position.x;
        // A touch 100 pixels right of the pad's centre walks the player right without taking a
        // station.
        Host.Run($"10 touch {pad.x + 100} {pad.y}");
        Assert.True(Player.transform.position.x > x + 0.1f);
        Assert.Equal(-1, Walk.station);
    }
}
