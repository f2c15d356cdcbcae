/*
 * Provides ComboBox variants for the plugin's editors. Most of them fill ItemsSource in their
 * constructor by reflecting over an enum's public static fields, so each named member appears with
 * no XAML setup. ParameterUnitSelectorsComboBox and ParameterEnumComboBox instead expect their
 * items from outside, showing each item's Name and returning its Id as SelectedValue.
 * ParameterEnumComboBox also watches its own SelectedItem. When that item is a soft parameter
 * enum, it splits the item's EnumList into ListViewItemSource, and it wraps each entry in a
 * CustomComboBoxItem so that focusing an entry selects it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using EvreZo.Common.SoftParameters;
using System.Windows;

namespace EvreZo.Common.Plugin.CustomControls
{
    public class SoftMenuTypeEnumComboBox : System.Windows.Controls.ComboBox
    {

        public SoftMenuTypeEnumComboBox()
        {
            Type type = typeof(SoftMenuType);

            // Static leaves out the enum's instance backing field, so only named members come
            // back; two names that share a value each yield a field and appear twice.
            FieldInfo[] fir = type.GetFields(BindingFlags.Static |
                                      BindingFlags.Public);

            var enums = new List<SoftMenuType>();
            foreach (FieldInfo f in fir)
            {
                SoftMenuType en = (SoftMenuType)f.GetValue(null);
                enums.Add(en);
            }

            ItemsSource = enums;
        }
    }

    public class ValueFormatEnumComboBox : System.Windows.Controls.ComboBox
    {
        public ValueFormatEnumComboBox()
        {
            Type type = typeof(ValueFormat);

            FieldInfo[] fir = type.GetFields(BindingFlags.Static |
                                      BindingFlags.Public);

            var enums = new List<ValueFormat>();
            foreach (FieldInfo f in fir)
            {
                ValueFormat en = (ValueFormat)f.GetValue(null);
                enums.Add(en);
            }

            ItemsSource = enums;
        }
    }

    public class ValueTimeFormatEnumComboBox : System.Windows.Controls.ComboBox
    {
        public ValueTimeFormatEnumComboBox()
        {
            Type type = typeof(TimeFormat);

            FieldInfo[] fir = type.GetFields(BindingFlags.Static |
                                      BindingFlags.Public);

            var enums = new List<TimeFormat>();
            foreach (FieldInfo f in fir)
            {
                TimeFormat en = (TimeFormat)f.GetValue(null);
                enums.Add(en);
            }

            ItemsSource = enums;
        }
    }

    public class ParameterTypeEnumComboBox : System.Windows.Controls.ComboBox
    {
        public ParameterTypeEnumComboBox()
        {
            Type type = typeof(ParameterType);

            FieldInfo[] fir = type.GetFields(BindingFlags.Static |
                                      BindingFlags.Public);

            var enums = new List<ParameterType>();
            foreach (FieldInfo f in fir)
            {
                ParameterType en = (ParameterType)f.GetValue(null);
                enums.Add(en);
            }

            ItemsSource = enums;
        }
    }

    public class ParameterUnitSelectorsComboBox : System.Windows.Controls.ComboBox
    {
        public ParameterUnitSelectorsComboBox()
        {
            // Items must expose Name and Id properties; SelectedValue then gives the selected
            // item's Id rather than the item itself.
            DisplayMemberPath = "Name";
            SelectedValuePath = "Id";
        }
    }

    public class ViewLevelEnumComboBox : System.Windows.Controls.ComboBox
    {
        public ViewLevelEnumComboBox()
        {
            Type type = typeof(ViewLevel);

            FieldInfo[] fir = type.GetFields(BindingFlags.Static |
                                      BindingFlags.Public);

            var enums = new List<ViewLevel>();
            foreach (FieldInfo f in fir)
            {
                ViewLevel en = (ViewLevel)f.GetValue(null);
                enums.Add(en);
            }

            ItemsSource = enums;
        }
    }

    public class WriteQualifierEnumComboBox : System.Windows.Controls.ComboBox
    {
        public WriteQualifierEnumComboBox()
        {
            Type type = typeof(WriteLevel);

            FieldInfo[] fir = type.GetFields(BindingFlags.Static |
                                      BindingFlags.Public);

            var enums = new List<WriteQualifier>();
            foreach (FieldInfo f in fir)
            {
                WriteQualifier en = (WriteQualifier)f.GetValue(null);
                enums.Add(en);
            }

            ItemsSource = enums;
        }
    }

    public class ParameterEnumComboBox : CustomComboBox
    {
        public ParameterEnumComboBox()
        {
            DisplayMemberPath = "Name";
            SelectedValuePath = "Id";

            // Property change listener for SelectedItem
            var dpd = DependencyPropertyDescriptor.FromProperty(Selector.SelectedItemProperty, typeof(CustomComboBox));
            // Subscribing on Loaded pairs each subscription with the Unloaded removal; removing
            // first stops a repeated Loaded from attaching the handler twice, and the direct call
            // syncs ListViewItemSource with any item already selected.
            Loaded += (s, e) =>
            {
                dpd.RemoveValueChanged(this, OnSelectedItemChanged);
                dpd.AddValueChanged(this, OnSelectedItemChanged);
                OnSelectedItemChanged(this, EventArgs.Empty);
            };
            // Detaching matters because the descriptor keeps a strong reference to the control
            // while a handler is attached.
            Unloaded += (s, e) => dpd.RemoveValueChanged(this, OnSelectedItemChanged);
        }

        /// <summary>
        /// Wrapping every item in a CustomComboBoxItem makes focus on an item select it, which in
        /// turn refreshes ListViewItemSource.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            CustomComboBoxItem cbi = new CustomComboBoxItem();

            return cbi;
        }

        /// <summary>
        /// Items that are not ISoftParameterEnum, including a null selection, leave
        /// ListViewItemSource as it was. An EnumList of three values joined by the delimiter
        /// becomes a three-element list; String.Split keeps empty entries, so a trailing delimiter
        /// adds an empty string.
        /// </summary>
        private void OnSelectedItemChanged(object sender, EventArgs args)
        {
            var p = SelectedItem as EvreZo.Common.SoftParameters.ISoftParameterEnum;
            if (p != null)
            {
                ListViewItemSource = p.EnumList.Split(Seldelio.Common.Constants.SoftParameter.SoftParameterEnumDelimiter).ToList();
            }
        }
    }
}
