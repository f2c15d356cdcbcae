// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceProviderSourceNode
    {
        bool Selectable { get; }

        IDataSourceProviderSourceNode[] Children { get; }

        string Name { get; }

        Icon Icon { get; set; }
    }
}
