// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IConnector6 : PELTELOR.ElreVia.Core.Objects.IConnector5
    {
        bool AlwaysMapping { get; set; }

        string[] AllowedPages { get; }
    }
}
