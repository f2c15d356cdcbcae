// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext12 : ICompileContext11
    {

        System.Collections.Generic.IList<string> FindChangedObjects();

        IList<ICompiledPOU4> GetAllCompiledPOUsEx();

        IDataManager GetDataManager();
    }
}
