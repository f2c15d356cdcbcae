using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>
    /// The default generator behind the IUniqueIdGenerator interface, shared by the embedded
    /// objects of a variable list.
    /// </summary>
    internal sealed class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
    {
    }
}
