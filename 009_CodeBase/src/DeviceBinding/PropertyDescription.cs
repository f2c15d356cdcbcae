using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.DeviceBinding
{
    /// <summary>
    /// The description associated to a device binding property.
    /// </summary>
    public class PropertyDescription
    {
        private IDataElement _dataElement;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyDescription"/> class.
        /// </summary>
        /// <param name="propertyName">The device binding property name.</param>
        /// <param name="dataElement">The ELREVIA parameter or data element.</param>
        /// <param name="propertyBinding">The device binding property.</param>
        /// <param name="propertyDescriAttrib">The property description attribute.</param>
        internal PropertyDescription(
            string propertyName, IDataElement dataElement, DeviceAdapter.PropertyBinding propertyBinding, PropertyDescriptionAttribute propertyDescriAttrib)
        {
            _dataElement = dataElement;
            PropertyName = propertyName;
            PropertyBinding = propertyBinding;

            LoadPropertyDescription();

            // A non-blank attribute base type overrides the one read from the data element, since
            // it is applied after LoadPropertyDescription.
            if (propertyDescriAttrib != null && !string.IsNullOrWhiteSpace(propertyDescriAttrib.BaseType))
            {
                BaseType = propertyDescriAttrib.BaseType;
            }
        }

        /// <summary>
        /// Gets the device binding property name.
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// Gets the property parameter identification (ELREVIA).
        /// </summary>
        public long? ParameterId { get; private set; }

        /// <summary>
        /// Gets the property visible name (ELREVIA).
        /// </summary>
        public string VisibleName { get; private set; }

        /// <summary>
        /// Gets the property description (ELREVIA).
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the section name where this property/parameter is grouped (ELREVIA).
        /// </summary>
        public string SectionName { get; private set; }

        /// <summary>
        /// Gets the property unit (ELREVIA).
        /// </summary>
        public string Unit { get; private set; }

        /// <summary>
        /// Gets the base data type (ELREVIA).
        /// </summary>
        public string BaseType { get; private set; }

        /// <summary>
        /// Gets the property default value (ELREVIA).
        /// </summary>
        public string DefaultValue { get; private set; }

        /// <summary>
        /// Gets a value indicating whether describes that the property value is a range (ELREVIA).
        /// </summary>
        public bool IsRangeType { get; private set; }

        /// <summary>
        /// Gets a value indicating whether describes that the property value is a enumeration type (ELREVIA).
        /// </summary>
        public bool IsEnumerationType { get; private set; }

        /// <summary>
        /// Gets the min range value when the IsRangeType is true (ELREVIA).
        /// </summary>
        public string MinValue { get; private set; }

        /// <summary>
        /// Gets the max range value when the IsRangeType is true (ELREVIA).
        /// </summary>
        public string MaxValue { get; private set; }

        /// <summary>
        /// Gets an array of the possible enumeration values when the IsEnumerationType is true (ELREVIA).
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Keep the model and objects adopted by ElreVia.")]
        public IEnumerationValue[] EnumerationValues { get; private set; }

        /// <summary>
        /// Gets a value that describes this property.
        /// </summary>
        public PropertyInfo PropInfo { get; private set; }

        /// <summary>
        /// Gets the property binding related to this property description.
        /// </summary>
        internal DeviceAdapter.PropertyBinding PropertyBinding { get; private set; }

        /// <summary>
        /// It is a custom string trim method, it returns null for a null or empty string.
        /// </summary>
        /// <param name="str">The string to trim.</param>
        private static string CustomTrim(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                return str.Trim();
            }

            return null;
        }

        /// <summary>
        /// Copies the descriptive fields of the data element into this description and, for an
        /// elementary number type with no range or enumeration of its own, fills in the limits
        /// implied by the type.
        /// </summary>
        private void LoadPropertyDescription()
        {
            // PropInfo is set before the early return, so it is available even when the parameter
            // is absent.
            PropInfo = PropertyBinding.PropertyInfo;

            if (_dataElement == null && PropertyBinding.ParameterBind.IgnoreWhenNonExistent)
            {
                return;
            }

            IParameter parameter;
            // Only full parameters have an id and a section; a sub-element leaves ParameterId
            // null.
            if ((parameter = _dataElement as IParameter) != null)
            {
                ParameterId = parameter.Id;
                SectionName = parameter.Section?.Name;
            }

            VisibleName = CustomTrim(_dataElement.VisibleName);
            Description = CustomTrim(_dataElement.Description);
            Unit = CustomTrim(_dataElement.Unit);
            DefaultValue = CustomTrim(_dataElement.DefaultValue);
            IsRangeType = _dataElement.IsRangeType;
            IsEnumerationType = _dataElement.IsEnumeration;

            if (IsRangeType)
            {
                MinValue = CustomTrim(_dataElement.MinValue);
                MaxValue = CustomTrim(_dataElement.MaxValue);
            }

            if (IsEnumerationType)
            {
                // The cast result is not checked, so an element flagged as enumeration must
                // implement IEnumerationDataElement.
                IEnumerationDataElement enumerationType = _dataElement as IEnumerationDataElement;
                EnumerationValues = enumerationType.EnumerationValues;
            }

            // This is because according to ELREVIA the parameter BaseType is only valid for elementary data types.
            // If the data element has a elementary data type the property SubElements.Count == 0, otherwise the BaseType is empty.
            if (_dataElement.SubElements.Count == 0)
            {
                BaseType = CustomTrim(_dataElement.BaseType);

                // An element with neither a range nor an enumeration becomes a range over its type
                // limits when TypeHelper knows the base type. This gives later range checks a min
                // and max to use.
                if (!IsRangeType && !IsEnumerationType)
                {
                    string minValue = "0", maxValue = "0";
                    if (CodeBase.Helper.TypeHelper.GetLimitsOfNumberByType(BaseType, out minValue, out maxValue))
                    {
                        IsRangeType = true;
                        MinValue = minValue;
                        MaxValue = maxValue;
                    }
                }
            }
        }
    }
}
