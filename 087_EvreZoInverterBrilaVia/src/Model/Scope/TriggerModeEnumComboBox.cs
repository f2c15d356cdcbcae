/*
 * Combo box listing TriggerModeEnum values, with a ShowScrolling dependency property that decides
 * whether Roll is offered. The constructor loads every value, and the change callback switches
 * ItemsSource between the full list and the list without Roll.
 */
namespace EvreZo.Inverter.BrilaVia.Model.Scope
{
    using EvreZo.Common.Scope;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Linq;

    public class TriggerModeEnumComboBox : ComboBox
    {
        /// <summary>
        /// The default of true matches the constructor's full list. The callback runs only when the
        /// value changes, so it first acts when ShowScrolling is set to false.
        /// </summary>
        public static readonly DependencyProperty ShowScrollingProperty =
            DependencyProperty.Register("ShowScrolling", typeof(Boolean),
            typeof(TriggerModeEnumComboBox), new FrameworkPropertyMetadata(true, ShowScrollingChanged));

        /// <summary>
        /// Gets or sets whether the roll trigger mode is offered.
        /// </summary>
        public Boolean ShowScrolling
        {
            get { return (Boolean)GetValue(ShowScrollingProperty); }
            set { SetValue(ShowScrollingProperty, value); }
        }

        public TriggerModeEnumComboBox()
        {
            ItemsSource = Enum.GetValues(typeof(TriggerModeEnum));
        }

        static void ShowScrollingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = d as TriggerModeEnumComboBox;
            if (!comboBox.ShowScrolling)
            {
                // Filters the enum values so that only Roll is left out. Setting ShowScrolling
                // back to true restores the full list.
                comboBox.ItemsSource = Enum.GetValues(typeof(TriggerModeEnum)).Cast<TriggerModeEnum>().Where(den => den != TriggerModeEnum.Roll);
            }
            else
                comboBox.ItemsSource = Enum.GetValues(typeof(TriggerModeEnum));
        }
    }
}
