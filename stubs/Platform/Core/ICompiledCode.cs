// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICompiledCode
    {
        int CodeSize { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation Location { get; set; }
    }
}
