// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ICompiledCode
    {
        int CodeSize { get; }

        IDataLocation Location { get; set; }
    }
}
