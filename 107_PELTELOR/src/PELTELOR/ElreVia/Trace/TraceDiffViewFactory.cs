using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Trace;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>
    /// Factory to create a custom embedded diff view for _Trace_ objects.
    /// </summary>
    [TypeGuidAttribute("{240BF4EF-64CC-491B-BE3F-C1C1B7F8FB4E}")]
    [SuppressMessage("Microsoft.Design", "CA1015:MarkAssembliesWithClsCompliant", Justification = "There's no way in letting this class derive from a CLS compliant interface.")]
    public class TraceDiffViewFactory : IEmbeddedDiffViewerFactory
    {
        #region IEmbeddedDiffViewerFactory Membres

        /// <summary>
        /// Check if this factory class can provide a custom diff view for objects of the desired type.
        /// </summary>
        /// <param name="objectType">Object type to check diff view creation with.</param>
        /// <param name="embeddedObjectTypes">Embedded object type list, must be null or empty.</param>
        /// <returns>True if a custom diff view can be provided, false otherwise.</returns>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Only handles the trace object itself. A request with embedded object types is
            // refused so another factory can take it.
            return objectType != null &&
                typeof(ITraceObject).IsAssignableFrom(objectType) &&
                (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
        }

        /// <summary>
        /// Create a custom embedded diff view for a specified object.
        /// </summary>
        /// <returns>
        /// Generic diff view component, fed by a trace content provider.
        /// </returns>
        public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
        {
            // No trace-specific viewer exists; a generic diff view is given a content provider for
            // the two trace objects. The three ignore flags and the labels are passed through to
            // it unchanged.
            IDiffGenericViewer viewer = APEnvironment.CreateGenericDiffView();

            TraceDiffContentProvider contentProvider = new TraceDiffContentProvider(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
            viewer.Initialize(contentProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);

            return viewer;
        }

        #endregion
    }
}
