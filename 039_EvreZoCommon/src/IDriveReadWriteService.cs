using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// Parameter read and write service.
    /// </summary>
    [ReleasedInterface]
    public interface IDriveReadWriteService
    {

        /// <summary>
        /// Gets the parameter values and updates them in the Datalement Nodes.
        /// </summary>
        /// <param name="dataElementNodes"></param>
        void GetParameterValues(IEnumerable<IDataElementNode> dataElementNodes);

        /// <summary>
        /// Attemts to write all parameter values to drive.
        /// </summary>
        /// <param name="dataElementNodes">The parameters to write to drive.</param>
        void WriteParameterValues(IEnumerable<IDataElementNode> dataElementNodes);

        /// <summary>
        /// Attemts to write the given parameter values to drive.
        /// Only parameters that have been changed are written.
        /// </summary>
        /// <param name="dataElementNodes">The parameters to write to drive.</param>
        void WriteChangedParameterValues(IEnumerable<IDataElementNode> dataElementNodes);

        /// <summary>
        /// Attempts to write the parameter to the drive.
        /// Only parameters that have been changed are written.
        /// </summary>
        /// <param name="dataElementNode"></param>
        void WriteParameterValue(IDataElementNode dataElementNode);

        /// <summary>
        /// Attempts to write the parameter to the drive.
        /// All parameters are written whether they have been changed or not.
        /// </summary>
        /// <param name="dataElementNode"></param>
        void ForceWriteParameterValue(IDataElementNode dataElementNode);
    }
}
