/*
 * Turns a .NET enum type into an enum type in a device description builder, with one entry per
 * enum value, each carrying a caption and an integer default value.
 */
using System;

using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.ProfinetIO
{
    class EnumBuilderHelper
    {
        internal static IBuilderEnumType CreateEnum<T>(IBuilder2 builder, string enumName, string baseType)
        {
            // T has no enum constraint, so a non-enum type is caught here and yields null without
            // touching the builder.
            if (!typeof(Enum).IsAssignableFrom(typeof(T)))
                return null;

            IBuilderEnumType refVal = ((IBuilder)builder).AddEnumType(enumName, baseType);
            foreach (T objVal in Enum.GetValues(typeof(T)))
            {
                string valName = Enum.GetName(typeof(T), objVal);
                Enum val = objVal as Enum;
                // The value is written as a decimal int. An underlying value outside the int range
                // makes Convert.ToInt32 throw OverflowException.
                string valValue = Convert.ToInt32(val).ToString();
                IBuilderStringRef refEn = ((IBuilder)builder).AddStringRef(string.Empty, enumName + "." + valName, valName);
                IBuilderValueType valType = ((IBuilder)builder).CreateValueType(baseType);
                valType.SetDefaultValue(valValue);
                refVal.AddEnum(valName, valType, refEn);
            }
            return refVal;
        }
    }
}
