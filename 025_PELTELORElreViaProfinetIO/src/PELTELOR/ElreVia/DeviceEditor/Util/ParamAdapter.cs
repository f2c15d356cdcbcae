using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    /// <summary>
    /// ParamAdapter is an abstract base class for implementations adapting parameters. Parameters are data elements (strings) in IEC format.
    /// A ParamAdapter gets a data element and provides a typed interface to the value of the data element.
    /// Beside the accessor methods all adapters provide Value and Exists for a common interface.
    /// </summary>
    public abstract class ParamAdapter
    {
        private IDataElement _parameter;

        protected abstract void Wrap(IDataElement param);

        /// <summary>
        /// Get or set a data element. As soon as the data element is available it is read.
        /// </summary>
        public IDataElement Parameter
        {
            // Assigning the parameter re-reads it at once through Wrap. If the underlying value
            // changes later, it is only picked up when Parameter is set again.
            get { return _parameter; }
            set
            {
                _parameter = value;
                // Wrap runs after the field is set, because the subclasses read it back through
                // Exists and Parameter.
                Wrap(_parameter);
            }
        }

        public ParamAdapter() { }

        /// <summary>
        /// This calls the virtual Wrap from the base constructor, before any subclass field
        /// initializers or constructor bodies run.
        /// </summary>
        public ParamAdapter(IDataElement param)
        {
            Parameter = param;
        }

        /// <summary>
        /// Make this parameter value accessible without the need to know the type of the value.
        /// </summary>
        public string Value
        {
            get
            {
                if (Exists)
                {
                    return Parameter.Value;
                }
                else
                {
                    return null;
                }

            }
        }

        /// <summary>
        /// Check ist the underlying parameter exists. This is like checking whether the wrapped value points to something.
        /// </summary>
        public bool Exists
        {
            get { return Parameter != null; }
        }
    }

    /// <summary>
    /// A StructParameter gives access to the components of a structure. It is important to note that if requested parts of the structure do not exit, the adapter just passes
    /// null as underlying parameter to the dependened adapter. All other adapters are handling data elements, which are null.
    /// As method Write for writing components of the structure is provided. Simple setting the value of a component is not possible since the value is read only.
    /// </summary>
    public class StructParameter : ParamAdapter
    {
        protected override void Wrap(IDataElement param)
        {
            // nothing special to do here
        }

        /// <summary>
        /// Returns the contents of a component as typed value.  If the component does not exist the underlying data element is null.
        /// </summary>
        /// <typeparam name="T"> The value is converted to the typed provided as type parameter. </typeparam>
        /// <param name="component"> Name of the component of the structure. Exact match. </param>
        /// <returns> Accessor to the value. </returns>
        public NumberParameter<T> ReadNumber<T>(string component) where T : IConvertible
        {
            NumberParameter<T> numPar = new NumberParameter<T>();
            // A missing component leaves a null data element. The adapter then reports Exists as
            // false and keeps default values.
            numPar.Parameter = Exists ? this.Parameter[component] : null;
            return numPar;
        }

        /// <summary>
        /// Access a boolean component. 
        /// </summary>
        /// <param name="component"> Name of the component. </param>
        /// <returns> Access to the value. Value of the component is null if the component does not exist or value of the componente is not a valis boolean. </returns>
        public BooleanParameter ReadBool(string component)
        {
            BooleanParameter boolPar = new BooleanParameter();
            boolPar.Parameter = Exists ? this.Parameter[component] : null;
            return boolPar;
        }

        /// <summary>
        /// Access a string component of the structure.
        /// </summary>
        /// <param name="component"> Name of the component of the structure. </param>
        /// <returns> Access to the value. </returns>
        public StringParameter ReadString(string component)
        {
            StringParameter strPar = new StringParameter();
            strPar.Parameter = Exists ? this.Parameter[component] : null;
            return strPar;
        }
        
        /// <summary>
        /// Access an array component of the structure. 
        /// </summary>
        /// <typeparam name="T"> Elements of the array are converted to this type. </typeparam>
        /// <param name="component"> Name of the component of the structure. Exact match.</param>
        /// <returns> Access to the value. </returns>
        public ArrayParameter<T> ReadArray<T>(string component) where T : IConvertible
        {
            ArrayParameter<T> arrPar = new ArrayParameter<T>();
            arrPar.Parameter = Exists ? this.Parameter[component] : null;
            return arrPar;
        }

        /// <summary>
        /// Access an array component of the structure with a fixed a priori check of the array size.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="component"> Name of the component of the structure. Exact match.</param>
        /// <param name="size"> Array must provide exactly this mnumber of elements.</param>
        /// <returns> Access to the value. </returns>
        public ArrayParameter<T> ReadArray<T>(string component, int size) where T : IConvertible
        {
            ArrayParameter<T> arrPar = new ArrayParameter<T>();
            arrPar.Parameter = Exists ? this.Parameter[component] : null;
            // The array is cut or padded with default(T) to exactly size elements. A missing
            // component gives size default elements, not null.
            arrPar.AdjustSize(size);
            return arrPar;
        }

        /// <summary>
        /// Access a component of the structure which is the structure itself.
        /// </summary>
        /// <param name="component"> Name of the component of the structure. Exact match.</param>
        /// <returns> Access to the value.</returns>
        public StructParameter ReadStruct(string component)
        {
            StructParameter strPar = new StructParameter();
            strPar.Parameter = Exists ? this.Parameter[component] : null;
            return strPar;
        }

        /// <summary>
        /// Write a string to a StringParameter. Apostophs are added if the parameter refers to a string type. Otherwise the string is written without modification.
        /// </summary>
        /// <param name="component"> Name of the component of the structure. </param>
        /// <param name="txt"> The string to write. </param>
        public void Write(string component, string txt)
        {
            // This throws if the struct itself was not found, because Parameter is null then. A
            // missing component is skipped without an error.
            IDataElement param = this.Parameter[component];
            if (param != null)
            {
                if (ConvertIEC.GetTypeClass(param.BaseType) == TypeClass.T_STRING)
                    param.Value = ConvertIEC.Format(txt ?? string.Empty, param);
                else
                    param.Value = txt;
                
            }
        }
        
        /// <summary>
        /// Write a numeric value. Value is formated into a string referring to the destiantion component of the structure.
        /// </summary>
        /// <param name="component"> Name of the component of the structure. </param>
        /// <param name="conv"> The numeric value to write. </param>
        public void Write(string component, IConvertible conv)
        {
            IDataElement param = this.Parameter[component];
            if (param != null)
            {
                // The invariant culture is used, so for example a double is always written with
                // a decimal point.
                string stValue = Convert.ToString(conv, System.Globalization.CultureInfo.InvariantCulture);
                param.Value = stValue;

            }
        }
    }

    /// <summary>
    /// Base class of parameter adapters, which rely on minimum and maximum values of a data element. 
    /// </summary>
    /// <typeparam name="T"> IConvertible. </typeparam>
    public class RangeParameter<T> : ParamAdapter
        where T : IConvertible
    {
        // default of min/max are 0, thus values are always valid until actually read from a parameter
        private T min = default(T);
        private T max = default(T);

        /// <summary>
        /// Wrap leaves min and max at default(T) when the parameter is missing, is not a range
        /// type, or a limit fails to parse.
        /// </summary>
        public RangeParameter()
        { 
        }

        /// <summary>
        /// Minimum value of the parameter. This value is C# respectivley .Net representiation of the IEC minimum values of the parameter.
        /// </summary>
        public T Minimum
        {
            get { return min; }
        }

        /// <summary>
        /// Maximum value of the parameter. This value is C# respectivley .Net representiation of the IEC maximum values of the parameter.
        /// </summary>
        public T Maximum
        {
            get { return max; }
        }

        protected override void Wrap(IDataElement param)
        {
            if (Exists && Parameter.IsRangeType)
            {
                // A failed parse resets the out field to default(T), so an unparseable limit
                // becomes 0.
                ConvertIEC.TryParseNumeric<T>(Parameter.MinValue, out min);
                ConvertIEC.TryParseNumeric<T>(Parameter.MaxValue, out max);
            }
        }
    }

    /// <summary>
    /// Adapter for data elements representing a basic numeric type (INT, DINT, UDINT, etc.). The is access the converted C#/.NET read in value of the underlaying parameter.
    /// </summary>
    /// <typeparam name="T"> The .NET representation of the data element as IConvertible. </typeparam>
    public class NumberParameter<T> : ParamAdapter where T : IConvertible
    {
        private T _numericValue;
        /// <summary>
        /// Stays false, and NumericValue stays default, while no parameter is wrapped. Once set to
        /// true it is not cleared when a missing parameter is assigned.
        /// </summary>
        private bool valid;

        public NumberParameter()
        {
            
        }
        /// <summary>
        /// Return the numeric value of the underlaying data element.
        /// </summary>
        public T NumericValue
        {
            get { return _numericValue; }
        }
        
        /// <summary>
        /// True if the underlying parameter contains a valid numerical value, false if the parameter exists but the string value cannot be converted into a numeric value.
        /// </summary>
        public bool Valid
        { 
            get { return valid; }
        }

        protected override void Wrap(IDataElement param)
        {   
            if (Exists)
            {
                // Parse failure leaves NumericValue at default(T).
                valid = ConvertIEC.TryParseNumeric<T>(param.Value, out _numericValue);
            }
        }

        /// <summary>
        /// Throws NullReferenceException if param is null.
        /// </summary>
        public static implicit operator T(NumberParameter<T> param)
        {
            return param.NumericValue;
        }       
    }

    /// <summary>
    /// Adapter for data elements representing a string (STRING type).
    /// The adapter accesses the string value by quotaion marks (') and removes the quotation marks provided by IEC.
    /// </summary>
    public class StringParameter : ParamAdapter
    {
        private bool _valid;
        private string _stStringValue;

        /// <summary>
        /// The string value of the underlying data element with all IEC quotaiton marks (') removed.
        /// </summary>
        public string StringValue
        {
            get { return _stStringValue; }
        }
        
        protected override void Wrap(IDataElement param)
        {
            if (Exists)
            {
                // Text without quotes at both ends gives a null StringValue. Escaped quotes and
                // dollar signs inside the text are read back as one character.
                _valid = ConvertIEC.TryParseString(param.Value, out _stStringValue);
            }
        }

        public static implicit operator string(StringParameter param)
        {
            return param.StringValue;
        }

        
    }

    /// <summary>
    /// Adapter for data elements representing an array (ARRAY type). 
    /// All array elements are read and stored in an array of the type provided as type parameter. Every single array element is converted to the provided type.
    /// Any information in the underlying array about value ranges and/or array bounds is ignored.
    /// </summary>
    /// <typeparam name="T"> The IConvertible C# equivalent of the elements of the underlying array. </typeparam>
    public class ArrayParameter<T> : ParamAdapter where T : IConvertible
    {
        private bool _valid;
        private T[] _arrayElements;

        protected override void Wrap(IDataElement param)
        {
            if (Exists)
            {
                // A malformed element throws out of CreateNumericArray and through the Parameter
                // setter, so callers see an exception rather than an invalid flag.
                _arrayElements = ParamUtil.CreateNumericArray<T>(param.Value, out _valid);
            }
        }

        /// <summary>
        /// Returns the array of converted reperesentations of the underlying data element.
        /// </summary>
        public T[] ArrayElements
        {
            get { return _arrayElements; }
        }

        public static implicit operator T[](ArrayParameter<T> param)
        {
            return param.ArrayElements;
        }

        internal void AdjustSize(int size)
        {
            // Resizing a null array creates a new one filled with default(T).
            if (_arrayElements == null || _arrayElements.Length != size)
            {
                Array.Resize<T>(ref _arrayElements, size);
            }
        }
    }

    /// <summary>
    /// Adapter for data elements representing a BOOL (T_BOOL).
    /// </summary>
    public class BooleanParameter : ParamAdapter
    {
        private bool _booleanValue;
        private bool valid;

        /// <summary>
        /// The value of the underlying data element read in as boolena C# type.
        /// </summary>
        public bool BooleanValue
        {
            get { return _booleanValue; }
        }
        
        protected override void Wrap(IDataElement param)
        {
            if (Exists)
            {
                // Text that is not a valid bool leaves BooleanValue false, which cannot be told
                // apart from a real FALSE.
                valid = ConvertIEC.TryParseBool(param.Value, out _booleanValue);
            }
        }

        public static implicit operator bool(BooleanParameter param)
        {
            return param.BooleanValue;
        }

        
    }

    /// <summary>
    /// Adapter for data elements representing an enumerated data elements (data elements with property isEnumeration == true).
    /// Provides the list of enumeration values converted to the user defined type.
    /// </summary>
    /// <typeparam name="T"> Enumeration values are converted to this type. </typeparam>
    public class EnumerationParameter<T> : ParamAdapter where T : IConvertible
    {
        /// <summary>
        /// Starts as an empty array, so EnumValues is never null.
        /// </summary>
        private ExtEnumerationValue<T>[] _enums = new ExtEnumerationValue<T>[0];

        protected override void Wrap(IDataElement param)
        {
            if (Exists && param.IsEnumeration)
            {
                IEnumerationDataElement enumData = param as IEnumerationDataElement;
                if (enumData != null)
                {
                    IEnumerationValue[] origEnums = enumData.EnumerationValues;
                    _enums = new ExtEnumerationValue<T>[origEnums.Length];
                    // Entries whose value does not parse as T stay null, so the array keeps the
                    // original positions and callers must skip null entries.
                    for (int n = 0; n < origEnums.Length; n++)
                    {
                        string sEnumValue = enumData.GetValueForEnumeration(origEnums[n]);
                        T parsedValue;
                        bool bSuccess = ConvertIEC.TryParseNumeric<T>(sEnumValue, out parsedValue);
                        if (bSuccess)
                        {
                            _enums[n] = new ExtEnumerationValue<T>(origEnums[n], parsedValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the list of enumeration values.
        /// </summary>
        public ExtEnumerationValue<T>[] EnumValues
        {
            get { return _enums; }
        }

        
    }

    /// <summary>
    /// Make operatuion on a parameter set easier. Obtain a parameter of a specified type and provide access to the value of this parameter.
    /// A ParamSetAdapter has functions to access no only all elementary types (number, boolean, string) but also to create an access to parameters of array, structure and enumeration type.
    /// </summary>
    public class ParameterSetAdapter
    {
        private IParameterSet2 pset;

        public ParameterSetAdapter(IParameterSet2 pset)
        {
            this.pset = pset;
        }

        /// <summary>
        /// Create an adapter for an array. All elements of the array are access with the converted basic type provided as type parameter.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="paramID"></param>
        /// <returns></returns>
        public ArrayParameter<T> ReadArray<T>(long paramID) where T : IConvertible
        {
            ArrayParameter<T> numPar = new ArrayParameter<T>();
            numPar.Parameter = pset.GetParameter(paramID);
            return numPar;
        }
        
        /// <summary>
        /// Create an adapter for an array. All elements of the array are access with the converted basic type provided as type parameter.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="paramID"></param>
        /// <param name="size"> The required size of the array.</param>
        /// <returns></returns>
        public ArrayParameter<T> ReadArray<T>(long paramID, int size) where T : IConvertible 
        {
            ArrayParameter<T> numPar = new ArrayParameter<T>();
            numPar.Parameter = pset.GetParameter(paramID);
            numPar.AdjustSize(size);
            return numPar;
        }

        /// <summary>
        /// Create an adapter for a structure. The adapter provides operations for accessing the components of the structure.
        /// </summary>
        /// <param name="paramID"></param>
        /// <returns></returns>
        public StructParameter ReadStruct(long paramID)
        {
            StructParameter strPar = new StructParameter();
            strPar.Parameter = pset.GetParameter(paramID);
            return strPar;
        }

        /// <summary>
        /// Create an adapter for a basic type (INT, DINT, UDINT, etc.). The adapter provides access to the underlying data element as numeric value.
        /// </summary>
        /// <typeparam name="T"> The .NET/C# value of the underlaying type.</typeparam>
        /// <param name="paramID"></param>
        /// <returns></returns>
        public NumberParameter<T> ReadNumber<T>(long paramID) where T : IConvertible
        {
            NumberParameter<T> numPar = new NumberParameter<T>();
            numPar.Parameter = pset.GetParameter(paramID);
            return numPar;
        }

        /// <summary>
        /// Create an adapter for accessing minimum and maximum values of a parameter.
        /// </summary>
        /// <typeparam name="T"> The .NET/C# value of the underlaying type.</typeparam>
        /// <param name="paramID"></param>
        /// <returns></returns>
        public RangeParameter<T> ReadRange<T>(long paramID) where T : IConvertible
        {
            RangeParameter<T> numPar = new RangeParameter<T>();
            numPar.Parameter = pset.GetParameter(paramID);
            return numPar;
        }

        /// <summary>
        ///  Create an adapter for accessing a parameter of type BOOL.
        /// </summary>
        /// <param name="paramID"></param>
        /// <returns></returns>
        public BooleanParameter ReadBool(long paramID)
        {
            BooleanParameter boolPar = new BooleanParameter();
            boolPar.Parameter = pset.GetParameter(paramID);
            return boolPar;
        }

        /// <summary>
        /// Create an adapter for accessing a parameter of type STRING.
        /// </summary>
        /// <param name="paramID"></param>
        /// <returns></returns>
        public StringParameter ReadString(long paramID)
        {
            StringParameter strPar = new StringParameter();
            strPar.Parameter = pset.GetParameter(paramID);
            return strPar;
        }

        /// <summary>
        ///  Create an adapter for acessing the enumeration values.
        /// </summary>
        /// <typeparam name="T"> Get names for values in form of this type.</typeparam>
        /// <param name="paramID"></param>
        /// <returns></returns>
        public EnumerationParameter<T> ReadEnumeration<T>(long paramID) where T : IConvertible
        {
            EnumerationParameter<T> enumPar = new EnumerationParameter<T>();
            enumPar.Parameter = pset.GetParameter(paramID);
            return enumPar;
        }

        /// <summary>
        /// Sets the value of the specified parameter. The value must have the format [byteOct1,byteOct2,byteOct3,byteOct4]
        /// </summary>
        /// <param name="paramID"></param>
        /// <param name="ipBytes"></param>
        public void Write(long paramID, byte[] ipBytes)
        {
            // A null array or one without exactly 4 bytes gives null text. Write then stores null,
            // or "'" + "'" on a STRING parameter.
            string txt = ParamUtil.CreateArrayStringFromIP(ipBytes);
            this.Write(paramID, txt);
        }

        /// <summary>
        /// Writes the specified text to the specified parameter. Apostrophs are added if the parameter refers to a string type. Otherwise the string is written without modification.
        /// </summary>
        /// <param name="paramID"></param>
        /// <param name="txt"></param>
        public void Write(long paramID, string txt)
        {
            IParameter param = pset.GetParameter(paramID);
            if (param != null)
            {
                // Each Write re-parses the parameter's type declaration to find its type class.
                if (ConvertIEC.GetTypeClass(param.BaseType) == TypeClass.T_STRING)
                    param.Value = ConvertIEC.Format(txt ?? string.Empty, param);
                else
                    param.Value = txt;
            }
        }

        /// <summary>
        /// Sets value of the parameter formatted as boolean. The String is 'TRUE' or 'FALSE'
        /// </summary>
        /// <param name="paramID"></param>
        /// <param name="boolValue"></param>
        public void Write(long paramID, bool boolValue)
        {
            IParameter param = pset.GetParameter(paramID);
            if (param != null)
            {
                // For a BOOL parameter the IEC boolean literal is written. For any other type,
                // bool.ToString gives "True" or "False".
                string txt = ConvertIEC.Format(boolValue, param);
                param.Value = txt;
            }
        }

        /// <summary>
        /// Sets value of the parameter formatted by default conversion.
        /// </summary>
        /// <param name="paramID"></param>
        /// <param name="value"></param>
        public void Write(long paramID, Object value)
        {
            IParameter param = pset.GetParameter(paramID);
            if (param != null)
            {
                string txt = ConvertIEC.Format(value, param);
                param.Value = txt;
            }
        }
    }

    /// <summary>
    /// This class provides some static functions which are usefull fpr accesing the data of param adapters.
    /// </summary>
    public class ParamUtil
    {
        /// <summary>
        /// For string values of arrays this a static method to convert the string into a array of converted values. 
        /// The string is obvisouly of form "[ 1, 2, 3, 4]" is converted into an array of form T[] {converted(1), converted(2), converted(3), converted(4)}.
        /// 
        /// </summary>
        /// <typeparam name="T"> The converted values are of this type. </typeparam>
        /// <param name="stValue"> The string contaionts the data.</param>
        /// <param name="error"> Always false; a conversion failure throws an exception. </param>
        /// <returns></returns>
        public static T[] CreateNumericArray<T>(string stValue, out bool error) where T : IConvertible
        {
            // Runs of whitespace become one space. Parts keep any leading spaces, and the IEC
            // parse has to accept them.
            string str = System.Text.RegularExpressions.Regex.Replace(stValue, @"\s+", " ");  //Removes occurrences of multiple blanks
            // Brackets and commas both split, so empty entries are dropped. "[]" gives an empty
            // array, and nested arrays are flattened.
            string[] stArr = str.Split(new char[] { '[', ',', ']' }, StringSplitOptions.RemoveEmptyEntries);
            T[] values = Array.ConvertAll<string, T>(stArr, part =>
                {
                    T val;
                    bool bOverflow;
                    if (ConvertIEC.TryParseNumeric<T>(part, out val, out bOverflow))
                    {
                        return val;
                    }
                    else
                    {
                        // Overflow and other parse failures throw here alike. The bOverflow result
                        // is not used.
                        throw new Exception("Error converting array: " + stValue);
                    }
                }
            );
            // The error output is always false, because failures throw instead.
            error = false;
            return values;
        }

        /// <summary>
        /// Static method for creating a string represantation for an array of byte.
        /// </summary>
        /// <param name="ipBytes"></param>
        /// <returns></returns>
        public static string CreateArrayStringFromIP(byte[] ipBytes)
        {
            if (ipBytes != null && ipBytes.Length == 4)
            {
                // Octets are written in decimal with ", " between them, so {10,0,0,1} gives "[10,
                // 0, 0, 1]".
                string val = "[" + ipBytes[0] +", "+ ipBytes[1] +", "+ ipBytes[2] +", "+ ipBytes[3] + "]";
                return val;
            }
            return null;
        }
    }

    /// <summary>
    /// As value of an enumeration OPC UA allows arbitrary data type. This class provide access to values of other type than string.
    /// </summary>
    /// <typeparam name="T"> The type with which the enumeration values should be represented. </typeparam>
    public class ExtEnumerationValue<T> : IEnumerationValue
    {
        String _identifier;
        string _visibleName;
        String _description;
        T _value;

        public ExtEnumerationValue(IEnumerationValue iEnum, T value)
        {
            _identifier = iEnum.Identifier;
            _visibleName = iEnum.VisibleName;
            _description = iEnum.Description;
            _value = value;

        }

        /// <summary>
        /// Enumeration atom converted to the provided type.
        /// </summary>
        public T Value
        {
            get { return _value; }
        }

        public string Identifier
        {
            get { return _identifier; }
        }

        public string VisibleName
        {
            get { return _visibleName; }
        }

        public string Description
        {
            get { return _description; }
        }
    }

}
