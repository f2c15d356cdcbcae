/*
 * Start, end and size of one clone file section, all settable unsigned values.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.AC30CloneFile
{
    [ReleasedInterface]
    public interface IFileSectionPointer
    {
        uint Start { get; set; }

        uint End { get; set; }

        uint Size { get; set; }
    }
}
