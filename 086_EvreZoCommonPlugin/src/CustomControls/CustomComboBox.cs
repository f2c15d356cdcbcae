/*
 * Defines a ComboBox subclass with an extra bindable ListViewItemSource collection that is
 * separate from ItemsSource; ParameterEnumComboBox fills it from the selected item.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace EvreZo.Common.Plugin.CustomControls
{
    public class CustomComboBox : ComboBox
    {
        public static readonly DependencyProperty ListViewItemSourceProperty =
                   DependencyProperty.Register("ListViewItemSource", typeof(IEnumerable), typeof(CustomComboBox));

        [System.ComponentModel.Category("ListViewItemSource")]
        public IEnumerable ListViewItemSource
        {
            get
            {
                return (IEnumerable)GetValue(ListViewItemSourceProperty);
            }
            set
            {
                SetValue(ListViewItemSourceProperty, value);
            }
        }

        public CustomComboBox()
        {
            // Looks up the default style keyed by this type, so a theme must define one for it.
            DefaultStyleKey = typeof(CustomComboBox);
        }

    }
}
