using System.IO;
using System.Linq;
using TordeRel;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Physics tests: each builds a road on a loaded level, presses Simulate and checks joints, links
/// and vehicles after set amounts of Host time.
/// </summary>
public class SimulationTests
{
    /// <summary>
    /// The leftmost anchor of the roads built below; its joint must not move under load.
    /// </summary>
    static readonly Vector2 left = new Vector2(-4f, 0f);

    /// <summary>
    /// Chains the given x positions on y 0 into links: n points give n - 1 links, so -4, -2, 0, 2,
    /// 4 makes four links of length 2. Fewer than two points add nothing.
    /// </summary>
    static void Road(BridgeController bridge, BridgeLinkType type, params float[] xs)
    {
        for (int i = 1; i < xs.Length; i++)
        {
            bridge.AddLink(type, new Vector2(xs[i - 1], 0f), new Vector2(xs[i], 0f), BuildTrackMode.Track, false, true, false);
        }
    }

    /// <summary>
    /// Both buttons are registered before the press because later steps press EditButton on the
    /// same level.
    /// </summary>
    static Ingame Simulated(BridgeLevel l)
    {
        l.Button("SimulateButton", -3f);
        l.Button("EditButton", 3f);
        l.Press("SimulateButton");
        return l.ingame;
    }

    [Fact]
    public void SimulatePressLetsTheRoadSagUntilItsLinksBreakAndFall()
    {
        Host.Reset();
        var l = BridgeLevel.Load();
        Road(l.bridge, BridgeLinkType.Wood, -4f, -2f, 0f, 2f, 4f);
        var middle = l.bridge.GetJointAt(new Vector2(0f, 0f));
        // Taken before simulating, so the checks below watch these same link objects.
        var links = Object.FindObjectsOfType(typeof(BridgeLink)).Cast<BridgeLink>().ToArray();

        Assert.Equal(Ingame.State.Simulate, Simulated(l).currentState);
        Assert.True(l.bridge.isSimulationRunning);
        Host.RunSeconds(0.1f);
        Assert.True(middle.GetCurrentPos().y < -0.01f);
        // Under its own weight every link already carries some stress after 0.1 s.
        Assert.All(links, link => Assert.True(link.GetBreakFactor() > 0f));
        Assert.Equal(new Vector2(-4f, 0f), l.bridge.GetJointAt(left).GetCurrentPos()); // anchors stay

        // a wooden road over 8 units cannot hold itself
        BridgeLink broken = null;
        // At most 150 steps of 0.02 s, three seconds in all, stopping at the first broken link.
        for (int step = 0; step < 150 && broken == null; step++)
        {
            Host.RunSeconds(0.02f);
            broken = links.FirstOrDefault(link => link.IsBroken());
        }
        Assert.NotNull(broken);
        // The bridge's counter must agree with the links that report themselves broken.
        Assert.Equal(links.Count(link => link.IsBroken()), l.bridge.brokenLinkCount);
        float y = broken.transform.position.y;
        // A broken link is no longer held: within 0.3 s it drops by more than 0.1.
        Host.RunSeconds(0.3f);
        Assert.True(broken.transform.position.y < y - 0.1f);
    }

    [Fact]
    public void ABracedSteelTrussHoldsATruckThatLowersItsJointsAndShowsItsStressColour()
    {
        // Both entries start at 0, the build height, so only drops below the deck are recorded:
        // index 0 for the weightless car, 1 for a car of mass 3.
        var lowest = new float[2];
        for (int i = 0; i < 2; i++)
        {
            // Only the ends at -3 and 3 are anchored, so the deck relies on the truss.
            var l = CarLevel(3f * i, -3f, 3f); // first weighing nothing, as on the empty bridge
            Road(l.bridge, BridgeLinkType.Steel, -3f, -1f, 1f, 3f);
            for (int k = 0; k < 6; k++) // a Warren truss: diagonals and the top chord
            {
                // For k 0 to 5 the diagonals zigzag between y 0 and 1: k 0 joins (-3, 0) to (-2,
                // 1), k 1 joins (-2, 1) to (-1, 0). The two top-chord links join (-2, 1), (0, 1)
                // and (2, 1).
                l.bridge.AddLink(BridgeLinkType.Steel, new Vector2(k - 3f, k % 2), new Vector2(k - 2f, 1 - k % 2), BuildTrackMode.NonTrack, false, true, false);
                if (k < 2) l.bridge.AddLink(BridgeLinkType.Steel, new Vector2(k * 2f - 2f, 1f), new Vector2(k * 2f, 1f), BuildTrackMode.NonTrack, false, true, false);
            }
            l.bridge.showStress = true;
            int accomplished = 0;
            l.level.Accomplished += id => accomplished++;

            Simulated(l);
            var joint = l.bridge.GetJointAt(new Vector2(-1f, 0f));
            // Three seconds of 0.02 s steps, enough for the car to pass the goal at x 3.
            for (int step = 0; step < 150; step++)
            {
                Host.RunSeconds(0.02f);
                lowest[i] = Mathf.Min(lowest[i], joint.GetCurrentPos().y);
            }
            Assert.Equal(0, l.bridge.brokenLinkCount);
            Assert.Equal(1, accomplished);
            // With showStress set, any link's material carries a stress factor above 0.
            var material = Object.FindObjectsOfType(typeof(BridgeLink)).Cast<BridgeLink>().First().GetComponent<Renderer>().material;
            Assert.True(material.GetFloat("_LerpFactor") > 0f);
        }
        // The heavier car must lower the joint at x -1 by more than 0.02 beyond the weightless
        // one.
        Assert.True(lowest[1] < lowest[0] - 0.02f);
    }

