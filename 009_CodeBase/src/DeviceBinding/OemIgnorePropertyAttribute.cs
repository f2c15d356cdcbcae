namespace CodeBase.DeviceBinding
{
    using PELTELOR.ElreVia.Core;
    using System;

    /// <summary>
    /// Defines the property attribute to ignore the column of the device editor,
    /// depending on an OEM customization value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class OemIgnorePropertyAttribute : Attribute, IIgnoreProperty
    {
        private bool _isIgnoreProperty;

        /// <summary>
        /// Initializes a new instance of the <see cref="OemIgnorePropertyAttribute"/> class.
        /// </summary>
        /// <param name="section">The OEM customization section.</param>
        /// <param name="key">The OEM customization key.</param>
        /// <param name="defaultValue">The value used if the key is not defined.</param>
        public OemIgnorePropertyAttribute(string section, string key, bool defaultValue)
        {
            // The OEM value is read once when the attribute is built, so later customization
            // changes are not seen by an existing instance.
            var engine = SystemInstances.Engine as IEngine3;

            // The default is used only when the key is absent, so an explicit false in the
            // customization overrides a true default.
            if (engine.OEMCustomization.HasValue(section, key))
            {
                this._isIgnoreProperty = engine.OEMCustomization.GetBoolValue(section, key);
            }
            else
            {
                this._isIgnoreProperty = defaultValue;
            }
        }

        public bool IsIgnoreProperty
        {
            get
            {
                return this._isIgnoreProperty;
            }
        }
    }
}
