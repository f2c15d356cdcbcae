/*
 * Has the same shape as ICloneFileReader: clone file bytes in, ICloneFile out.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.AC30CloneFile
{
    [ReleasedInterface]
    public interface ICloneFileWriter
    {
        ICloneFile WriteCloneFile(byte[] cloneFileBytes);
    }
}
