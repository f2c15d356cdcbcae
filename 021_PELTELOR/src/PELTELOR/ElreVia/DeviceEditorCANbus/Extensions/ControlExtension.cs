/*
 * Derives a WinForms control's enabled state and writability from the data element, or list of
 * elements, stored in its Tag. UpdateEnableFlag reads the Tag and can only clear Enabled.
 * GetAssociatedDataElement unwraps a single element, and IsWritable builds on it, treating a
 * control without one as writable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Extensions
{
    public static class ControlExtension
    {
        /// <summary>
        /// Update the enable-flag for given control based on the AccessRight information of the applied dataobject.
        /// </summary>
        /// <param name="ctrl"></param>
        public static void UpdateEnableFlag(this Control ctrl)
        {
            if (ctrl.Tag != null)
            {
                if (ctrl.Tag is IDataElement)
                {
                    // The AND keeps a disabled control disabled, so a writable element never
                    // re-enables it.
                    ctrl.Enabled &= (ctrl.Tag as IDataElement).IsWritable();
                }
                else
                {
                    if (ctrl.Tag is IEnumerable<IDataElement>)
                    {
                        // A list disables the control only when no element is writable. An empty
                        // list also disables it, because All returns true for no items.
                        var res = (ctrl.Tag as IEnumerable<IDataElement>).All(item => !item.IsWritable());
                        ctrl.Enabled &= !res;
                    }
                }
            }
        }

        public static IDataElement GetAssociatedDataElement(this Control ctrl)
        {
            if (ctrl.Tag != null && ctrl.Tag is IDataElement)
            {
                return ctrl.Tag as IDataElement;
            }
            return null;
        }

        /// <summary>
        /// Determine writeability of the Control
        /// </summary>
        /// <param name="ctrl"></param>
        public static bool IsWritable(this Control ctrl)
        {
            IDataElement dataElement = ctrl.GetAssociatedDataElement();
            if( dataElement == null || dataElement.IsWritable() ) 
            {
                return true;
            }
            return false;
        }
    }
}
