// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    public interface IEntrySpec
    {
        IList<string> AllowedModifiers { get; }

        bool IsMandatory { get; }

        string Name { get; }
    }
}
