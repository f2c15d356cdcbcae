namespace PELTELOR.ElreVia.DeviceEditorCIP.Mapping
{
    /// <summary>
    /// The channels a mapping creator makes of a connection's data: bytes, words, or both.
    /// </summary>
    public enum ChannelMappingType
    {
        BYTE,
        BOTH,
        WORD
    }
}
