/*
 * Converts between IEC literal text and .NET values, routing all parsing and formatting through
 * one shared converter pair taken from the language model manager. The numeric, boolean and string
 * parsers return false with a default out value instead of throwing. GetTypeClass parses a type
 * name into its type class, and Format uses that class to choose how a value is written back as
 * IEC text.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    class ConvertIEC
    {
        #region fields
        /// <summary>
        /// Created once, on first use of the class, and shared by every parse call; all numeric
        /// parsing goes through its GetInteger method.
        /// </summary>
        static IConverterFromIEC fromIEC = SystemInstances.LanguageModelMgr.GetConverterFromIEC();

        /// <summary>
        /// Shared formatter that Format uses for STRING and BOOL values.
        /// </summary>
        static IConverterToIEC toIEC = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.BaseAndEnum);			
        #endregion

        #region methods
        public static bool TryParseNumeric<T>(string stIEC, out T numericValue) where T : IConvertible
        {
            if (String.IsNullOrEmpty(stIEC))
            {                
                numericValue = default(T);
                return false;
            }
           
            try
            {
                object objValue = null;
                TypeClass typeClass = TypeClass.T_UNKNOWN;
                // GetInteger reads the IEC integer literal into objValue; any exception it throws,
                // including for malformed text, reaches the catch below and yields false.
                fromIEC.GetInteger(stIEC, out objValue, out typeClass);
                if (objValue is IConvertible)
                {
                    IConvertible intValue = objValue as IConvertible;
                    // ToType converts the parsed integer to T; a value that does not fit T throws
                    // here and is also reported as false.
                    numericValue = (T)intValue.ToType(typeof(T), null);
                    return true;
                }
                else
                {
                    numericValue = default(T);
                    return false;
                }
            }
            catch (Exception)
            {
                numericValue = default(T);
                return false;
            }
        }

        /// <summary>
        /// Works like the overload above but reports a range failure separately. For example, if
        /// the parsed value is 300 and T is byte, ToType throws OverflowException, so overflow
        /// becomes true and the result is false. An exception from GetInteger itself still leaves
        /// overflow false.
        /// </summary>
        public static bool TryParseNumeric<T>(string stIEC, out T numericValue, out bool overflow) where T : IConvertible
        {
            if (String.IsNullOrEmpty(stIEC))
            {
                numericValue = default(T);
                overflow = false;
                return false;
            }

            try
            {
                object objValue = null;
                TypeClass typeClass = TypeClass.T_UNKNOWN;
                fromIEC.GetInteger(stIEC, out objValue, out typeClass);
                if (objValue is IConvertible)
                {
                    IConvertible intValue = objValue as IConvertible;
                    try
                    {
                        numericValue = (T)intValue.ToType(typeof(T), null);
                        overflow = false;
                        return true;
                    }
                    catch (OverflowException)
                    {
                        numericValue = default(T);
                        overflow = true;
                        return false;
                    }
                }
                else
                {
                    numericValue = default(T);
                    overflow = false;
                    return false;
                }
            }
            catch (Exception)
            {
                numericValue = default(T);
                overflow = false;
                return false;
            }
        }

        /// <summary>
        /// Objects that are not IConvertible, including null, and conversions that throw give null
        /// and false.
        /// </summary>
        public static bool TryConvert(object obj, Type targetType, out object objectValue)
        {
            try
            {
                if (obj is IConvertible)
                {
                    IConvertible intValue = obj as IConvertible;
                    objectValue = intValue.ToType(targetType, null);
                    return true;
                }
                else
                {
                    objectValue = null;
                    return false;
                }
            }
            catch (Exception)
            {
                objectValue = null;
                return false;
            }
        }

        public static TypeClass GetTypeClass(string typeString)
        {
            // If the parser does not implement IParser2, returns no type, or anything throws, the
            // result is T_UNKNOWN.
            IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(typeString, false, false, false, false);
            IParser2 parser = SystemInstances.LanguageModelMgr.CreateParser(scanner) as IParser2;
            try
            {
                if (parser != null)
                {
                    ICompiledType ctype = parser.ParseTypeDeclaration();
                    if (ctype != null)
                    {
                        TypeClass t = ctype.Class;
                        return t;
                    }
                }
            }
            catch (Exception)
            { 
            }

            return TypeClass.T_UNKNOWN;
        }
        
        public static bool TryParseString(string stIEC, out string stValue)
        {
            // this is a simple implementation. Of the escapes within a string, only $' and $$ are read.
            if (stIEC != null && stIEC.StartsWith("'") && stIEC.EndsWith("'"))
            {
                // The quotes at both ends are dropped before unescaping, for example 'it$'s' gives
                // it's and 'a$$b' gives a$b.
                stValue = stIEC.Substring(1, stIEC.Length - 2).Replace("$'", "'").Replace("$$", "$");
                return true;
            }
            else
            {
                stValue = null;
                return false;
            }
        }

        public static bool TryParseBool(string stIEC, out bool bValue)
        {
            try
            {
                // Any exception from GetBoolean, such as for text it does not accept, is reported
                // as false with bValue false.
                bValue = fromIEC.GetBoolean(stIEC);
                return true;
            }
            catch (Exception)
            {
                bValue = false;
                return false;
            }
        }

        internal static string Format(object propertyValue, IDataElement param)
        {
            // The parameter's base type chooses the format, not the runtime type of propertyValue.
            // propertyValue must not be null, and it must be a bool when the base type is BOOL,
            // because it is cast directly.
            TypeClass tclass = ConvertIEC.GetTypeClass(param.BaseType);

            if (tclass == TypeClass.T_STRING)
                return toIEC.GetSingleByteString(propertyValue.ToString());

            if (tclass == TypeClass.T_BOOL)
            {
                return toIEC.GetBoolean((bool)propertyValue);
            }
            
            // Numbers and all other types fall back to plain ToString.
            return propertyValue.ToString();
        }

        #endregion
    }
}
