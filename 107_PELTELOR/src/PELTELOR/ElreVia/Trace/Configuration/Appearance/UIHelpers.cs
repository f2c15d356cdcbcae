using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace.Configuration.Appearance
{
    /// <summary>
    /// Axis scale view state; in CnfH the time-axis overloads store these values multiplied by
    /// 1000, the single-argument overload stores them unscaled.
    /// </summary>
    public class AxisViewSettings
    {
        public EAxisScaleMode mode;
        public double dTMin;
        public double dTMax;
        public double dTRange;
        public bool bTickMarkFixedDistance;

        public AxisViewSettings(EAxisScaleMode m, double dTMin_, double dTMax_, double dTRange_, bool bTickMarkFixedDistance_)
        {
            mode = m;
            dTMin = dTMin_;
            dTMax = dTMax_;
            dTRange = dTRange_;
            bTickMarkFixedDistance = bTickMarkFixedDistance_;
        }
        public AxisViewSettings(AxisViewSettings avs)
            : this(avs.mode, avs.dTMin, avs.dTMax, avs.dTRange, avs.bTickMarkFixedDistance)
        { }
    }


    /// <summary>
    /// provides some helper functions for dialogs
    /// </summary>
    public static class CnfH
    {
        static IConverterToIEC2 s_converter = null;


        #region conversion of configuration data to plot config

        /// <summary>
        /// converts the settings from IAxisSettings to PlotAxisConfig
        /// </summary>
        public static PlotAxisConfig CnvtAxisSettings(IAxisSettings ac, PlotAxisConfig.EType type, object tag, bool bMicroSeconds)
        {
            // Throws InvalidCastException if the settings do not also implement IAxisSettings2.
            IAxisSettings2 ac2 = (IAxisSettings2)ac;
            PlotAxisConfig ret = new PlotAxisConfig(type)
                {
                    bDrawDescription = ac.DrawDescription,
                    bLabelMajorTickMarks = true,
                    colLabel = ac.Color,
                    dTickMarkBaseDistance = 1.0 /* overwritten later */, 
                    dTickMarkFixedDistance = ac2.TickMarkFixedDistance * ((type == PlotAxisConfig.EType.T) ? 1000 : 1),
					iTickMarkFixedSubdivisions = ac2.TickMarkFixedSubdivisions,
                    stDescription = ac.Description,
                    fntLabel = FontDesc2Config(ac.Font),
                    sclMajor = CreateAxisScaleConfig(ac.Color, 8, ac.DrawGrid, ac.GridColor),
                    sclMinor = CreateAxisScaleConfig(ac.Color, 5, ac.DrawGrid, ColH.ChangeLuminance(ac.GridColor, 3)),
                    eTickMarkGrowFactors = GetDefaultTickGrowFactors(type),
                    eTickMarkShrinkDivisors = GetDefaultTickShrinkDivisors(),
                    tValueToStr = GetValueToStr(type, bMicroSeconds),
                    tag = tag
                };

            return ret;
        }


        /// <summary>
        /// converts the diagram background and selection background color to a plot config
        /// </summary>
        /// <param name="diagSettings">settings</param>
        /// <returns>a plot diagram config </returns>
        internal static PlotDiagramConfig CnvtDiagSettings(IDiagramSettings diagSettings)
        {
            Debug.Assert(diagSettings != null, "diagSettings != null");
            return new PlotDiagramConfig(diagSettings.BgColor, diagSettings.BgColorSel);
        }


        /// <summary>
        /// converts font desctiption to font configuration
        /// </summary>
        /// <param name="fd">description</param>
        /// <returns>font configuration</returns>
        private static FontConfig FontDesc2Config(IFontDesc fd)
        {
            return new FontConfig(fd.Name, fd.Size, GetStyleFlags(fd));
        }


        /// <summary>
        /// converts font to font description
        /// </summary>
        /// <param name="fd">description</param>
        /// <param name="font">font</param>
        public static void Font2Desc(IFontDesc fd, Font font)
        {
            fd.Name = font.Name;
            fd.Size = font.Size;
            FontSetStyleFlags(fd, (FontStyleFlags)(ushort)font.Style);
        }


        /// <summary>
        /// sets font style flags
        /// </summary>
        /// <param name="fd">description</param>
        /// <param name="style">font style</param>
        private static void FontSetStyleFlags(IFontDesc fd, FontStyleFlags style)
        {
            IFontDesc2 i_fd2 = fd as IFontDesc2;
            if (i_fd2 != null)
                i_fd2.Flags = (uint)style;
        }


        /// <summary>
        /// gets the flags of the style
        /// </summary>
        /// <param name="fd">description</param>
        /// <returns>flags</returns>
        public static FontStyleFlags GetStyleFlags(IFontDesc fd)
        {
            FontStyleFlags style = 0;
            IFontDesc2 i_fd2 = fd as IFontDesc2;
            if (i_fd2 != null)
                style = (FontStyleFlags)(ushort)i_fd2.Flags;
            return style;
        }


        /// <summary>
        /// creates axis scale configuration
        /// </summary>
        /// <param name="col">color</param>
        /// <param name="dTickMarkLength">tick length</param>
        /// <param name="bGrid">grid visibility</param>
        /// <param name="colGrid">grid color</param>
        /// <returns>configuration</returns>
        private static AxisScaleConfig CreateAxisScaleConfig(Color col, double dTickMarkLength, bool bGrid, Color colGrid)
        {
            
            return new AxisScaleConfig()
            {
                pen = new PenConfig(col, EDashing.Solid),
                dTickMarkLength = dTickMarkLength,
                bGrid = bGrid,
                penGrid = new PenConfig(colGrid, EDashing.Dash)
            };
        }

        /// <summary>
        /// gets value to string of the axis
        /// </summary>
        /// <param name="type">axis type</param>
        /// <param name="bMicroSeconds">is microseconds</param>
        /// <returns>value</returns>
        private static TValueToStr GetValueToStr(PlotAxisConfig.EType type, bool bMicroSeconds)
        {
            switch (type)
            {
                case PlotAxisConfig.EType.T:
                    if (bMicroSeconds)
                        return new TValueToStr(LTimeToStr);
                    return new TValueToStr(TimeToStr);
                case PlotAxisConfig.EType.Value:
					return new TValueToStr(ValueToStr);
                default:
                    // An unknown axis type gives no formatter.
                    Debug.Fail("Internal error");
                    return null;
            }
        }


        /// <summary>
        /// gets tick mark grow factor which defines pattern of tick mark grow factors
        /// </summary>
        /// <param name="type">type</param>
        /// <returns>tick mark grow factor</returns>
        private static IEnumerable<uint> GetDefaultTickGrowFactors(PlotAxisConfig.EType type)
        {
            switch (type)
            {
                case PlotAxisConfig.EType.T:
                    //  time axis will take the millisecond range
                    //  10, 20, 50, 100, 200, 500, 1000, 2000, 5000, ...
                    IEnumerable<uint> a_2_5_2_5_2_5 = Fun.Tuple<uint>(5, 2, 5, 2, 5, 2);
                    IEnumerable<uint> a1_2_3_10_3_2 = Fun.Tuple<uint>(10, 3, 2, 10, 3, 2);
                    IEnumerable<uint> a2_2_6 =  Fun.Tuple<uint>(6, 2, 2);
                    IEnumerable<uint> aCyc2_5 = Util.CyclicEnum(5, 2);

                    return Fun.Join(a_2_5_2_5_2_5, a_2_5_2_5_2_5, a1_2_3_10_3_2, a2_2_6, aCyc2_5);
                case PlotAxisConfig.EType.Value:
                    // Value ticks grow by ×2 then ×5 in turn, e.g. 1, 2, 10, 20, 100.
                    return Util.CyclicEnum(2, 5);
                default:
                    Debug.Fail("Internal error");
                    return null;
            }
        }

        /// <summary>
        /// gets default tick mark shrink division
        /// </summary>
        /// <returns>tick mark shrink division</returns>
        private static IEnumerable<uint> GetDefaultTickShrinkDivisors()
        {
            return Util.CyclicEnum(2, 5);
        }


        /// <summary>
        /// copies view configuration
        /// </summary>
        /// <param name="vsDst"></param>
        /// <param name="ac"></param>
        /// <param name="bTimeAxis">is time axis</param>
        public static void CopyViewSettings(AxisViewSettings vsDst, IAxisSettings ac, bool bTimeAxis)
        {
            vsDst.mode = ac.Mode;
            // MinVal, MaxVal and Range are scaled by 1000 for the time axis; comparisons with
            // ViewSettingsEqualToConfig must use the same flag.
            vsDst.dTMin = ac.MinVal * ((bTimeAxis) ? 1000 : 1);
            vsDst.dTMax = ac.MaxVal * ((bTimeAxis) ? 1000 : 1);
            vsDst.dTRange = ac.Range * ((bTimeAxis) ? 1000 : 1);
            vsDst.bTickMarkFixedDistance = ((IAxisSettings2)ac).TickMarkFixedSpacing;
        }
        #endregion


        #region Conversion of values to string (time or normalized value)

        #region Conversion of different values

        /// <summary>
        /// gets the converter
        /// </summary>
        static IConverterToIEC2 IECConverter
        {
            get
            {
                if (s_converter == null)
                {
                    // The converter is created on first use and cached for all later calls; there
                    // is no locking, so concurrent first calls may each create one.
                    s_converter = (IConverterToIEC2)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.DisplayText);
                }
                return s_converter;
            }
        }


        /// <summary>
        /// converts 
        /// </summary>
        /// <param name="dMicros">value</param>
        /// <param name="tc">type</param>
        /// <returns>string of values</returns>
        private static string TToStr(double dMicros, TypeClass tc)
        {
            double dMi = 0;
            switch (tc)
            {
                // TIME input is rounded to whole thousandths, e.g. 2500 gives 3; LTIME input is
                // rounded first and then multiplied by 1000, e.g. 2.4 gives 2000.
                case TypeClass.TYPE_TIME: dMi = Math.Round(dMicros / 1000); break;
                case TypeClass.TYPE_LTIME: dMi = Math.Round(dMicros) * 1000; break;
                default: Debug.Fail("Internal error, expected Time or LTime"); break;
            }

            // Zero is returned as "0" without calling the converter.
            if (dMi == 0)
                return "0";

            // Values outside the Int64 range produce "overflow" instead of an exception from
            // Convert.ToInt64.
            if (dMi >= Int64.MinValue && dMi <= Int64.MaxValue)
            {
                if (tc == TypeClass.TYPE_TIME)
                    return CutPrefix(IECConverter.GetDuration(Convert.ToInt64(dMi)));
                else if (dMi < 0 && -dMi <= Int64.MaxValue)
                    return "-" + CutPrefix(IECConverter.GetLDuration(Convert.ToInt64(-dMi)));
                else if (dMi >= 0)
                    return CutPrefix(IECConverter.GetLDuration(Convert.ToInt64(dMi)));
                else
                    return "overflow"; // should not happen
            }
            else
                return "overflow";

        }


        /// <summary>
        /// cuts prefix at found char. If char is not found, does nothing.
        /// </summary>
        /// <param name="st">string</param>
        /// <returns>string without prefix</returns>
        private static string CutPrefix(string st)
        {
            // Removes everything up to and including the first '#'; a string without '#' is
            // returned unchanged.
            int iPos = st.IndexOf('#');
            if (iPos == -1)
                return st;

            return st.Substring(iPos + 1);
        }


        /// <summary>
        /// format time 
        /// </summary>
        /// <param name="dTMicros">dTicks</param>
        /// <param name="dTickDist">tKick</param>
        /// <returns></returns>
        public static string TimeToStr(double dTMicros, double dTickDist)
        {
            return TToStr(dTMicros, TypeClass.TYPE_TIME);
        }

        /// <summary>
        /// format long time 
        /// </summary>
        /// <param name="dTMicros">dTicks</param>
        /// <param name="dTickDist">tKick</param>
        /// <returns></returns>
        public static string LTimeToStr(double dTMicros, double dTickDist)
        {
            return TToStr(dTMicros, TypeClass.TYPE_LTIME);
        }

        /// <summary>
        /// value format
        /// </summary>
        /// <param name="dT">value</param>
        /// <param name="dTickDist">tick mark</param>
        /// <returns>string</returns>
        public static string ValueToStr(double dT, double dTickDist)
        {
			// The number of digits follows the tick distance, e.g. a distance of 0.05 gives
			// floor(log10) = -2, so two decimal places; a distance of 0 or less gives log10 of
			// -Infinity or NaN before the int cast.
			return ValueToStrAbs(dT, (int)Math.Floor(Math.Log10(dTickDist)));
        }


		/// <summary>
		/// abs format
		/// </summary>
		/// <param name="dT">value</param>
		/// <param name="iAbsDigitPos">absolute digit pos</param>
		/// <returns>string</returns>
		public static string ValueToStrAbs(double dT, int iAbsDigitPos)
		{
            return PELTELOR.ElreVia.Utilities.FloatFormat.FixedAbs<double>(FPTraitsDouble.Inst, FormatTraitsTrace.Instance, dT, iAbsDigitPos);
		}

        /// <summary>
        /// value format for all
        /// </summary>
        /// <typeparam name="T">template argument</typeparam>
        /// <param name="dT">value</param>
        /// <param name="traits"> value type trait</param>
        /// <returns></returns>
        public static string ValueToStrFree<T>(T dT, IFPTraits<T> traits)
        {
            return PELTELOR.ElreVia.Utilities.FloatFormat.Free(traits, FormatTraitsTrace.Instance, dT);
        }

        class FormatTraitsTrace : IFormatTraits
        {
            static FormatTraitsTrace s_instance = new FormatTraitsTrace();

            public static FormatTraitsTrace Instance
            {
                get { return s_instance; }
            }

            #region IFormatTraits Members

            public int OutputBase
            {
                get { return 10; }
            }

            public int GetOutputExponent(int iExp)
            {
                // Exponents within ±6 are not shown in exponent form; larger ones are cut to a
                // multiple of 3 toward zero, e.g. 8 becomes 6 and -8 becomes -6.
                if (Math.Abs(iExp) > 6)
                    return (iExp / 3) * 3;

                return 0;
            }

            public string NegativeExponentSymbol
            {
                get { return "E-"; }
            }

            public string PositiveExponentSymbol
            {
                get { return "E+"; }
            }

            #endregion
        }


        /// <summary>
        /// cyclic enum
        /// </summary>
        /// <param name="uis">values</param>
        /// <returns>mapped values</returns>
        static private IEnumerable<uint> CyclicEnum(params uint[] uis)
        {
            // This sequence never ends; callers must take only as many values as they need.
            while (true)
                foreach (uint ui in uis)
                    yield return ui;
        }

        #endregion
        #endregion


        #region AxisViewSettings stuff 
        public static bool ViewSettingsEqualToConfig(AxisViewSettings vs, IAxisSettings ac, bool bTimeAxis)
        {
            // A different mode always counts as a change.
            if (vs.mode != ac.Mode)
                return false;

            IAxisSettings2 ac2 = (IAxisSettings2)ac;
            switch (vs.mode)
            {
                case EAxisScaleMode.Auto:
                    // In Auto mode the stored limits and tick flag are ignored.
                    return true;

                case EAxisScaleMode.Range:
                    return
                        vs.dTRange == ac.Range * ((bTimeAxis) ? 1000 : 1)
                        && vs.bTickMarkFixedDistance == ac2.TickMarkFixedSpacing;

                case EAxisScaleMode.MinMax:
                    return vs.dTMin == ac.MinVal * ((bTimeAxis) ? 1000 : 1)
                        && vs.dTMax == ac.MaxVal * ((bTimeAxis) ? 1000 : 1)
                        && vs.bTickMarkFixedDistance == ac2.TickMarkFixedSpacing;

                default:
                    Debug.Fail("Internal error");
                    return false;
            }
        }


        /// <summary>
        /// creates view setting for given axis
        /// </summary>
        /// <param name="ac">axis configuration </param>
        /// <param name="bTimeAxis">is time axis</param>
        /// <returns></returns>
        public static AxisViewSettings CreateViewSettings(IAxisSettings ac, bool bTimeAxis)
        {
            return new AxisViewSettings(ac.Mode,
                                        ac.MinVal * ((bTimeAxis) ? 1000 : 1),
                                        ac.MaxVal * ((bTimeAxis) ? 1000 : 1),
                                        ac.Range * ((bTimeAxis) ? 1000 : 1),
                                        ((IAxisSettings2)ac).TickMarkFixedSpacing);
        }

        /// <summary>
        /// creates view axis setting
        /// </summary>
        /// <param name="ac">axis configuration</param>
        /// <returns>View Axis Settings</returns>
        public static AxisViewSettings CreateViewSettings(IAxisSettings ac)
        {
            // Settings without IAxisSettings2 get no fixed tick spacing instead of a cast failure;
            // the values are not scaled.
            IAxisSettings2 ic = ac as IAxisSettings2;

            bool bTickMarkFixedDistance = false;
            
            if (ic != null)
                bTickMarkFixedDistance = ic.TickMarkFixedSpacing;

            return new AxisViewSettings(ac.Mode,
                                        ac.MinVal,
                                        ac.MaxVal,
                                        ac.Range,
                                        bTickMarkFixedDistance);
        }


        #endregion
    }
}
