// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IConnector6 : IConnector5
    {
        bool AlwaysMapping { get; set; }

        string[] AllowedPages { get; }
    }
}
