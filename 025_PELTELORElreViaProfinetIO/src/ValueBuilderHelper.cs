/*
 * Wraps one builder value type and writes into it either a default value or named element values.
 * String values are quoted, while other values go in as plain text or as nested value types.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.ProfinetIO
{
    class ValueBuilderHelper
    {
        /// <summary>
        /// Every build method writes through this field. Replacing it via the property redirects
        /// later calls to another value type.
        /// </summary>
        private IBuilderValueType builderValueType;

        public IBuilderValueType BuilderValueType
        {
            get { return builderValueType; }
            set { builderValueType = value; }
        }

        public ValueBuilderHelper(IBuilderValueType valueTypeBuilder)
        {
            builderValueType = valueTypeBuilder;
        }

        #region build methods

        public void SetDefaultValue(string stValue)
        {
            builderValueType.SetDefaultValue(stValue);
        }

        public void AddElementValue(string name, string value)
        {
            // Strings are wrapped in single quotes, e.g. ("Name", "abc") stores 'abc'.
            builderValueType.AddElementValue(name, "'" + value + "'");
        }

        public void AddElementValue(string name, IConvertible value)
        {
            // A string argument binds to the string overload, being the more specific type. Only
            // non-string convertibles land here and are written unquoted via ToString, e.g. 5
            // becomes 5.
            builderValueType.AddElementValue(name, value.ToString());
        }

        public void AddElementValue(string name, IBuilderValueType valueType)
        {
            builderValueType.AddElementValue(name, valueType);
        }

        #endregion
    }
}
