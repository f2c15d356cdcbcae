namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class SafetySMPSession
    {
        public SafetySMPSession()
        {
        }
        public uint uiContainerIDN { get; set; }

        public object uiSessionId { get; set; }
    }
}
