/*
 * Factory that creates GenericEditor instances and decides when the generic subeditor is offered
 * for a module instance.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Controls;

namespace PELTELOR.ElreVia.Composer
{
    class GenericEditorFactory : IModuleInstanceSubeditorFactory
    {
        public Guid SubeditorGuid
        {
            get { return new Guid("{DC8CA942-FCCC-4D87-8AAD-442572C8EC58}"); }
        }

#region IModuleInstanceSubeditorFactory Members

        public string GetDisplayName(IModuleInstanceObject mio)
        {
            return Strings.SubEd_Generic_DisplayName;
        }

        /// <summary>
        /// Offered when the instance has no metadata, or when Shift, Ctrl and Alt are all held. For
        /// example, holding only Shift and Ctrl masks to Shift|Control, which does not equal the
        /// full mask. In both cases the instance must be a ModuleInstanceObject, because
        /// GenericEditor.Reload casts to it.
        /// </summary>
        public bool IsVisible(IModuleInstanceObject mio)
        {
            Keys modkeys = Keys.Shift | Keys.Control | Keys.Alt;
            bool bAlways = (Control.ModifierKeys & modkeys) == modkeys;
            return (mio.MetaData == null || bAlways) && mio is ModuleInstanceObject;
        }

        public IModuleInstanceSubeditor Create()
        {
            return new GenericEditor();
        }

        public string GetPositionText(IModuleInstanceObject mio, uint uiPosition)
        {
            return GetDisplayName(mio);
        }

        /// <summary>
        /// Positions compare numerically; for example, 3 against 7 gives a negative result.
        /// </summary>
        public int ComparePositions(uint uiPosition1, uint uiPosition2)
        {
            return uiPosition1.CompareTo(uiPosition2);
        }
#endregion
    }
}
