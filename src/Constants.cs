public static class Constants {
    /// <summary>
    /// Indexed by SectorId; placeholder names.
    /// </summary>
    public static readonly string[] sectorNames = { "Sector 1", "Sector 2", "Sector 3", "Sector 4" };
}
