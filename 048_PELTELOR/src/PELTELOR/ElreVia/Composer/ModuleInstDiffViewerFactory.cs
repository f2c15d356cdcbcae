/*
 * Supplies the embedded diff viewer for module instance objects. AcceptsObjectType admits suitable
 * instance types, and Create passes both sides' project handles, GUIDs, ignore flags and labels
 * straight into a new ModuleInstDiffViewer.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Factory for <see cref="ModuleInstDiffViewer"/> objects.
	/// </summary>
	[TypeGuid("{AEEDE1BC-4C5C-4BDE-B11B-1F4BADE45D30}")]
    public class ModuleInstDiffViewerFactory : IEmbeddedDiffViewerFactory
    {
        #region IEmbeddedDiffViewerFactory Members

        public bool AcceptsObjectType(
            Type objectType,
            Type[] embeddedObjectTypes)
        {
            // Slot objects are rejected even though they are assignable to IModuleInstanceObject,
            // so a type implementing both interfaces does not get this viewer. embeddedObjectTypes
            // is not consulted.
            return 
                typeof(IModuleInstanceObject).IsAssignableFrom(objectType) &&
                !typeof(IModuleSlotObject).IsAssignableFrom(objectType);
        }

        public IEmbeddedDiffViewer Create(
            int nLeftProjectHandle, Guid leftObjectGuid,
            int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
            string stLeftLabel, string stRightLabel)
        {
            return new ModuleInstDiffViewer(
                nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
        }

        #endregion
    }
}
