// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IAllOutputs
    {
        object FirstOrDefault(Action<object> arg0);

        IFirst First();

        bool Any();
    }
}
