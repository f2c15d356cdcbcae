namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// A session of a safety SMP connection: its container IDN and session id.
    /// </summary>
    public class SafetySMPSession
    {
        public uint uiContainerIDN;
        public ushort uiSessionId;
    }
}
