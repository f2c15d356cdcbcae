/*
 * Lets a PropertyGrid show and edit one CustomProperty. Every descriptor member reads from the
 * wrapped property. The base descriptor's converter or editor is used when the property has none,
 * and object when the property gives no type. Values are read and written on the property
 * directly, ignoring the component passed in.
 */
using System;
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    /// <summary>
    /// What a PropertyGrid reads of a CustomProperty of a PropertyContainer: name, category,
    /// description, type, read-only state, converter, editor and value.
    /// </summary>
    public class CustomPropertyDescriptor : PropertyDescriptor
    {
        private readonly CustomProperty _property;

        public CustomPropertyDescriptor(ref CustomProperty property, Attribute[] attributes)
            : base(property.Name ?? property.Key.ToString(), attributes)
        {
            _property = property;
        }

        public CustomProperty Property
        {
            get { return _property; }
        }

        public override string Category
        {
            get { return _property.Category; }
        }

        public override string Description
        {
            get { return _property.Description; }
        }

        public override string DisplayName
        {
            get { return _property.Name; }
        }

        public override Type ComponentType
        {
            get { return typeof(PropertyContainer); }
        }

        public override bool IsReadOnly
        {
            get { return _property.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return _property.PropertyType ?? typeof(object); }
        }

        public override TypeConverter Converter
        {
            get { return _property.Converter ?? base.Converter; }
        }

        public override object GetEditor(Type editorBaseType)
        {
            return _property.GetEditor(editorBaseType) ?? base.GetEditor(editorBaseType);
        }

        /// <summary>
        /// Reset is never offered, and ResetValue does nothing.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override object GetValue(object component)
        {
            return _property.Value;
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            _property.Value = value;
        }

        /// <summary>
        /// Returning false makes the grid show no value as changed from its default.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
