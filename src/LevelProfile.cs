/*
 * Holds one level's progress: the heaviest vehicle that crossed in normal and in free build mode,
 * two hint counters, an unlock value and the hint selection. Write and Read handle the eight
 * fields in one fixed order. PersistentProfile depends on that order when it stores every level
 * profile back to back, so the two methods must change together.
 */
using System.IO;
using TordeRel;

/// <summary>
/// The player's progress in one level.
/// </summary>
public class LevelProfile
{
    public VehicleId vehiclePassedId = VehicleId.None;
    public VehicleId vehiclePassedId_freeBuildMode = VehicleId.None;

    public HackerSafeInt freeBuildModeUnlocked = new HackerSafeInt();
    public HackerSafeInt unlockedTruckHintCount = new HackerSafeInt();
    public HackerSafeInt unlockedJuggernautHintCount = new HackerSafeInt();

    public bool isHintSelected;
    public bool isTruckHintSelected = true;
    public int selectedHintInternalIndex;

    public bool IsAccomplished(bool includeFreeBuildMode)
    {
        // Free build mode progress counts only when the caller asks for it.
        return vehiclePassedId != VehicleId.None || (includeFreeBuildMode && vehiclePassedId_freeBuildMode != VehicleId.None);
    }

    public bool IsClearedWithTrucks()
    {
        // Relies on the declared order of VehicleId: any id at or after Truck counts.
        return GetMaximumVehicleId() >= VehicleId.Truck;
    }

    public VehicleId GetMaximumVehicleId()
    {
        // On a tie the normal-mode id is returned.
        return vehiclePassedId >= vehiclePassedId_freeBuildMode ? vehiclePassedId : vehiclePassedId_freeBuildMode;
    }

    internal void Write(BinaryWriter writer)
    {
        writer.Write((int)vehiclePassedId);
        writer.Write((int)vehiclePassedId_freeBuildMode);
        // The counters are written as plain ints and restored in Read through Set.
        writer.Write((int)freeBuildModeUnlocked);
        writer.Write((int)unlockedTruckHintCount);
        writer.Write((int)unlockedJuggernautHintCount);
        writer.Write(isHintSelected);
        writer.Write(isTruckHintSelected);
        writer.Write(selectedHintInternalIndex);
    }

    internal void Read(BinaryReader reader)
    {
        vehiclePassedId = (VehicleId)reader.ReadInt32();
        vehiclePassedId_freeBuildMode = (VehicleId)reader.ReadInt32();
        freeBuildModeUnlocked.Set(reader.ReadInt32());
        unlockedTruckHintCount.Set(reader.ReadInt32());
        unlockedJuggernautHintCount.Set(reader.ReadInt32());
        isHintSelected = reader.ReadBoolean();
        isTruckHintSelected = reader.ReadBoolean();
        selectedHintInternalIndex = reader.ReadInt32();
    }
}
