using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// The default generator behind the IUniqueIdGenerator interface, for the rows of a text list
    /// and the embedded objects of a text list enumeration.
    /// </summary>
    internal sealed class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
    {
    }
}
