/*
 * Adds a single-node read beside the collection-based GetParameterValues inherited from the base
 * read/write service.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// IDriveReadWriteService4.
    /// </summary>
    [ReleasedInterface]
    public interface IDriveReadWriteService4 : IDriveReadWriteService3
    {
        void GetParameterValue(IDataElementNode dataElementNode);
    }
}
