namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// What is done with an IDN in the start-up list: kept in the low nibble of the command byte.
    /// </summary>
    public enum IDNCOMMAND : byte
    {
        None = 0,
        Read = 1,
        Write = 2,
        Execute = 3
    }
}
