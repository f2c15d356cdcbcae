// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class SERVICEHEADER
    {
        public SERVICEHEADER()
        {
        }
        public int usProtocolId { get; set; }

        public long usCmdGroup { get; set; }

        public uint uiContentLength { get; set; }

        public int usHeaderLength { get; set; }

        public uint uiSessionId { get; set; }

        public int usSubCmd { get; set; }
    }
}
