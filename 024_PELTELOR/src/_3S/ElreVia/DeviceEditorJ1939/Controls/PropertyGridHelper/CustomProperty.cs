using System;
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    /// <summary>
    /// One entry of a PropertyContainer: a key, the name, description and category the grid shows,
    /// and a value of a type; a new value raises PropertyValueChanged.
    /// </summary>
    public class CustomProperty
    {
        private object _value;

        public event PropertyValueChangedHandler PropertyValueChanged;

        public CustomProperty(uint uiKey, string stName, string stDescription, string stCategory, object value, Type type)
        {
            Key = uiKey;
            Name = stName;
            Description = stDescription;
            Category = stCategory;
            PropertyType = type;
            _value = value;
            IsVisible = true;
        }

        public uint Key { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public string Category { get; private set; }

        public Type PropertyType { get; private set; }

        public bool IsReadOnly { get; set; }

        public bool IsVisible { get; set; }

        /// <summary>
        /// Setting a value converts it to the property's type and reports the change.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set
            {
                _value = Convert(value);
                if (PropertyValueChanged != null)
                    PropertyValueChanged(this, new PropertyValueChangedArgs(this));
            }
        }

        protected virtual object Convert(object value)
        {
            if (value == null || PropertyType == null || PropertyType.IsInstanceOfType(value))
                return value;
            return TypeDescriptor.GetConverter(PropertyType).ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The converter the grid edits the value with (the type's own by default).
        /// </summary>
        public virtual TypeConverter Converter
        {
            get { return PropertyType == null ? null : TypeDescriptor.GetConverter(PropertyType); }
        }

        /// <summary>
        /// The editor the grid edits the value with (the type's own by default).
        /// </summary>
        public virtual object GetEditor(Type editorBaseType)
        {
            return PropertyType == null ? null : TypeDescriptor.GetEditor(PropertyType, editorBaseType);
        }
    }
}
