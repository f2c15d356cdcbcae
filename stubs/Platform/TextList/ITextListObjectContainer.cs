// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListObjectContainer
    {
        IEnumerable<ITextListObjectImplementation> TextListObjectImplementations { get; }
    }
}
