/// <summary>
/// The game's state: props and connection points in their slabs, and the world's data.
/// </summary>
public class World {
    public readonly SlabAllocator<Prop> props = new();
    public readonly SlabAllocator<ConnectionPoint> connectionPoints = new();
    public readonly WorldData data = new();

    public int getSectorAccessLevel(SectorId sector) {
        return data.sectorAccessLevels[(int)sector];
    }
}

public class WorldData {
    public ulong currentTick;
    public readonly int[] sectorAccessLevels = new int[Constants.sectorNames.Length];
}
