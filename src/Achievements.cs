using UnityEngine;

/// <summary>
/// The game's achievements, reported to the game network.
/// </summary>
[AddComponentMenu("TordeRel/Bridge/Profile/Achievements")]
public class Achievements : SingletonMonoBehaviour<Achievements>
{
    public Achievement VehicleFlyingAtLeast5GridUnitsHigh = new Achievement { id = "VehicleFlyingAtLeast5GridUnitsHigh" };
    public Achievement EmptyLevelSimulated = new Achievement { id = "EmptyLevelSimulated" };
}
