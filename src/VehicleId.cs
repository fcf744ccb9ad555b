/// <summary>
/// The vehicles that drive over a bridge, in the order a level is cleared with them.
/// </summary>
public enum VehicleId
{
    None,
    Car,
    Truck,
    Juggernaut,
}
