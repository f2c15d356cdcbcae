/*
 * Checks a soft parameter definition with FluentValidation, mostly by parsing its text fields
 * against the IEC type chosen in ParameterType. The constructor registers every rule once, and a
 * When guard on the type means each parameter meets only the default, minimum and maximum checks
 * for its own type; name, units, variable mapping, enum and alias rules sit beside them. Typed
 * checks parse the Default, Min and Max strings through TypeDescriptor converters, first turning
 * "16#" literals into decimal text, while TIME limits go through IecDateTimeToDateTime instead.
 * The parsing predicates catch conversion exceptions and return false, so bad text shows as a
 * failed rule rather than a thrown error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using FluentValidation;
using EvreZo.Common.SoftParameters;

// ReSharper disable once CheckNamespace
namespace EvreZo.Common.Plugin.DriveCustomization.Models.FluentValidation
{
    /// <summary>
    /// Its only state is the character list, so one instance can validate many parameters in turn.
    /// </summary>
    internal class SoftParameterValidator : AbstractValidator<ISoftParameter6>
    {
        /// <summary>
        /// Substrings that Name and Units must not contain; it is filled in the constructor before
        /// any rule that reads it can run.
        /// </summary>
        private List<string> illegalCharacters;

        public SoftParameterValidator()
        {
            illegalCharacters = new List<string>()
            {
               "`","\"","'","&","<",">"
            };
            // Each Default rule parses the string as the CLR type that stands for the IEC type:
            // BYTE via Is<byte> accepts "255" and "16#FF" (read as 255) but rejects "256".
            RuleFor(parameter => parameter.Default)
                .Must(Is<byte>)
                .WithMessage("Default Value is Not a Byte")
                .When(parameter => parameter.ParameterType == ParameterType.BYTE);

            RuleFor(parameter => parameter.Default)
                .Must(Is<int>)
                .WithMessage("Default Value is Not a DINT (32bit integer)")
                .When(parameter => parameter.ParameterType == ParameterType.DINT);

            // WORD and DWORD have their own checks, which take only base-16 digits after "16#",
            // whereas Is<T> reads the radix from the prefix.
            RuleFor(parameter => parameter.Default)
                .Must(WordCheck)
                .WithMessage("Default Value is Not a WORD")
                .When(parameter => parameter.ParameterType == ParameterType.WORD);

            RuleFor(parameter => parameter.Default)
                .Must(DWordCheck)
                .WithMessage("Default Value is Not a DWORD")
                .When(parameter => parameter.ParameterType == ParameterType.DWORD);

            // ENUM is checked against ushort, the same as UINT, so an enum default must lie
            // between 0 and 65535.
            RuleFor(parameter => parameter.Default)
                .Must(Is<ushort>)
                .WithMessage("Default Value is Not a UINT (Enum value)")
                .When(parameter => parameter.ParameterType == ParameterType.ENUM);

            RuleFor(parameter => parameter.Default)
                .Must(Is<short>)
                .WithMessage("Default Value is Not a INT (16bit integer)")
                .When(parameter => parameter.ParameterType == ParameterType.INT);

            // REAL takes no hex form: "16#..." text does not parse as a float, so the rule fails.
            RuleFor(parameter => parameter.Default)
                .Must(IsNoHex<float>)
                .WithMessage("Default Value is Not a REAL")
                .When(parameter => parameter.ParameterType == ParameterType.REAL);

            RuleFor(parameter => parameter.Default)
                .Must(Is<sbyte>)
                .WithMessage("Default Value is Not a SINT")
                .When(parameter => parameter.ParameterType == ParameterType.SINT);

            RuleFor(parameter => parameter.Default)
                .Must((a,p) => {
                      // Only STRING checks Default length. A null Default passes, and with
                      // MaxStringLength 10 an 11-character default fails.
                      if (p!=null && p.Length > a.MaxStringLength) {
                          return false;
                      }
                      return true;
                })
                .WithMessage("Default Value is longer than String Length")
                .When(softParameter => softParameter.ParameterType == ParameterType.STRING);

            RuleFor(parameter => parameter.Default)
                .Must(TimeCheck)
                .WithMessage("Default Value is Not a TIME")
                .When(parameter => parameter.ParameterType == ParameterType.TIME);

            RuleFor(parameter => parameter.Default)
                .Must(TimeOfDayCheck)
                .WithMessage("Default Value is Not a TIME_OF_DAY")
                .When(parameter => parameter.ParameterType == ParameterType.TIME_OF_DAY);

            RuleFor(parameter => parameter.Default)
                .Must(DateCheck)
                .WithMessage("Default Value is Not a DATE")
                .When(parameter => parameter.ParameterType == ParameterType.DATE);

            RuleFor(parameter => parameter.Default)
                .Must(DateTimeCheck)
                .WithMessage("Default Value is Not a DATE_AND_TIME")
                .When(parameter => parameter.ParameterType == ParameterType.DATE_AND_TIME);

            RuleFor(parameter => parameter.Default)
                .Must(Is<uint>)
                .WithMessage("Default Value is Not a UDINT (unsigned 32bit integer)")
                .When(parameter => parameter.ParameterType == ParameterType.UDINT);

            RuleFor(parameter => parameter.Default)
                .Must(Is<ushort>)
                .WithMessage("Default Value is Not a UINT (unsigned 16bit integer)")
                .When(parameter => parameter.ParameterType == ParameterType.UINT);

            RuleFor(parameter => parameter.Default)
                .Must(Is<byte>)
                .WithMessage("Default Value is Not a USINT (unsigned 8bit integer)")
                .When(parameter => parameter.ParameterType == ParameterType.USINT);

            // Min and max rules exist only for these seven numeric types; BYTE, WORD, DWORD and
            // ENUM get no range check, and TIME uses TimeLimitTest.
            RuleFor(parameter => parameter)
                .Must(MinTest<short>)
                .WithMessage("Min Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.INT);

            RuleFor(parameter => parameter)
                .Must(MinTest<int>)
                .WithMessage("Min Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.DINT);

            RuleFor(parameter => parameter)
                .Must(MinTestNoHex<float>)
                .WithMessage("Min Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.REAL);

            RuleFor(parameter => parameter)
                .Must(MinTest<sbyte>)
                .WithMessage("Min Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.SINT);

            RuleFor(parameter => parameter)
                .Must(MinTest<ushort>)
                .WithMessage("Min Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.UINT);

            RuleFor(parameter => parameter)
                .Must(MinTest<byte>)
                .WithMessage("Min Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.USINT);

            RuleFor(parameter => parameter)
                .Must(MinTest<uint>)
                .WithMessage("Min Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.UDINT);


            // For TIME, min, max and default are checked in one rule, because all three must first
            // be converted to TimeSpan.
            RuleFor(parameter => parameter)
                .Must(TimeLimitTest)
                .WithMessage("Min/Max Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.TIME);

            // Max rules mirror the min rules type for type, so one parameter can collect both a
            // min error and a max error.
            RuleFor(parameter => parameter)
                .Must(MaxTest<short>)
                .WithMessage("Max Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.INT);

            RuleFor(parameter => parameter)
                .Must(MaxTest<int>)
                .WithMessage("Max Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.DINT);

            RuleFor(parameter => parameter)
                .Must(MaxTestNoHex<float>)
                .WithMessage("Max Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.REAL);

            RuleFor(parameter => parameter)
                .Must(MaxTest<sbyte>)
                .WithMessage("Max Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.SINT);

            RuleFor(parameter => parameter)
                .Must(MaxTest<ushort>)
                .WithMessage("Max Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.UINT);

            RuleFor(parameter => parameter)
                .Must(MaxTest<byte>)
                .WithMessage("Max Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.USINT);

            RuleFor(parameter => parameter)
                .Must(MaxTest<uint>)
                .WithMessage("Max Value Error")
                .When(parameter => parameter.ParameterType == ParameterType.UDINT);

            // Null units pass, because IllegalCharacterCheck skips null.
            RuleFor(parameter => parameter.Units)
                .Must(IllegalCharacterCheck)
                .WithMessage("Illegal character in parameter units");

            // FluentValidation length rules skip a null value, so this rule fails only an empty
            // name.
            RuleFor(parameter => parameter.Name)
                .MinimumLength(1)
                .WithMessage("Parameter name must not be null");
            // A 21-character name passes; a 22-character name fails.
            RuleFor(parameter => parameter.Name)
                .MaximumLength(21)
                .WithMessage("Parameter name must not exceed 21 characters");
            RuleFor(parameter => parameter.Name)
                .Must(IllegalCharacterCheck)
                .WithMessage("Illegal character in parameter name");

            // Compares the parameter type with the mapped variable's type. A parameter that is
            // neither multi nor alias fails here when it has no variable.
            RuleFor(parameter => parameter.ParameterType)
                .Must((a, p) =>
                {
                    if (a.IsMultiParameter) return true; // Exclude multi elements from variable mapping
                    if (a.IsAliasParameter) return true; // Exclude alias data items from variable mapping
                    var variable = a.Variable;
                    if (variable == null) return false;
                    // For an array variable, the element type name is compared, so an array of
                    // DINT matches like a plain DINT.
                    var variableTypeName = variable.Type is PELTELOR.ElreVia.Core.LanguageModel.IArrayType arrayType
                        ? arrayType.Base.ToString()
                        : variable.Type.ToString();

                    if (a.ParameterType == ParameterType.ENUM) // Enum typing checking
                    {
                        // ENUM accepts a variable whose type name is UINT in any case, or one
                        // whose type class is Enumeration; the class is read from a.Variable.Type
                        // itself, not from the array base.
                        if (variableTypeName.ToUpperInvariant() != "UINT" && a.Variable.Type.Class != PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Enumeration)
                        {
                            return false;
                        }
                    }
                    else if (a.ParameterType == ParameterType.STRING) // String type checking
                    {
                        // STRING accepts any type name that begins with STRING in any case, so
                        // longer names starting that way also pass.
                        if (!variableTypeName.ToUpperInvariant().StartsWith("STRING"))
                        {
                            return false;
                        }
                    }
                    else // Other types checking
                    {
                        // All other types need an exact, case-sensitive match between the variable
                        // type name and the enum member name: DINT needs "DINT".
                        if (variableTypeName != a.ParameterType.ToString())
                        {
                            return false;
                        }
                    }
                    return true;
                })
                .WithMessage("Parameter Type does not match Mapped Variable Type");

            // By default FluentValidation applies When to every validator before it in the chain,
            // so alias and multi parameters may leave the mapping blank. The Must here always
            // returns true, which leaves NotEmpty as the test that can fail.
            RuleFor(softParameter => softParameter.ValuePointerOverride)
                .NotEmpty()
                .WithMessage("Mapped Variable cannot be blank")
                .Must((softParameter, p) => true)
                .When(parameter => !parameter.IsAliasParameter && !parameter.IsMultiParameter)
                .WithMessage("Variable Mapping Error");

            // EnumId must be non-null for ENUM parameters; other types skip this rule.
            RuleFor(parameter => parameter.EnumId)
                .Must((a, p) => p != null)
                .When(parameter => parameter.ParameterType == ParameterType.ENUM)
                .WithMessage("Parameter Enum not set");
            
            RuleFor(parameter => parameter.OverlayParameterTag)
                .Must((a, p) =>
                {
                    var reason = string.Empty;
                    var aliasChecker = new AliasParameterTypeChecker();
                    // Passes the parameter type name and the overlay type to
                    // AliasParameterTypeChecker; the reason it sets is discarded, so any failure
                    // shows only the generic message.
                    return aliasChecker.ValidAlias(a.ParameterType.ToString(), a.OverlayParameterType, out reason);
                })
                .When(parameter => parameter.IsAliasParameter)
                .WithMessage("Invalid alias parameter");

        }
        /// <summary>
        /// Returns false at the first listed substring found; null or empty text returns true.
        /// </summary>
        private bool IllegalCharacterCheck(string arg)
        {
             if(arg != null){
                foreach(string character in illegalCharacters){
                    if(arg.Contains(character)){
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Hex text such as "16#FFFF" parses through Convert.ToUInt16 in base 16, and "16#10000"
        /// overflows into the catch. Decimal text goes through ushort.TryParse, so "-1" fails. A
        /// null arg throws in StartsWith and is caught.
        /// </summary>
        private bool WordCheck(string arg)
        {
            try
            {
                if (arg.StartsWith("16#"))
                {
                    var test = Convert.ToUInt16(arg.Split('#')[1],16);
                    return true;
                }
                ushort result;
                if( ushort.TryParse(arg, out result)){
                    return true;
                }
            }
            catch
            {
                // ignored
            }
            return false;
        }
        /// <summary>
        /// Same as WordCheck with 32-bit limits: "16#FFFFFFFF" passes, while "4294967296" fails.
        /// </summary>
        private bool DWordCheck(string arg)
        {
            try
            {
                if (arg.StartsWith("16#"))
                {
                    var test = Convert.ToUInt32(arg.Split('#')[1],16);
                    return true;
                }
                uint result;
                if( uint.TryParse(arg, out result)){
                    return true;
                }
            }
            catch
            {
                // ignored
            }
            return false;
        }

        /// <summary>
        /// Only the prefix is tested, case-insensitively, so "TOD#12:00" passes and so does "tod#"
        /// followed by anything. Null throws and lands in the catch.
        /// </summary>
        private bool TimeOfDayCheck(string arg)
        {
            try
            { 
                return arg.ToLowerInvariant().StartsWith("tod#") || arg.ToLowerInvariant().StartsWith("time_of_day");
            }
            catch
            {
                //ignored
            }
            return false;
        }

        /// <summary>
        /// A prefix test only. Because "time" also begins "time_of_day", a TIME_OF_DAY literal
        /// passes here too.
        /// </summary>
        private bool TimeCheck(string arg)
        {
            try
            {
                return arg.ToLowerInvariant().StartsWith("t#") || arg.ToLowerInvariant().StartsWith("time");
            }
            catch
            {
                //ignored
            }
            return false;
        }

        /// <summary>
        /// A prefix test only. The "date" prefix also matches "date_and_time" text.
        /// </summary>
        private bool DateCheck(string arg)
        {
            try
            {
                return arg.ToLowerInvariant().StartsWith("d#") || arg.ToLowerInvariant().StartsWith("date");
            }
            catch
            {
                // ignored
            }
            return false;
        }

        /// <summary>
        /// A prefix test only: "dt#" or "date_and_time" in any case.
        /// </summary>
        private bool DateTimeCheck(string arg)
        {
            try
            {
                return arg.ToLowerInvariant().StartsWith("dt#") || arg.ToLowerInvariant().StartsWith("date_and_time");
            }
            catch
            {
                //ignored
            }
            return false;
        }


        /// <summary>
        /// Min, Max and Default must all convert. A null one yields null, .Value then throws, and
        /// the catch returns false. Example: Min "T#1s", Max "T#10s" and Default "T#5s" pass;
        /// Default "T#11s" fails the last comparison.
        /// </summary>
        public bool TimeLimitTest(ISoftParameter6 input)
        {
            try
            {
                var minTime = IecDateTimeToDateTime(input.Min);
                var maxTime = IecDateTimeToDateTime(input.Max);
                var defaultTime = IecDateTimeToDateTime(input.Default);

                if (minTime.Value > maxTime.Value)
                    return false;

                if (defaultTime.Value < minTime.Value)
                    return false;

                if (defaultTime.Value > maxTime.Value)
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Reads Min, with null taken as empty, converts "16#" text to decimal, then requires Min ≤
        /// Default in T. For INT, Min "-10" with Default "5" passes, while Default "-11" fails.
        /// Text that does not parse as T ends in the catch and returns false.
        /// </summary>
        public bool MinTest<T>(ISoftParameter6 input) where T:IComparable
        {

            try
            {
                var minValue = input.Min ?? string.Empty;
                if (minValue.StartsWith("16#"))
                {
                    minValue = HexToDecimal<T>(minValue);
                }
                // The converter throws when the value lies outside T's range, so Min "40000" for a
                // short fails here.
                var targetMin = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(minValue);
                // MinValue finds T's lower bound from the runtime type of the parsed value.
                if (targetMin.CompareTo(MinValue<T>(targetMin.GetType())) < 0)
                {
                    return false;
                }
                var defaultValue = input.Default ?? string.Empty;
                if (defaultValue.StartsWith("16#")){
                        defaultValue = HexToDecimal<T>(defaultValue);
                }
                var targetValue = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(defaultValue);
                return targetMin.CompareTo(targetValue) <= 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same as MinTest but with no hex handling; it is used for REAL, where "16#" text is not a
        /// number.
        /// </summary>
        public bool MinTestNoHex<T>(ISoftParameter6 input) where T : IComparable
        {

            try
            {
                var targetMin = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(input.Min);
                if (targetMin.CompareTo(MinValue<T>(targetMin.GetType())) < 0)
                {
                    return false;
                }
                var targetValue = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(input.Default);
                return targetMin.CompareTo(targetValue) <= 0;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Mirror of MinTest: Max, with null taken as empty, must parse as T and be ≥ Default.
        /// </summary>
        public bool MaxTest<T>(ISoftParameter6 input)  where T:IComparable
        {
            try
            {
                var maxValue = input.Max ?? string.Empty;
                if (maxValue.StartsWith("16#")){
                        maxValue = HexToDecimal<T>(maxValue);
                }
                var maxTarget = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(maxValue);
                if (maxTarget.CompareTo(MaxValue<T>(maxTarget.GetType())) > 0)
                {
                    return false;
                }
                var defaultValue = input.Default ?? string.Empty;
                if (defaultValue.StartsWith("16#"))
                {
                    // Default hex is converted here with NumberStyles.HexNumber instead of
                    // HexToDecimal, so the digits after '#' are always read as base 16. A uint is
                    // read into a long, so "16#FFFFFFFF" gives 4294967295; for other types
                    // int.Parse gives -1.
                    defaultValue = (typeof(T) == typeof(uint) ? long.Parse(defaultValue.Split('#')[1], NumberStyles.HexNumber) : int.Parse(defaultValue.Split('#')[1], NumberStyles.HexNumber)).ToString();
                }
                var targetValue = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(defaultValue);
                return maxTarget.CompareTo(targetValue) >= 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// REAL counterpart of MaxTest, with no hex parsing.
        /// </summary>
        public bool MaxTestNoHex<T>(ISoftParameter6 input)  where T:IComparable
        {
            try
            {
                var maxTarget = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(input.Max);
                if (maxTarget.CompareTo(MaxValue<T>(maxTarget.GetType())) > 0)
                {
                    return false;
                }
                var targetValue = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(input.Default);
                return maxTarget.CompareTo(targetValue) >= 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Succeeds when the text converts to T; the converted value is thrown away. For SINT,
        /// "16#7F" becomes "127" and passes, while "16#80" becomes "128" and fails. Null input
        /// throws in StartsWith and returns false.
        /// </summary>
        public bool Is<T>(string input)
        {
            try
            {
                if (input.StartsWith("16#")){
                    input = HexToDecimal<T>(input);
                }
                TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(input);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same conversion test without the "16#" step.
        /// </summary>
        public bool IsNoHex<T>(string input)
        {
            try
            {
                TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(input);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// IEC hex text as decimal text: "16#FF" gives "255", the part before '#' being the radix.
        /// A uint value is read as a long, so values above 16#7FFFFFFF stay positive.
        /// </summary>
        private string HexToDecimal<T>(string value)
        {
            // Callers pass only text that starts with "16#", so the radix here is 16 in practice.
            // For types other than uint, Convert.ToInt32 reads "16#FFFFFFFF" as -1 through two's
            // complement.
            return (typeof(T) == typeof(uint) ? Convert.ToInt64(value.Split('#')[1], int.Parse(value.Split('#')[0].Trim())) : Convert.ToInt32(value.Split('#')[1], int.Parse(value.Split('#')[0].Trim()))).ToString();
        }

        /// <summary>
        /// Returns T's upper bound for the seven numeric types the range rules use. Any other type
        /// reaches ChangeType(null, ...), which throws InvalidCastException for a value type, so
        /// the calling test fails through its catch.
        /// </summary>
        private T MaxValue<T>(Type type) where T:IComparable
        {
            if ( type == typeof(float))
                return (T)Convert.ChangeType(float.MaxValue, typeof(T));

            if (type == typeof(byte))
                return (T)Convert.ChangeType(byte.MaxValue, typeof(T));

            if (type == typeof(short))
                return (T)Convert.ChangeType(short.MaxValue, typeof(T));

            if (type == typeof(int))
                return (T)Convert.ChangeType(int.MaxValue, typeof(T));

            if (type == typeof(ushort))
                return (T)Convert.ChangeType(ushort.MaxValue, typeof(T));

            if (type == typeof(uint))
                return (T)Convert.ChangeType(uint.MaxValue, typeof(T));

            if (type == typeof(sbyte))
                return (T)Convert.ChangeType(sbyte.MaxValue, typeof(T));

            return (T)Convert.ChangeType(null, typeof(T));
        }

        /// <summary>
        /// Lower-bound counterpart of MaxValue, with the same type list and the same fallback.
        /// </summary>
        private T MinValue<T>(Type type) where T:IComparable
        {
            if (type == typeof(float))
                return (T)Convert.ChangeType(float.MinValue, typeof(T));

            if (type == typeof(byte))
                return (T)Convert.ChangeType(byte.MinValue, typeof(T));

            if (type == typeof(short))
                return (T)Convert.ChangeType(short.MinValue, typeof(T));

            if (type == typeof(int))
                return (T)Convert.ChangeType(int.MinValue, typeof(T));

            if (type == typeof(ushort))
                return (T)Convert.ChangeType(ushort.MinValue, typeof(T));
            
            if (type == typeof(uint))
                return (T)Convert.ChangeType(uint.MinValue, typeof(T));
            
            if (type == typeof(sbyte))
                return (T)Convert.ChangeType(sbyte.MinValue, typeof(T));

            return (T)Convert.ChangeType(null, typeof(T));
        }



        /// <summary>
        /// Turns IEC time text into a TimeSpan; only null input or an exception while parsing gives
        /// null. Text the regex cannot match is read as a plain millisecond count, so "500" gives
        /// 500 ms and unparsable text gives TimeSpan.Zero.
        /// </summary>
        private TimeSpan? IecDateTimeToDateTime(string iecTime)
        {
            try
            {
                if (iecTime != null)
                {
                    var timeSpan = TimeSpan.Zero;
                    // "ms" is swapped for a placeholder before "m" becomes "min", then restored.
                    // Without that, "250ms" would become "250mins" and read as 250 minutes. For
                    // example, "T#1m30s" becomes "t#1min30s".
                    var test = iecTime.ToLowerInvariant().Replace("time#", "t#").Replace("ms", "x");
                    test = test.Replace("m", "min");
                    test = test.Replace("x", "ms");
                    // Every group is optional and they run in day, hour, minute, second,
                    // millisecond order. The match is not anchored, so trailing text is ignored,
                    // and a bare "t#" matches with all groups empty, giving zero.
                    var regex = new Regex(
                        @"(?:T|TIME)\#((?<Day>\d*)d)?((?<Hour>\d+\.?\d*)h)?((?<Min>\d+\.?\d*)min)?((?<Sec>\d+\.?\d*)s)?((?<MilliSecExplicit>\d+\.?\d*)ms)?",
                        RegexOptions.IgnoreCase);
                    var match = regex.Match(test);
                    if (match.Success)
                    {
                        var ss = 0;

                        var ms = ParseTimePart(match, "MilliSecExplicit");
                        var secString = match.Groups["Sec"].Value;
                        if (!string.IsNullOrEmpty(secString))
                        {
                            // A fractional second adds to the milliseconds: "1.5" splits into 1 s
                            // and "5", padded to "500", so "t#1.5s" gives 1500 ms.
                            if (secString.Contains("."))
                            {
                                var splitVal = secString.Split('.');
                                ss = int.Parse(splitVal[0]);
                                ms += int.Parse(splitVal[1].PadRight(3, '0'));
                            }
                            else
                            {
                                ss = int.Parse(secString);
                            }
                        }

                        // TimeSpan's constructor carries values beyond a unit's natural range into
                        // the higher units, so 90 minutes or 1500 ms are fine.
                        timeSpan = new TimeSpan(
                            ParseTimePart(match, "Day"),
                            ParseTimePart(match, "Hour"),
                            ParseTimePart(match, "Min"),
                            ss,
                            ms
                        );
                    }
                    else
                    {
                        var i = 0;
                        // A failed parse leaves i at 0, which gives a zero TimeSpan.
                        int.TryParse(iecTime, out i);
                        timeSpan = new TimeSpan(0, 0, 0, 0, i);
                    }

                    
                    
                    return timeSpan;
                }
            }
            catch
            {
                // ignored
            }
            return null;
        }
        private int ParseTimePart(Match match, string groupName)
        {
            // Empty group text gives 0, and so does text int.Parse rejects, such as a fractional
            // hour "1.5".
            try { return string.IsNullOrEmpty(match.Groups[groupName].Value) ? 0 : int.Parse(match.Groups[groupName].Value); }
            catch { return 0; }
        }
    }
}
