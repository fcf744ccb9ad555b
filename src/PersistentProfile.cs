using System.Collections.Generic;
using System.IO;
using TordeRel;

/// <summary>
/// The part of the player's profile that is saved in Profile.dat.
/// </summary>
public class PersistentProfile
{
    /// <summary>
    /// The worlds of the world map. WorldMapMover finds a child of that name for each.
    /// </summary>
    public enum World
    {
        Main,
        Dlc1,
        Dlc2Trains,
        Christmas,
        Easter,
        Halloween,
    }

    private const int formatVersion = 1;

    public HackerSafeInt ingameCredits = new HackerSafeInt();
    public World currentWorld = World.Main;
    public int winterworldSantaClausExplosionCount;

    /// <summary>
    /// Level profiles by GetKey(region, level).
    /// </summary>
    public Dictionary<int, LevelProfile> levelProfiles = new Dictionary<int, LevelProfile>();

    public static int GetKey(int region, int level)
    {
        return region * 1000 + level;
    }

    public byte[] Serialize()
    {
        using (var stream = new MemoryStream())
        {
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(formatVersion);
                writer.Write((int)ingameCredits);
                writer.Write((int)currentWorld);
                writer.Write(winterworldSantaClausExplosionCount);
                writer.Write(levelProfiles.Count);
                foreach (var pair in levelProfiles)
                {
                    writer.Write(pair.Key);
                    pair.Value.Write(writer);
                }
            }
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Reads a profile written by Serialize. Returns null if the data is not such a profile.
    /// </summary>
    public static PersistentProfile Deserialize(byte[] data)
    {
        try
        {
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                if (reader.ReadInt32() != formatVersion)
                {
                    return null;
                }

                var profile = new PersistentProfile();
                profile.ingameCredits.Set(reader.ReadInt32());
                profile.currentWorld = (World)reader.ReadInt32();
                profile.winterworldSantaClausExplosionCount = reader.ReadInt32();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    int key = reader.ReadInt32();
                    var levelProfile = new LevelProfile();
                    levelProfile.Read(reader);
                    profile.levelProfiles[key] = levelProfile;
                }
                return profile;
            }
        }
        catch (IOException)
        {
            return null;
        }
    }
}
