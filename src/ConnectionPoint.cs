/// <summary>
/// A point on a prop where pipes connect.
/// </summary>
public unsafe struct ConnectionPoint {
    public SlabHeader slabHeader;
    public ConnectionPoint* connectedTo;
    /// <summary>
    /// The slot, in the world's props, of the prop that the point sits on.
    /// </summary>
    public int propSlot;
    public Vec3f offset;

    public Vec3f getPosition(World world) {
        return world.props.slabs.get(propSlot)->position + offset;
    }
}
