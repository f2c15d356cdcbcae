// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface IArea2 : IArea
    {
        /// <summary>The area's flags (LanguageModelAreaFlags) as the core dump (014) tests them.</summary>
        new ushort Flags { get; }
    }
}
