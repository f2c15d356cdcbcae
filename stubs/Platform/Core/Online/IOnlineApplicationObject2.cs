// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject2 : PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject
    {
        string ApplicationName { get; }

        System.Guid ParentApplicationGuid { get; }

        System.Guid ApplicationGuid { get; }
    }
}
