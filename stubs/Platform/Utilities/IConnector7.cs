// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IConnector7 : PELTELOR.ElreVia.Core.IConnector6
    {
        System.Collections.ArrayList AdditionalInterfaces { get; }

        string Interface { get; }
    }
}