    [Fact]
    public void AHeavyVehicleBreaksAWeakDeckAndFallenDoesNotAccomplishTheLevel()
    {
        for (int i = 0; i < 2; i++)
        {
            // Run 0 uses a weightless car, run 1 a car of mass 3; only run 1 may break the deck.
            var l = CarLevel(3f * i, -4f, 0f, 4f); // spans of two wooden links: they hold themselves
            Road(l.bridge, BridgeLinkType.Wood, -4f, -2f, 0f, 2f, 4f);
            int accomplished = 0;
            l.level.Accomplished += id => accomplished++;

            Simulated(l);
            Host.RunSeconds(7f);
            // The car passes x 3 in both runs, so only the broken deck withholds the
            // accomplishment in run 1.
            Assert.True(BridgeController.CoordPlane(((Vehicle)Object.FindObjectOfType(typeof(Vehicle))).transform.position).x > 3f); // passed the goal
            Assert.Equal(i == 1, l.bridge.brokenLinkCount > 0);
            Assert.Equal(1 - i, accomplished);
        }
    }

    [Fact]
    public void EditPressPutsEveryLinkBackWhereItWasBuilt()
    {
        Host.Reset();
        var l = BridgeLevel.Load();
        Road(l.bridge, BridgeLinkType.Wood, -4f, -2f, 0f, 2f, 4f);
        // Snapshot of the links as built, compared after returning to edit mode.
        var built = l.Links();
        int spent = l.bridge.GetSpentMoney();

        Simulated(l);
        Host.RunSeconds(3f);
        // Simulating costs nothing: the spent money is unchanged.
        Assert.Equal(spent, l.bridge.GetSpentMoney());
        l.Press("EditButton");

        Assert.Equal(Ingame.State.Edit, l.ingame.currentState);
        Assert.False(l.bridge.isSimulationRunning);
        // Each link is compared, in order, by the sum of its two end positions.
        Assert.Equal(built.Select(k => k.posFrom + k.posTo), l.Links().Select(k => k.posFrom + k.posTo));
        // Unity removes destroyed objects at the end of a frame, so the link objects are counted
        // after one.
        Host.RunFrame();
        var links = Object.FindObjectsOfType(typeof(BridgeLink)).Cast<BridgeLink>().ToArray();
        Assert.Equal(4, links.Length);
        Assert.All(links, link => Assert.False(link.IsBroken()));
        Assert.Equal(new Vector2(0f, 0f), l.bridge.GetJointAt(new Vector2(0f, 0f)).GetCurrentPos());
        Assert.Equal(5, l.bridge.GetJointCount());
    }

    /// <summary>
    /// Built inactive so its components start only when a copy is activated, by the level or by
    /// Instantiate followed by SetActive.
    /// </summary>
    static GameObject Car()
    {
        var car = new GameObject("Car");
        car.SetActive(false);
        car.transform.rotation = Quaternion.Euler(0f, 180f, 0f); // -right is the driving direction
        car.AddComponent<Rigidbody>().useGravity = false; // the vehicle's own gravity
        var vehicle = car.AddComponent<Vehicle>();
        vehicle.Acceleration = 4f;
        vehicle.Speed = 3f;
        var wheel = new GameObject("Wheel") { tag = "VehicleWheel" };
        wheel.transform.parent = car.transform;
        wheel.transform.localPosition = Vector3.zero;
        var wheelBody = wheel.AddComponent<Rigidbody>();
        wheelBody.useGravity = false;
        var wheelComponent = wheel.AddComponent<VehicleWheel>();
        wheelComponent.Force = 40f;
        wheelComponent.Radius = 0.3f;
        wheel.AddComponent<Joint>();
        wheel.AddComponent<ConnectJointToParentRb>();
        return car;
    }

