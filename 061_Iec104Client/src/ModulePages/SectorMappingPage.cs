/*
 * Editor page that wraps a SectorMappingControl and hands nearly every page member to it: loading,
 * saving, online mode, standard commands and selecting a position. Marking calls do nothing, and
 * reading the selection reports that nothing is selected. The page owns the control: it creates it
 * in the constructor and disposes it in Dispose, after which the members that forward to the
 * control must not be called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using CodeBaseUI.DeviceEditor;
using Iec104.Common.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;

namespace Iec104.Client.ModulePages
{
    public class SectorMappingPage : ICodeBaseEditorPage
    {
        /// <summary>
        /// Owned by this page. Dispose sets it to null, so a second Dispose does nothing.
        /// </summary>
        private SectorMappingControl _control;

        public SectorMappingPage(IDeviceEditorFrame deviceEditorFrame)
        {
            this._control = new SectorMappingControl(deviceEditorFrame);
        }

        public Control Control
        {
            get
            {
                return this._control;
            }
        }

        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        public string PageName
        {
            get
            {
                return Strings.SectorMapping_PageName;
            }
        }

        public string PageIdentifier
        {
            get
            {
                return "SectorMapping";
            }
        }

        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                return this._control.OnlineModeExcludeList;
            }
        }

        /// <summary>
        /// This property is write-only. Each value set is passed straight to the control, which
        /// switches itself between online and offline.
        /// </summary>
        public bool IsOnline
        {
            set
            {
                this._control.UpdateOnlineMode(value);
            }
        }

        [Obsolete("This property is not more used by IEditorPageAppearance3 and it always returns FALSE.")]
        public bool HasOnlineMode
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Loading and saving are done entirely by the control. The page adds no steps before or
        /// after them.
        /// </summary>
        public void Reload()
        {
            this._control.Reload();
        }

        public void Save()
        {
            this._control.Save();
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return this._control.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            this._control.ExecuteStandardCommand(commandGuid);
        }
        
        /// <summary>
        /// Marking is not supported on this page, so both Mark and UnmarkAll ignore their
        /// arguments.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation",        Justification = "Hungarian notation is used by the interface.")]
        public void Mark(long nPosition, int nLength, object tag)
        {
        }
        
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation",        Justification = "Hungarian notation is used by the interface.")]
        public void Select(long nPosition, int nLength)
        {            
            // Callers can first ask CanSelect, which uses the control's CanSelectPosition, whether
            // a position can be selected.
            this._control.SelectPosition(nPosition, nLength);
        }

        public void UnmarkAll(object tag)
        {
        }
        
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation",        Justification = "Hungarian notation is used by the interface.")]
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // As declarations are handled in a central location of the   SectorMapping we can not
            // reference them within the DeviceEditor. So this plain implementation of the IEditorPage
            // interface is only necessary becaus we have to support the standard declaration commands
            // (Undo, Redo, Cut, ...) within the Appearance.
            lPosition = -1;
            // A position of -1 with zero offset and zero length means nothing is selected,
            // whatever the control shows.
            sOffset = 0;
            nLength = 0;
        }

        public bool CanSelect(long position, int length)
        {
            return this._control.CanSelectPosition(position, length);
        }        
        
        public void Dispose()
        {
            // The managed path frees the control, and then finalization is suppressed because
            // nothing is left to clean up.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        protected virtual void Dispose(bool disposing)
        {
            // The null check lets Dispose run more than once without error. After it runs, Control
            // returns null.
            if (disposing && this._control != null)
            {
                this._control.Dispose();
                this._control = null;
            }
        }
    }
}
