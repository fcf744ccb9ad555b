// Stands in for the Standard Assets water (Water4: WaterQuality, WaterBase, GerstnerDisplace); it keeps the settings,
// the water is not drawn.
using UnityEngine;

public enum WaterQuality
{
    Low = 0,
    Medium = 1,
    High = 2
}

public class WaterBase : MonoBehaviour
{
    public WaterQuality waterQuality = WaterQuality.High;
    public bool edgeBlend = true;
}

/// The wave displacement of the water's vertices (not simulated).
public class GerstnerDisplace : MonoBehaviour
{
}
