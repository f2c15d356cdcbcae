/*
 * Converts between IEC literal text and .NET values using the language model's converters, parser
 * and scanner. The TryParse methods turn IEC integer, string and bool literals into values and
 * report failure instead of throwing, returning the default value or null. GetTypeClass parses a
 * type declaration to find its class, and Format uses that class to choose how a .NET value is
 * written back as IEC text. The parameter wrappers and CIPParameterSet go through these methods
 * for all value handling.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Parameters
{
    /// <summary>
    /// This is a convenience class for all value conversions working on IEC strings (adressed in .NET as string).
    /// This file uses ILanguageModelManager to address IEC strings in Elrevia
    /// </summary>
    class ConvertIEC
    {
        /// <summary>
        /// Both converters are created once, when the class is first used, and are shared by every
        /// call. Output uses decimal display.
        /// </summary>
        private static IConverterFromIEC fromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
        private static IConverterToIEC toIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);


        /// <summary>
        /// Tries to parse a Integer IEC string to a .NET numeric type T
        /// </summary>
        /// <typeparam name="T">The .NET type into which to convert</typeparam>
        /// <param name="stIEC">the IEC string e.g. "16#FF"</param>
        /// <param name="numericValue">the target typed value or the default of T</param>
        public static bool TryParseNumeric<T>(string stIEC, out T numericValue)
            where T : IConvertible
        {
            // The literal is parsed by GetInteger and the resulting object is converted with
            // IConvertible.ToType. Any exception, including an unparseable literal or an overflow,
            // returns false with default(T).
            try
            {
                object o = null;
                TypeClass tc;
                fromIEC.GetInteger(stIEC, out o, out tc);
                if (o != null && o is IConvertible)
                {
                    IConvertible iConv = o as IConvertible;
                    numericValue = (T)iConv.ToType(typeof(T), null);
                    return true;
                }
                else
                {
                    numericValue = default(T);
                    return false;
                }
            }
            catch
            {
                numericValue = default(T);
                return false;
            }
        }

        /// <summary>
        /// Tries to parse a Integer IEC string to a .NET numeric type T.
        /// The out value 'overflow' is true, if an OverflowException occured
        /// </summary>
        /// <typeparam name="T">The .NET type into which to convert</typeparam>
        /// <param name="stIEC">the IEC string e.g. "16#FF"</param>
        /// <param name="numericValue">the target typed value or the default of T</param>
        public static bool TryParseNumeric<T>(string stIEC, out T numericValue, out bool overflow)
            where T : IConvertible
        {
            // Overflow is reported separately from other failures. For example, "16#1FF" parses to
            // 511, and converting that to byte throws OverflowException, so overflow is set to
            // true. Every other failure leaves overflow false.
            try
            {
                object o = null;
                TypeClass tc;
                fromIEC.GetInteger(stIEC, out o, out tc);
                if (o != null && o is IConvertible)
                {
                    IConvertible iConv = o as IConvertible;
                    try
                    {
                        numericValue = (T)iConv.ToType(typeof(T), null); overflow = false;
                        return true;
                    }
                    catch(OverflowException)
                    {
                        numericValue = default(T); overflow = true;
                        return false;
                    }
                }
                else
                {
                    numericValue = default(T); overflow = false;
                    return false;
                }
            }
            catch
            {
                numericValue = default(T); overflow = false;
                return false;
            }
        }

        /// <summary>
        /// Works like the generic overload but takes the target type at runtime, and yields null
        /// instead of default(T) on failure.
        /// </summary>
        public static bool TryParseNumeric(string stIEC, Type type, out object numericValue)
        {
            try
            {
                object o = null;
                TypeClass tc;
                fromIEC.GetInteger(stIEC, out o, out tc);
                if (o != null && o is IConvertible)
                {
                    IConvertible iConv = o as IConvertible;
                    numericValue = iConv.ToType(type, null);
                    return true;
                }
                else
                {
                    numericValue = null;
                    return false;
                }
            }
            catch
            {
                numericValue = null;
                return false;
            }
        }


        /// <summary>
        /// No IEC parsing takes place here: an existing object is converted with ToType. Null or a
        /// non-IConvertible object returns false.
        /// </summary>
        public static bool TryConvert(object obj, Type targetType, out object objectValue)
        {
            try
            {
                if (obj != null && obj is IConvertible)
                {
                    IConvertible iConv = obj as IConvertible;
                    objectValue = iConv.ToType(targetType, null);
                    return true;
                }
                else
                {
                    objectValue = null;
                    return false;
                }
            }
            catch
            {
                objectValue = null;
                return false;
            }
        }


        /// <summary>
        /// The type text is parsed as a type declaration, and its class is returned. If the parser
        /// is not an IParser2 or any exception is thrown, the result is TypeClass.None, which the
        /// Write and Format paths treat as "not a string or bool".
        /// </summary>
        public static TypeClass GetTypeClass(string typeString)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(typeString, false, false, false, false);
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2; 
            try
            {
                if (parser != null)
                {
                    ICompiledType cType = parser.ParseTypeDeclaration();
                    bool b = cType.IsInteger;
                    if (cType != null)
                    {
                        return cType.Class;
                    }
                }
            }
            catch
            {
            }
            return TypeClass.None;
        }

        public static bool TryParseString(string stIEC, out string stValue)
        {
            // Exactly one leading and one trailing quote are stripped, so "'abc'" gives "abc"; the
            // inner text is returned as is.
            if (stIEC != null && stIEC.StartsWith("'") && stIEC.EndsWith("'"))
            {
                stValue = stIEC.Substring(1, stIEC.Length - 2); return true;
            }
            else
            {
                stValue = null; return false;
            }
        }
        public static bool TryParseBool(string stIEC, out bool bValue)
        {
            try
            {
                // Any exception from the converter returns false and sets bValue to false.
                bValue = fromIEC.GetBoolean(stIEC);
                return true;
            }
            catch
            {
                bValue = false;
                return false;
            }
        }

        /// <summary>
        /// The value is formatted by the class of the parameter's base type: single-byte strings go
        /// through the IEC string converter, Bool through the IEC bool converter, and everything
        /// else through ToString.
        /// </summary>
        internal static string Format(object propertyValue, IParameter param)
        {
            TypeClass tc = GetTypeClass(param.BaseType);
            if (tc == TypeClass.StringSingleByte)
            {
                return toIEC.GetSingleByteString(propertyValue.ToString());
            }
            else if (tc == TypeClass.Bool)
            {
                return toIEC.GetBoolean((bool)propertyValue);
            }
            else
            {
                return propertyValue.ToString();
            }
        }

    }
}
