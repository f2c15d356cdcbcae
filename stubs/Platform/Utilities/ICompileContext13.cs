// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ICompileContext13 : ICompileContext12
    {

        void AddWatchVariable(string stName, object type, IDataLocation location);

        IVariable GetWatchVariable(string stName);

        IVariable AddWatchVariable(string stName, object type);

        void RemoveWatchVariables();

        string GetDisassembly(ICompiledPOU cpou);
    }
}
