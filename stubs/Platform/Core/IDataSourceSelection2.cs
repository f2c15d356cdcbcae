// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDataSourceSelection2 : PELTELOR.ElreVia.Core.LanguageModel.IDataSourceSelection
    {
        System.Collections.ArrayList DataTypes { get; }
    }
}
