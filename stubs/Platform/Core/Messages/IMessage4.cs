// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessage4 : IMessage3
    {
        INumber Number { get; }

        string Prefix { get; }

        PELTELOR.ElreVia.PackageManagement.IIcon Icon { get; }
    }
}
