// Stand-in for the platform's IOnlineDevice interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice6 : IOnlineDevice5
    {
        int CommunicationBufferSize { get; }

        void ReadApplicationList2(int nStartIndex, int nMaxCount, out string[] appNames, out PELTELOR.ElreVia.Core.Online.IOnlineApplicationInfo[] appInfos);

        void ReadApplicationList2(out string[] appNames, out PELTELOR.ElreVia.Core.Online.IOnlineApplicationInfo[] appInfos);
    }
}
