// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IHiddenObjectAdorners
    {
        bool Any(Action<object> arg0);
    }
}
