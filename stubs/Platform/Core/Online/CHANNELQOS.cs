// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class CHANNELQOS
    {
        public CHANNELQOS()
        {
        }
        public string stChannelName { get; set; }

        public int dwCommBufferSize { get; set; }
    }
}
