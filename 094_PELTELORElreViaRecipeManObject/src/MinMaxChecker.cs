/*
 * Checks whether IEC literal strings lie within optional lower and upper limits, and sorts type
 * classes into signed integer, unsigned integer, real and time groups. IsValueInLimits parses the
 * value and each given limit with the language model's IEC converter. It rejects limits that
 * cannot be parsed or that have a different type class from the value, then uses the Is*
 * classifiers on the caller's type class to choose how to compare. IsMinMaxInLimits calls it to
 * check a min/max pair against each other, and GetIntegralVal uses the same classifiers to build a
 * boxed long or ulong from a sign flag and a magnitude.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    static class MinMaxChecker
    {

        /// <summary>
        /// Succeeds when Max is not below Min: the first call tests Max with Min as its lower
        /// bound, and the second tests Min with Max as its upper bound. Because &amp;&amp;
        /// short-circuits, a failure in the first call keeps that call's message; otherwise stError
        /// holds the second call's message, which is empty on success. Example: Max "10" and Min
        /// "20" fail in the first call because 10 &lt; 20.
        /// </summary>
        public static bool IsMinMaxInLimits(string Max, string Min, TypeClass tc, ref string stError)
        {
            return (IsValueInLimits(Max, Min, null, tc, out stError) &&
                    IsValueInLimits(Min, null, Max, tc, out stError));
        }


        /// <summary>
        /// Either limit may be null to leave that side open, but stVal must not be null. The result
        /// is false with stError set when a string cannot be parsed, when a given limit's type
        /// class differs from the value's, when tc is in none of the groups, or when parsing throws
        /// OverflowException or FormatException. A value that simply lies outside a limit returns
        /// false with stError left empty, and other exceptions are not caught.
        /// </summary>
        public static bool IsValueInLimits(string stVal, string stMin, string stMax, TypeClass tc,
            out string stError)
        {
            System.Diagnostics.Debug.Assert(stVal != null);
            stError = String.Empty;
            try
            {
                IConverterFromIEC convFromIEC = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();
                TypeClass tcMin = TypeClass.T_Unknown;
                object oMinValue = null;
                // A null limit leaves its object null, which later switches off that side's
                // comparison; a non-null limit that the converter cannot parse is reported as a
                // parse error below.
                if (stMin != null)
                    convFromIEC.GetLiteralValue(stMin, out oMinValue, out tcMin);
                TypeClass tcMax = TypeClass.T_Unknown;
                object oMaxValue = null;
                if (stMax != null)
                    convFromIEC.GetLiteralValue(stMax, out oMaxValue, out tcMax);
                TypeClass tcVal = TypeClass.T_Unknown;
                object oVal = null;
                convFromIEC.GetLiteralValue(stVal, out oVal, out tcVal);
                if (oVal == null)
                {
                    stError = string.Format(Strings.CouldNotParse_Error, stVal);
                    return false;
                }
                if (oMaxValue == null && stMax != null)
                {
                    stError = string.Format(Strings.CouldNotParse_Error, stMax);
                    return false;
                }
                if (oMinValue == null && stMin != null)
                {
                    stError = string.Format(Strings.CouldNotParse_Error, stMin);
                    return false;
                }

                // Type equality is checked against tcVal, the class the converter inferred from
                // the value literal, not against the tc argument. So a limit parsed as a different
                // class from the value is rejected even when both are numeric.
                if ((oMinValue != null && tcMin != tcVal) ||
                    (oMaxValue != null && tcMax != tcVal))
                {
                    stError = Strings.LimitsNotTheSameType_Error;
                    return false;
                }
                // The tc argument, not the parsed classes, selects the comparison. Each parsed
                // object is turned back into text with ToString and parsed again as Int64, UInt64,
                // Double or DateTime, and both limits are inclusive: a value equal to a limit
                // passes.
                if (IsSignedIntegral(tc))
                {
                    if ((oMinValue != null &&
                         Int64.Parse(oVal.ToString()) < Int64.Parse(oMinValue.ToString())) ||
                        (oMaxValue != null &&
                         Int64.Parse(oVal.ToString()) > Int64.Parse(oMaxValue.ToString())))
                        return false;
                    return true;
                }
                else if (IsUnsignedIntegral(tc))
                {
                    if ((oMinValue != null &&
                         UInt64.Parse(oVal.ToString()) < UInt64.Parse(oMinValue.ToString())) ||
                        (oMaxValue != null &&
                         UInt64.Parse(oVal.ToString()) > UInt64.Parse(oMaxValue.ToString())))
                        return false;
                    return true;
                }
                else if (IsReal(tc))
                {
                    if ((oMinValue != null &&
                         Double.Parse(oVal.ToString()) < Double.Parse(oMinValue.ToString())) ||
                        (oMaxValue != null &&
                         Double.Parse(oVal.ToString()) > Double.Parse(oMaxValue.ToString())))
                        return false;
                    return true;
                }
                else if (IsTime(tc))
                {
                    // Time classes are compared as DateTime when the parsed value object is a
                    // DateTime; otherwise its text is parsed again as an unsigned integer.
                    if (typeof(DateTime).IsAssignableFrom(oVal.GetType()))
                    {
                        if ((oMinValue != null &&
                             DateTime.Parse(oVal.ToString()) < DateTime.Parse(oMinValue.ToString())) ||
                            (oMaxValue != null &&
                             DateTime.Parse(oVal.ToString()) > DateTime.Parse(oMaxValue.ToString())))
                            return false;
                        return true;
                    }
                    else
                    {
                        if ((oMinValue != null &&
                             UInt64.Parse(oVal.ToString()) < UInt64.Parse(oMinValue.ToString())) ||
                            (oMaxValue != null &&
                             UInt64.Parse(oVal.ToString()) > UInt64.Parse(oMaxValue.ToString())))
                            return false;
                        return true;
                    }
                }
                else
                {
                    // Any type class outside the four groups is rejected with the non-numeric
                    // error, even when both limits are absent.
                    stError = Strings.NoNumeric_Error;
                    return false;
                }
            }
            catch (System.OverflowException ex)
            {
                stError = ex.Message;
                return false;
            }
            catch (System.FormatException ex)
            {
                stError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Turns a sign flag plus a magnitude into a boxed long for signed classes or a boxed ulong
        /// for unsigned ones; any other class throws. A negative magnitude of 9223372036854775808
        /// is special-cased to Int64.MinValue, because casting it to long inside the checked
        /// expression would overflow. Other negatives are the checked negation of the cast, e.g.
        /// true and 5 give -5. The unsigned branch ignores bNegative except in its assert.
        /// </summary>
        public static object GetIntegralVal(bool bNegative, ulong ulVal, TypeClass tc)
        {
            if (IsSignedIntegral(tc))
            {
                if (bNegative)
                    System.Diagnostics.Debug.Assert(ulVal <= ((ulong)Int64.MaxValue) + 1);
                else
                    System.Diagnostics.Debug.Assert(ulVal <= (ulong)Int64.MaxValue);
                if (bNegative && ulVal == (ulong)Int64.MaxValue + 1)
                    return Int64.MinValue;
                else if (bNegative)
                    return checked(-(long)ulVal);
                else
                    return checked((long)ulVal);
            }
            else if (IsUnsignedIntegral(tc))
            {
                System.Diagnostics.Debug.Assert(!bNegative);
                return ulVal;
            }
            else
            {
                System.Diagnostics.Debug.Fail("Invalid type class");
                throw new Exception("Invalid type class");
            }
        }


        /// <summary>
        /// The four signed IEC integer classes, which IsValueInLimits compares as Int64.
        /// </summary>
        public static bool IsSignedIntegral(TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.T_SInt:
                case TypeClass.T_Int:
                case TypeClass.T_DInt:
                case TypeClass.T_LInt:
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Besides the unsigned integers, the bit-string classes and T_Char also count here, so
        /// their limits are compared as UInt64.
        /// </summary>
        public static bool IsUnsignedIntegral(TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.T_USInt:
                case TypeClass.T_UInt:
                case TypeClass.T_UDInt:
                case TypeClass.T_ULInt:
                case TypeClass.T_Byte:
                case TypeClass.T_Word:
                case TypeClass.T_DWord:
                case TypeClass.T_LWord:
                case TypeClass.T_Char:
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Returns true for T_Real, T_LReal and T_Wchar, which IsValueInLimits compares as Double.
        /// </summary>
        public static bool IsReal(TypeClass tc)
        {
            if (tc == TypeClass.T_Real || tc == TypeClass.T_LReal || tc == TypeClass.T_Wchar)
                return true;
            return false;
        }

        /// <summary>
        /// Time, date, time-of-day and date-and-time classes, which IsValueInLimits handles in its
        /// time branch.
        /// </summary>
        public static bool IsTime(TypeClass tc)
        {
            switch (tc)
            {
                case TypeClass.T_Time:
                case TypeClass.T_LTime:
                case TypeClass.T_Tod:
                case TypeClass.T_Date:
                case TypeClass.T_Dt:
                    return true;
            }
            return false;
        }
    }
}
