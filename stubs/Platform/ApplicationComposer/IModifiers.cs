// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ApplicationComposer
{
    public interface IModifiers : IList<string>
    {
        bool HasModifier(string arg0);
    }
}
