// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceSelection2 : IDataSourceSelection
    {
        ArrayList DataTypes { get; }
    }
}
