// Stand-in for the platform (declared from what its callers use).
using System.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface IDataSourceSelection2 : IDataSourceSelection
    {
        ArrayList DataTypes { get; }
    }
}
