/// <summary>
/// Value types for props kept in slab slots; SectorId values also index the world's sector access
/// levels and Constants.sectorNames.
/// </summary>
public enum PropPrototypeId : ushort {
    None,
    AccessServer
}

public enum SectorId : sbyte {
    Sector1,
    Sector2,
    Sector3,
    Sector4
}

public struct Prop {
    /// <summary>
    /// Must stay the first field: the slab allocator casts a slot pointer to SlabHeader* to mark it
    /// allocated or free.
    /// </summary>
    public SlabHeader slabHeader;
    public PropPrototypeId prototypeId;
    public bool upgraded;
    public Vec3f position;
    public PropData data;

    public bool getUpgraded() {
        return upgraded;
    }
}

public struct PropData {
    public AccessServerData accessServer;
}

public struct AccessServerData {
    public SectorId sector;
    public ulong nextLevelUpTick;
    public int lastEffort;
}
