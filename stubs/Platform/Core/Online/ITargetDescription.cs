// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITargetDescription
    {
        PELTELOR.ElreVia.Core.Online.IDeviceAddress Address { get; }

        PELTELOR.ElreVia.Core.Online.IDeviceAddress ParentAddress { get; }

        string Name { get; }

        string TypeName { get; }

        bool LockToCache { get; set; }

        PELTELOR.ElreVia.Core.Online.ITargetIdent Ident { get; }
    }
}
