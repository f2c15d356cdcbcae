/*
 * Combo box whose items are every TriggerDirectionEnum value, set once when the control is
 * constructed.
 */
namespace EvreZo.Inverter.BrilaVia.Model.Scope
{
    using EvreZo.Common.Scope;
    using System;
    using System.Windows.Controls;

    public class TriggerDirectionEnumComboBox : ComboBox
    {
        public TriggerDirectionEnumComboBox()
        {
            ItemsSource = Enum.GetValues(typeof(TriggerDirectionEnum));
        }
    }
}
