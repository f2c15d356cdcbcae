/*
 * Parses IEC literal text into a double for the trace configuration. ParseIECToDouble asks the
 * language model's IEC converter for a value and type class, then widens that value to double.
 * ParseDuration adds a TIME or LTIME prefix to bare text, calls ParseIECToDouble and rescales the
 * result. Both return false for text they cannot turn into a number, with the output set to 0.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Trace
{
    static class PaH
    {
        // Parse the string representation of a IEC value, and decide if it could be assigned to a double.
        // This is rather ad-hoc.
        public static bool ParseIECToDouble(string stValue, out double d)
        {
            var conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            object o = default(object);
            TypeClass tc = TypeClass.None;
            try
            {
                // Yields the parsed value and its IEC type class; a FormatException means the text
                // is not a literal.
                conv.GetLiteralValue(stValue, out o, out tc);
            }
            catch (FormatException)
            {
                o = null;
            }
            catch (OverflowException)
            {
                // Try LREAL for huge numbers
                try
                {
                    // On overflow the text is parsed again as an LREAL literal, so an integer too
                    // large for any integer type can still come back as a double. Any failure here
                    // also returns false.
                    conv.GetReal("LREAL#" + stValue, out o, out tc);
                }
                catch (FormatException)
                {
                    o = null;
                }
                catch (OverflowException)
                {
                    o = null;
                }
            }
            if (o == null)
            {
                d = 0;
                return false;
            }

            bool bOk = true;
            // Each case unboxes to the exact CLR type the converter returned before widening,
            // since an unboxing cast must match the boxed type.
            switch (tc)
            {
                case TypeClass.LReal: d = (double)o; break;
                case TypeClass.Real: d = (float)o; break;
                // TRUE maps to 1.0 and FALSE to 0.0.
                case TypeClass.Bool: d = (bool)o ? 1.0 : 0.0; break;
                case TypeClass.Date:
                // Dates become DateTime.Ticks, a count of 100-nanosecond units.
                case TypeClass.DateAndTime: d = ((DateTime)o).Ticks; break;
                case TypeClass.Time:
                // TIME and LTIME values arrive as long and are used unscaled; ParseDuration
                // applies the unit factor.
                case TypeClass.LTime: d = (long)o; break;
                case TypeClass.Byte: d = (byte)o; break;
                case TypeClass.DInt: d = (int)o; break;
                case TypeClass.DWord: d = (uint)o; break;
                case TypeClass.Int: d = (short)o; break;
                case TypeClass.LInt: d = (long)o; break;
                // Values above 2^53 may be rounded when converted to double.
                case TypeClass.LWord: d = (ulong)o; break;
                case TypeClass.SInt: d = (sbyte)o; break;
                case TypeClass.UDInt: d = (uint)o; break;
                case TypeClass.UInt: d = (ushort)o; break;
                case TypeClass.ULInt: d = (ulong)o; break;
                case TypeClass.USInt: d = (byte)o; break;
                case TypeClass.Word: d = (ushort)o; break;
                case TypeClass.TimeOfDay: d = ((DateTime)o).Ticks; break;
                case TypeClass.None:
                    // Untyped results fall back to the component-model converter for the object's
                    // runtime type; a conversion it does not support gives false.
                    var cnv = System.ComponentModel.TypeDescriptor.GetConverter(o);
                    if (cnv != null)
                    {
                        try
                        {
                            d = (double)cnv.ConvertTo(o, typeof(double));
                        }
                        catch (NotSupportedException)
                        {
                            d = 0.0;
                            bOk = false;
                        }
                    }
                    else if (o is double)
                    {
                        d = (double)o;
                    }
                    else
                    {
                        d = 0.0;
                        bOk = false;
                    }
                    break;
                default:
                    // Any other type class is treated as not numeric and reports false.
                    d = 0.0;
                    bOk = false;
                    break;
            }

            return bOk;
        }

        public static bool ParseDuration(string st_, bool bMicroSeconds, out double d)
        {

            // A bare 0 is accepted in either unit without parsing, since it needs no unit.
            if (st_.Trim() == "0")
            {
                d = 0.0;
                return true;
            }

            string stDuration = st_;

            // Text without '#' gets a prefix: "5ms" becomes "t#5ms", or "ltime#5ms" in microsecond
            // mode. Text that already has a prefix is passed on unchanged.
            if (stDuration.IndexOf('#') == -1)
            {
                stDuration = (bMicroSeconds ? "ltime#" : "t#") + st_;
            }

            double fMultFactor = bMicroSeconds ? 1.0 / 1000.0 : 1000.0;  // Multiplier factor ms --> micros and vice versa

            bool bSuccess = ParseIECToDouble(stDuration, out d);
            // Scaled even when parsing fails, which leaves d at 0.
            d = d * fMultFactor;

            return bSuccess;
        }
    }
    
}
