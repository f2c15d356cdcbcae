/*
 * Loads a NumericUpDown with the default value of the data element held in its Tag, read through
 * ReadDefaultUIntValue.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Extensions
{
    public static class NumericUpDownExtension
    {
        /// <summary>
        /// Set default value for numericup
        /// </summary>
        /// <param name="ctrl">concering control</param>
        public static void SetDefaultValue(this NumericUpDown ctrl)
        {
            IDataElement dataElement = ctrl.GetAssociatedDataElement();
            if (dataElement != null)
            {
                uint uiDefaultValue = dataElement.ReadDefaultUIntValue();
                // Out-of-range defaults are skipped, because setting Value outside
                // Minimum..Maximum would throw; the control then keeps its current value.
                if (ctrl.Minimum <= uiDefaultValue && ctrl.Maximum >= uiDefaultValue)
                {
                    ctrl.Value = uiDefaultValue;
                }
            }
        }
    }
}
