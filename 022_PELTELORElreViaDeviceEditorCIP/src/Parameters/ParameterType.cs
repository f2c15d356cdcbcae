using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Text.RegularExpressions;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Parameters
{
    /// <summary>
    /// This is an abstract class for all derived PropertyTypes, from there it's decided which type of Parameter
    /// should be used.
    /// </summary>
    public abstract class ParameterType
    {
        /// <summary>
        /// Setting Parameter runs Wrap, which caches the typed value; later changes to the data
        /// element are not seen until Parameter is set again.
        /// </summary>
        private IDataElement _parameter;

        /// <summary>
        /// Accessor of Parameter. Wraps the underlying IDataElement.
        /// </summary>
        public IDataElement Parameter
        {
            get
            {
                return _parameter;
            }

            set
            {
                _parameter = value;
                // Wrap is called even for null, so every override has to tolerate a missing
                // element; the ones shown check Exists.
                Wrap(_parameter);
            }
        }

        /// <summary>
        /// Can be derived to wrap a property containing children e.g. a composite type- or an array type
        /// </summary>
        /// <param name="param"></param>
        protected abstract void Wrap(IDataElement param);

        /// <summary>
        /// Equivalent to Value
        /// </summary>
        public string Value
        {
            get { if (Exists) return Parameter.Value; return null; }
        }

        /// <summary>
        /// True if the Parameter being wrapped is not null.
        /// </summary>
        public bool Exists
        {
            get
            {
                return (this.Parameter != null);
            }
        }

        /// <summary>
        /// Parameter Constructor
        /// </summary>
        public ParameterType()
        {
        }

        /// <summary>
        /// Parameter Constructor
        /// </summary>
        /// <param name="param"></param>
        public ParameterType(IDataElement param)
        {
            // This calls the virtual Wrap from the base constructor, before fields initialised in
            // a derived constructor body are set.
            this.Parameter = param;
        }
    }

    /// <summary>
    /// This class represents a parameter of the associated device, e.g. a member of a struct or variable.
    /// </summary>
    public class StructParameter : ParameterType
    {
        /// <summary>
        /// Wraps the underlying IDataElement.
        /// </summary>
        /// <param name="param"></param>
        protected override void Wrap(IDataElement param)
        {
        }

        /// <summary>
        /// Returns a NumberParameter wrapping the component.
        /// </summary>
        public NumberParameter<T> ReadNumber<T>(string component)
            where T : IConvertible
        {
            // The indexer is used on Parameter without a null check, so a StructParameter whose
            // Exists is false throws here.
            return new NumberParameter<T>() { Parameter = Parameter[component] };
        }

        /// <summary>
        /// Returns a BooleanParameter wrapping the component
        /// </summary>
        public BooleanParameter ReadBool(string component)
        {
            return new BooleanParameter() { Parameter = Parameter[component] };
        }

        /// <summary>
        /// Returns a StringParameter wrapping the component
        /// </summary>
        public StringParameter ReadString(string component)
        {
            return new StringParameter() { Parameter = Parameter[component] };
        }

        /// <summary>
        /// Returns an ArrayParameter wrapping the component
        /// </summary>
        public ArrayParameter<T> ReadArray<T>(string component)
            where T : IConvertible
        {
            return new ArrayParameter<T>() { Parameter = Parameter[component] };
        }

        public EnumerationParameter<T> ReadEnumeration<T>(string component)
            where T : IConvertible
        {
            return new EnumerationParameter<T>() { Parameter = Parameter[component] };
        }

        //try to write stupid array type if possible..
        public void Write(string component, byte[] ipBytes)
        {
            // Unlike the parameter-set version, this accepts any length and writes every byte;
            // null input gives a null text.
            string txt = ParamUtil.CreateByteArrayString(ipBytes);
            Write(component, txt);
        }

        // with base type "string"  -> transform to 'value' before writing
        public void Write(string component, string txt)            
        {
            IDataElement param = Parameter[component];
            if (param != null)
            {
                TypeClass tc = ConvertIEC.GetTypeClass(param.BaseType);
                if (tc == TypeClass.StringSingleByte)
                {
                    param.Value = "'" + txt + "'";
                }
                else
                {
                    param.Value = txt;
                }               
            }
        }

        /// <summary>
        /// Uses Convert.ToString with the current culture and does not add quotes, so it is not
        /// meant for string-typed components.
        /// </summary>
        public void Write(string component, IConvertible conv)
        {
            IDataElement param = Parameter[component];
            if (param != null)
            {
                string txt = System.Convert.ToString(conv);
                param.Value = txt;
            }
        }


    }


    /// <summary>
    /// This class represents a range info parameter.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RangeParameter<T> : ParameterType
        where T : IConvertible
    {
        private T min;
        private T max;

        public T Minimum
        {
            get { return min; }
        }

        public T Maximum
        {
            get { return max; }
        }

        /// <summary>
        /// Wraps the underlying Parameters for range minimum and maximum
        /// </summary>
        /// <param name="param"></param>
        protected override void Wrap(IDataElement param)
        {
            // Both bounds stay at the default of T if the element is not a range type or a bound
            // cannot be parsed.
            if (Exists && Parameter.IsRangeType)
            {
                ConvertIEC.TryParseNumeric<T>(Parameter.MinValue, out min);
                ConvertIEC.TryParseNumeric<T>(Parameter.MaxValue, out max);
            }
        }
    }

    /// <summary>
    /// This class represents a parameter of the associated device providing a numeric value.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class NumberParameter<T> : ParameterType
        where T : IConvertible
    {
        private T _numericValue;
        private bool valid;

        /// <summary>
        /// Getter for the wrapped value of the generic type.
        /// </summary>
        public T NumericValue
        {
            get { return _numericValue; }
        }

        /// <summary>
        /// Parse the change parameter to the generic IConvertible. Wraps the underlying
        /// parameter.
        /// </summary>
        /// <param name="param"></param>
        protected override void Wrap(IDataElement param)
        {
            if (Exists)
            {
                // On a parse failure NumericValue is the default of T; valid is not exposed, so
                // zero and "unparsable" look the same.
                valid = ConvertIEC.TryParseNumeric<T>(param.Value, out _numericValue);
            }
        }

        /// <summary>
        /// Implicit operator converting the parameter to its wrapped value.
        /// </summary>
        /// <param name="param"></param>
        public static implicit operator T(NumberParameter<T> param)
        {
            // A null wrapper throws NullReferenceException here.
            return param.NumericValue;
        }
    }

    /// <summary>
    /// This class represents a string parameter.
    /// </summary>
    public class StringParameter : ParameterType
    {
        private bool _valid;
        private string _stStringValue;

        public string StringValue
        {
            get { return _stStringValue; }
        }

        /// <summary>
        /// Parses the change parameter to a string. Wraps the underlying parameter.
        /// </summary>
        /// <param name="param"></param>
        protected override void Wrap(IDataElement param)
        {
            if (Exists)
            {
                // Only quoted literals are accepted; any other value leaves StringValue null.
                _valid = ConvertIEC.TryParseString(param.Value, out _stStringValue);
            }
        }

        /// <summary>
        /// Implicit converter to member type string.
        /// </summary>
        /// <param name="param"></param>
        public static implicit operator string(StringParameter param)
        {
            return param.StringValue;
        }
    }

    /// <summary>
    /// This class represents an array parameter of generic .NET type T
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ArrayParameter<T> : ParameterType
        where T : IConvertible
    {
        private bool _valid;
        private T[] _arrayElements;

        /// <summary>
        /// Parses the values in the array using Regex.
        /// </summary>
        /// <param name="param"></param>
        protected override void Wrap(IDataElement param)
        {
            if (Exists)
            {
                // CreateNumericArray throws when an element does not parse, and Wrap does not
                // catch it, so setting Parameter on a non-numeric array throws.
                _arrayElements = ParamUtil.CreateNumericArray<T>(param.Value, out _valid);
            }
        }

        /// <summary>
        /// The typed array elements of the parameter
        /// </summary>
        public T[] ArrayElements
        {
            get { return _arrayElements; }
        }

        /// <summary>
        /// Implicit operator converting the parameter to its typed ArrayElements.
        /// </summary>
        /// <param name="param"></param>
        public static implicit operator T[](ArrayParameter<T> param)
        {
            return param.ArrayElements;
        }
    }

    /// <summary>
    /// This class represents a boolean parameter.
    /// </summary>
    public class BooleanParameter : ParameterType
    {
        private bool _booleanValue;
        private bool valid;

        public bool BooleanValue
        {
            get { return _booleanValue; }
        }

        /// <summary>
        /// Parses the change parameter to a bool. Wraps the underlying parameter.
        /// </summary>
        /// <param name="param"></param>
        protected override void Wrap(IDataElement param)
        {
            if (Exists)
            {
                // A value that is not an IEC boolean reads as false.
                valid = ConvertIEC.TryParseBool(param.Value, out _booleanValue);
            }
        }

        /// <summary>
        /// Implicit operator converting to a Boolean
        /// </summary>
        /// <param name="param"></param>
        public static implicit operator bool(BooleanParameter param)
        {
            return param.BooleanValue;
        }
    }

    /// <summary>
    /// This class represents an enumeration parameter. 
    /// </summary>
    public class EnumerationParameter<T> : ParameterType
        where T : IConvertible
    {
        /// <summary>
        /// Starts as an empty array, so EnumValues is never null even if nothing is wrapped.
        /// </summary>
        private ExtEnumerationValue<T>[] _enums = new ExtEnumerationValue<T>[0];

        /// <summary>
        /// Extended string values of the parameter, providing the enumeration type.
        /// </summary>
        public ExtEnumerationValue<T>[] EnumValues
        {
            get { return _enums; }
        }

        /// <summary>
        /// Parses the  values in _enums.
        /// </summary>
        /// <param name="param"></param>
        protected override void Wrap(IDataElement param)
        {
            if (Exists && param.IsEnumeration)
            {
                IEnumerationDataElement enumDataElement = param as IEnumerationDataElement;
                if (enumDataElement != null)
                {
                    IEnumerationValue[] values = enumDataElement.EnumerationValues;
                    _enums = new ExtEnumerationValue<T>[values.Length];
                    for (int i = 0; i < values.Length; i++)
                    {
                        T typedValue;
                        // Entries whose value does not convert to T stay null, so EnumValues keeps
                        // one slot per enumeration value but may hold null.
                        if (ConvertIEC.TryParseNumeric<T>(enumDataElement.GetValueForEnumeration(values[i]), out typedValue))
                        {
                            _enums[i] = new ExtEnumerationValue<T>(values[i], typedValue);
                        }
                    }
                }
            }
        }
    }
}
