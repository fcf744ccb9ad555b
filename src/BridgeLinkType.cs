/// <summary>
/// Material of a bridge link. The upper-case names are the spelling BridgeLink uses; they are aliases of the same values,
/// so saved bridges and hint hashes keep one value per material.
/// </summary>
public enum BridgeLinkType
{
    Wood = 0,
    Steel = 1,
    Concrete = 2,
    Cable = 3,
    None = 4,

    WOOD = Wood,
    STEEL = Steel,
    CONCRETE = Concrete,
    CABLE = Cable,
}
