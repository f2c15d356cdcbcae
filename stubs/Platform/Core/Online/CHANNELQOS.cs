// Stand-in for the platform's wishes for a channel of the gateway's native client library: its
// name and the size of its communication buffer.
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Core.Online
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct CHANNELQOS
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string stChannelName;
        public int dwCommBufferSize;
    }
}
