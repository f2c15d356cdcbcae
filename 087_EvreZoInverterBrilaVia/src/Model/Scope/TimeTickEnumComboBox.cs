/*
 * Combo box whose items are every TimeTickEnum value, set once when the control is constructed.
 */
namespace EvreZo.Inverter.BrilaVia.Model.Scope
{
    using EvreZo.Common.Scope;
    using System;
    using System.Windows.Controls;

    public class TimeTickEnumComboBox : ComboBox
    {
        public TimeTickEnumComboBox()
        {
            ItemsSource = Enum.GetValues(typeof(TimeTickEnum));
        }
    }
}
