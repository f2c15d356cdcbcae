using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using System.Collections.Generic;

namespace EvreZo.Common
{
    /// <summary>
    /// Base of a chain that runs to IUploadDownloadManager7. Each later interface derives from the
    /// one before and only adds members, so code holding this base type must cast to reach
    /// single-node reads, trace buffer reads, signatures or power defaults. Most operations come as
    /// a collection form and a single-node form, and the collection forms take an IEnumerable of
    /// nodes.
    /// </summary>
    [ReleasedInterface] 
    public interface IUploadDownloadManager
    {
        /// <summary>
        /// Gets a value indicating whether this instance can write all parameters.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can write all parameters; otherwise, <c>false</c>.
        /// </value>
        bool CanWriteAllParameters { get; }
        
        /// <summary>
        /// Writes the parameter values.
        /// </summary>
        /// <param name="dataElementCollection">The data element collection.</param>
        void WriteParameterValues(IEnumerable<IDataElementNode> dataElementCollection);

        /// <summary>
        /// Writes all parameter values.
        /// </summary>
        /// <param name="dataElementCollection">The data element collection.</param>
        void WriteAllParameterValues(IEnumerable<IDataElementNode> dataElementCollection);

        /// <summary>
        /// Gets the parameter values.
        /// </summary>
        /// <param name="dataElementCollection">The data element collection.</param>
        /// <param name="confirmResetValues">if set to <c>true</c> [confirm reset values].</param>
        void GetParameterValues(IEnumerable<IDataElementNode> dataElementCollection, bool confirmResetValues);
        
        /// <summary>
        /// Exports all parameter values.
        /// </summary>
        /// <param name="iEnumerable">The i enumerable.</param>
        void ExportAllParameterValues(IEnumerable<IDataElementNode> iEnumerable);

        /// <summary>
        /// Imports all parameter values.
        /// </summary>
        /// <param name="iEnumerable">The i enumerable.</param>
        void ImportAllParameterValues(IEnumerable<IDataElementNode> iEnumerable);
        
        /// <summary>
        /// Writes the parameter value.
        /// </summary>
        /// <param name="dataElementNode">The data element node.</param>
        void WriteParameterValue(IDataElementNode dataElementNode);
        
        /// <summary>
        /// Forces the write parameter value.
        /// </summary>
        /// <param name="dataElementNode">The data element node.</param>
        void ForceWriteParameterValue(IDataElementNode dataElementNode);
    }
}
