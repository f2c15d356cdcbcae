/*
 * Contracts for an embedded CFC comparison view. Initialize takes each side's project handle and
 * object guid, flags to ignore whitespace, comments or properties, the two side labels, and a
 * provider mapping an IObject to its CFC implementation object.
 */
using System;

using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCImplementationObjectProvider
    {
        ICFCImplementationObject GetCFCImplementationObject(IObject obj);
    }

    public interface ICFCEmbeddedDiffViewer : IEmbeddedDiffViewer2
    {
        void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel,
            ICFCImplementationObjectProvider implProvider);
    }
}
