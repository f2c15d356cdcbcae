// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITargetDescription
    {
        IDeviceAddress Address { get; }

        IDeviceAddress ParentAddress { get; }

        string Name { get; }

        string TypeName { get; }

        bool LockToCache { get; set; }

        ITargetIdent Ident { get; }
    }
}
