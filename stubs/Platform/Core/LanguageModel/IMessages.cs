// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IMessages
    {
        object Where(Action<object> arg0);
    }
}
