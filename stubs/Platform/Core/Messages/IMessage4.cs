// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessage4 : PELTELOR.ElreVia.Core.Messages.IMessage3
    {
        PELTELOR.ElreVia.Core.Messages.INumber Number { get; }

        string Prefix { get; }

        PELTELOR.ElreVia.PackageManagement.IIcon Icon { get; }
    }
}