    // a level whose vehicle, a car of the given weight, starts at x -2.5 and has its goal at x 3
    static BridgeLevel CarLevel(float gameMass, params float[] anchors)
    {
        return BridgeLevel.Load(set: s =>
        {
            s.bridge.anchorPoints = anchors.Select(x => new Vector2(x, 0f)).ToArray();
            s.level.vehicles = new[] { new LevelController.LevelVehicle { vehicleId = VehicleId.Car, prefab = Car(), gameMass = gameMass } };
            s.level.vehicleStartPosition = new Vector2(-2.5f, 0.25f);
            s.level.goalPositionX = 3f;
        });
    }

    [Fact]
    public void ACarDrivesOverTheTrackAndAccomplishesTheLevelOnce()
    {
        // Anchors under every joint of the road, so the deck carries the car without breaking.
        var l = CarLevel(1f, -4f, -2f, 0f, 2f, 4f);
        Road(l.bridge, BridgeLinkType.Wood, -4f, -2f, 0f, 2f, 4f);
        int accomplished = 0;
        VehicleId vehicleId = VehicleId.None;
        l.level.Accomplished += id => { accomplished++; vehicleId = id; };

        Simulated(l);
        var car = Object.FindObjectsOfType(typeof(Vehicle)).Cast<Vehicle>().Single();
        Host.RunSeconds(1f);
        Assert.True(car.transform.position.y > -0.5f); // carried by the track
        Host.RunSeconds(6f);

        Assert.True(BridgeController.CoordPlane(car.transform.position).x > 3f);
        Assert.Equal(1, accomplished);
        Assert.Equal(VehicleId.Car, vehicleId);
        Assert.Equal(VehicleId.Car, PlayerProfile.Instance.GetMaximumVehicleId(2, 4));
        // Staying past the goal for another second must not accomplish the level again.
        Host.RunSeconds(1f);
        Assert.Equal(1, accomplished);

        l.Press("EditButton");
        // One frame lets the destroyed vehicle disappear before the check.
        Host.RunFrame();
        Assert.Empty(Object.FindObjectsOfType(typeof(Vehicle)));
    }

    [Fact]
    public void AnExplodingSleighPropelsItsVehiclesAndCountsASantaClausExplosion()
    {
        Host.Reset();
        var l = BridgeLevel.Load();
        // The template itself is named ExplosionEffect, so the count of 2 below means one more
        // object with that name beside it.
        var effect = new GameObject("ExplosionEffect");
        var sleigh = new GameObject("Sleigh");
        sleigh.SetActive(false);
        sleigh.AddComponent<Rigidbody>().useGravity = false;
        var vehicle = sleigh.AddComponent<Vehicle>();
        var explosion = sleigh.AddComponent<Explosion>();
        var santa = new GameObject("SantaClaus");
        santa.transform.parent = new GameObject("Body").transform;
        santa.transform.parent.parent = sleigh.transform;
        santa.AddComponent<ExplodeSantaClaus>().prefab = effect;
        santa.AddComponent<CountSantaClausExplosions>();
        sleigh.transform.position = BridgeController.CoordWorld(new Vector2(0f, -3f)); // in the water
        sleigh.SetActive(true);

        Host.RunSeconds(0.1f);

        Assert.True(explosion.isExploded);
        Assert.True(vehicle.isExploded);
        Assert.Equal(0f, vehicle.Acceleration);
        Assert.True(sleigh.GetComponent<Rigidbody>().velocity.y > 10f);
        Assert.Equal(2, Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Count(go => go.name.StartsWith("ExplosionEffect")));
        // Read back from the profile file, so the count must have been saved to disk.
        var profile = PersistentProfile.Deserialize(File.ReadAllBytes(Path.Combine(BridgeLevel.DataPath, PlayerProfile.profileFileName)));
        Assert.Equal(1, profile.winterworldSantaClausExplosionCount);
    }

    [Fact]
    public void AVehicleFlyingFiveGridUnitsHighCompletesItsAchievement()
    {
        Host.Reset();
        var l = BridgeLevel.Load(set: s => BridgeLevel.Make<Achievements>("Achievements"));
        // At y 4 the car is below the five-unit height; the report only comes after it is moved to
        // y 6.
        var car = Object.Instantiate(Car(), BridgeController.CoordWorld(new Vector2(0f, 4f)), Quaternion.identity);
        car.SetActive(true);
        // Cleared so only reports made during this test are compared.
        GameNetwork.Calls.Clear();
        Host.RunSeconds(0.1f);
        Assert.Empty(GameNetwork.Calls);

        car.transform.position = BridgeController.CoordWorld(new Vector2(0f, 6f));
        Host.RunSeconds(0.1f);
        Assert.Equal(new[] { "ReportProgress VehicleFlyingAtLeast5GridUnitsHigh 100" }, GameNetwork.Calls);
    }
}
