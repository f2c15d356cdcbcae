/*
 * Supplies the embedded diff viewer for module declaration objects. AcceptsObjectType claims any
 * object type assignable to IModuleDeclObject. Create builds a ModuleDeclDiffViewer from the two
 * project handles and object GUIDs, the three ignore flags and the side labels, and passes them
 * through unchanged.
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
	/// Factory for <see cref="ModuleDeclDiffViewer"/> objects.
	/// </summary>
	[TypeGuid("{EB08BCB5-2353-4A7B-9B71-B3E1B2D82279}")]
    public class ModuleDeclDiffViewerFactory : IEmbeddedDiffViewerFactory
    {
        #region IEmbeddedDiffViewerFactory Members

        public bool AcceptsObjectType(
            Type objectType,
            Type[] embeddedObjectTypes)
        {
            // Only objectType is tested. embeddedObjectTypes plays no part, so a declaration
            // object is accepted whatever it embeds.
            return (typeof(IModuleDeclObject).IsAssignableFrom(objectType));
        }

        public IEmbeddedDiffViewer Create(
            int nLeftProjectHandle, Guid leftObjectGuid,
            int nRightProjectHandle, Guid rightObjectGuid,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
            string stLeftLabel, string stRightLabel)
        {
            return new ModuleDeclDiffViewer(
                nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
        }

        #endregion
    }
}
