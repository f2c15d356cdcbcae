/*
 * Parses clone file bytes into an ICloneFile with its sections exposed.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.AC30CloneFile
{
    [ReleasedInterface]
    public interface ICloneFileReader
    {
        ICloneFile ReadCloneFile(byte[] cloneFileBytes);
    }
}
