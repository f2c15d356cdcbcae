namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The keys of the signal properties whose change reorders a group's signals.
    /// </summary>
    public static class J1939ConfigurationFactory
    {
        public enum PropertyKeys : uint
        {
            eIdentifier = ConfigSignal.SPN_ID,
            eBitpos = ConfigSignal.BITPOSITION_ID
        }
    }
}
