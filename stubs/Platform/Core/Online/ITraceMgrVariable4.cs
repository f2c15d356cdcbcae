// Stand-in for the platform (declared from what its callers use): the device trace manager's variable,
// fourth version, which may be left out of the recording.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITraceMgrVariable4 : ITraceMgrVariable3
    {
        bool Enabled { get; }
    }
}
