/*
 * Converts trace appearance settings between the typed settings objects and a flat Hashtable with
 * string keys, and stores a user-level default appearance. Reading starts at
 * htPlotLib2AppearanceSettings, which builds each axis and the diagram from table entries. Writing
 * starts at AppearanceSettings2htPlotLib, which fills a new table axis by axis, then the diagram,
 * then the visible variables. HH supplies the typed lookups, the per-axis key names held in
 * AxisHashKeys, and the mapping between axis scale modes and the single integer flag that both
 * axes share. Keys written by both axes are assigned through the indexer, while axis-specific keys
 * use Add, which throws on a duplicate key.
 */
using System;
using System.Collections;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

using Debug = System.Diagnostics.Debug;
using System.Drawing;


namespace PELTELOR.ElreVia.TraceObject
{
    static class Legacy
    {

        /// <summary>
        /// The time axis is read with true and the Y axis with false, and both reads expect the
        /// keys the writer produces, including the shared scale-mode flag.
        /// </summary>
        public static IAppearanceSettings htPlotLib2AppearanceSettings(Hashtable ht)
        {
            return new AppearanceSettings(
                htPLotLib2AxisSettings(ht, true),
                htPLotLib2AxisSettings(ht, false),
                htPlotLib2DiagSettings(ht)
                );
        }

        // HINT: Users could modify the AppearanceObject colors without using the appearance config dialog. In this case inconsistencies could arise!
        private static IDiagramSettings htPlotLib2DiagSettings(Hashtable ht)
        {
            // Missing background entries fall back to white and, for the selected state, to beige,
            // instead of throwing.
            return new DiagramSettings(
                HH.GetColOpt(ht, "DrawingSpace BackColor 0", Color.White),
                HH.GetColOpt(ht, "DrawingSpace BackColorOnSelection 0", Color.Beige)
                );
        }

        /// <summary>
        /// Builds one axis using the X or Y key names from GetAxisHashKeys; the legend text, legend
        /// style and subdivision count are optional, while the other entries read here must be
        /// present.
        /// </summary>
        public static IAxisSettings htPLotLib2AxisSettings(Hashtable ht, bool bIsTimeAxis)
        {
            // NOTE: mode flag and min max 
            AxisSettings res = new AxisSettings();
            AxisHashKeys keys = HH.GetAxisHashKeys(bIsTimeAxis);
            // Both axes read the same flag key, which holds the combined X/Y mode; if the entry is
            // absent or not an int, this unboxing cast throws.
            int nFrontierFlag = (int) ht[keys.ForceFrontiers];

            // The same flag decodes differently per axis: for example, flag 12 gives MODE_AUTO for
            // the time axis but MODE_SAFE for the Y axis.
            res.Mode = bIsTimeAxis ? HH.GetFronierModeX(nFrontierFlag) : HH.GetFronierModeY(nFrontierFlag);
            res.MinVal = Convert.ToDouble(ht[keys.VirtualFrontierMin]);
            res.MaxVal = Convert.ToDouble(ht[keys.VirtualFrontierMax]);
            res.Range = res.MaxVal - res.MinVal;

            if (ht.Contains(keys.LegendText)) 
            { 
                res.Description = (string) ht[keys.LegendText]; 
            }

            // A stored style of 0 turns the legend off; the writer stores 0 for the time axis and
            // 8 for the Y axis, so after a round trip only the Y description is drawn.
            res.DrawDescription = HH.GetOpt(ht, keys.LegendStyle, 0) != 0;
            res.Color = HH.GetCol(ht, keys.PenColor);

            // Font and grid come from the major scale entries (suffix 3 for time, 2 for Y) only
            // when more than one subdivision is recorded; the writer always records 2, so its own
            // output takes this branch.
            int nNumDivisions = HH.GetOpt(ht, keys.NumSubDivisions, 0);
            int nMajorScaleIdx = HH.GetMajorScaleIndex(bIsTimeAxis);
            if (nNumDivisions > 1)
            {
                res.Font = new FontDesc((string) ht[keys.SubDivisionFontName + nMajorScaleIdx],
                                        (float) ht[keys.SubDivisionFontSize + nMajorScaleIdx]);
               
                res.DrawGrid = (bool) ht[keys.SubDivisionGridPaint + nMajorScaleIdx];
                res.GridColor = HH.GetCol(ht, keys.SubDivisionGridColor + nMajorScaleIdx); 
            }
            else
            {
                // Without subdivision data, fixed defaults apply: Arial at size 8 and a gray grid
                // that is drawn.
                res.Font = new FontDesc("Arial", 8.0f);
                res.DrawGrid = true;
                res.GridColor = Color.Gray;
            }

            return res;
        }

        /// <summary>
        /// Order matters for the shared keys: the Y axis is written second, so its pen color is the
        /// one left under the common pen color key. Each axis call also receives the other axis's
        /// mode, so both calls compute the same combined frontier flag.
        /// </summary>
        public static Hashtable AppearanceSettings2htPlotLib(IAppearanceSettings aps, ITraceVariableList vars)
        {
            Hashtable htNewSettings = new Hashtable();
            WriteAxisSettings(aps.TimeAxis, true, aps.YAxisCommon.Mode, htNewSettings);
            WriteAxisSettings(aps.YAxisCommon, false, aps.TimeAxis.Mode, htNewSettings);
            WriteDiagSettings(aps.Diagram, htNewSettings);
            WriteVariables(vars, htNewSettings);

            return htNewSettings;
        }

        private static void WriteAxisSettings(IAxisSettings axs, bool bIsTimeAxis, EAxisScaleMode modeOtherAxis, Hashtable ht)
        {
            AxisHashKeys keys = HH.GetAxisHashKeys(bIsTimeAxis);

            // Bounds are stored as float, so double values lose precision here; the reader
            // converts them back to double.
            ht.Add(keys.VirtualFrontierMin, (float) axs.MinVal);
            ht.Add(keys.VirtualFrontierMax, (float) axs.MaxVal);
            ht.Add(keys.AxisPosition, bIsTimeAxis ? -1 : +1);
            ht.Add(keys.AxisDirection, bIsTimeAxis ? 1 : -1);
            // Both branches pass the arguments as (X mode, Y mode), so the time call and the Y
            // call give the same flag; for example, time AUTO with Y SAFE gives 12 from either
            // call.
            int nFrontier = bIsTimeAxis ? 
                HH.MakeFrontierModeFlag(axs.Mode, modeOtherAxis) : 
                HH.MakeFrontierModeFlag(modeOtherAxis, axs.Mode);

            // Indexer assignment is used instead of Add because the second axis writes this same
            // key again.
            ht[keys.ForceFrontiers] = nFrontier;
            ht["Axis Pen Width 0 0"] = 1.0f;                                                                                
            // HINT: in 24241 it was reported that Pen Color is not considered, so we also read back the PenColor in AxisSetting2ViewState.
            ht[keys.PenColor] = axs.Color.ToArgb();                                                                           
            ht["Axis Pen Dashstyle 0 0"] = 0;
            ht["Axis Arrow Style 0 0"] = 3;
            ht["Axis Arrow Size 0 0"] = 3;
            ht.Add(keys.LegendText, axs.Description);            
            // Values for Y-Axis suck, except vertical alignment, which cannot be read from Viewstate anyway          
            int nLegendStyle = bIsTimeAxis ? 0 : 8; 
            // Stored as an int so that HH.GetOpt<int> can unbox it when reading back.
            ht.Add(keys.LegendStyle, nLegendStyle);                                                                             
            // Two subdivision levels are always recorded, matching the minor and major scale
            // entries written next.
            ht.Add(keys.NumSubDivisions, 2);                                                                                     
            // Minor scale: tick size 2, spacing 5000 for time or 1 for Y, no labels and no grid,
            // stored under suffix 1 for time or 0 for Y.
            WriteAxisScaleConfig(ht, keys, 2, bIsTimeAxis ? 5000.0f : 1.0f, axs.Color, axs.GridColor, axs.Font, false, false, HH.GetMinorScaleIndex(bIsTimeAxis));
            // Major scale: tick size 5, spacing 10000 for time or 2 for Y, labeled and gridded,
            // stored under suffix 3 for time or 2 for Y, which is where the reader looks for font
            // and grid settings.
            WriteAxisScaleConfig(ht, keys, 5, bIsTimeAxis ? 10000.0f : 2.0f, axs.Color, axs.GridColor, axs.Font, true, true, HH.GetMajorScaleIndex(bIsTimeAxis));            

            // Legend font keys are written only for the Y axis.
            if (!bIsTimeAxis)
            {
                ht.Add(keys.LegendFontSize, axs.Font.Size);
                ht.Add(keys.LegendFontName, axs.Font.Name);
            }
        }

        /// <summary>
        /// Writes one scale level. Every key ends in idx, and the four indices differ across both
        /// axes and both levels, so these Add calls never collide within one table.
        /// </summary>
        private static void WriteAxisScaleConfig(Hashtable ht, AxisHashKeys keys, int nTickSize, float fDist, Color col, Color colGrid, IFontDesc fnt,
                                                 bool bLabel, bool bGrid, int idx)
        {            
            ht.Add("Axis SubDivision Direction X 0 0 " + idx, 1);
            ht.Add("Axis SubDivision Direction Y 0 0 " + idx, -1);
            ht.Add("Axis SubDivision Pen Width 0 0 " + idx, 1.0f);
            ht.Add(keys.SubDivisionColor + idx, col.ToArgb());
            ht.Add("Axis SubDivision Pen DashStyle 0 0 " + idx, 0);

            ht.Add(keys.SubDivisionSize + idx, nTickSize);
            ht.Add("Axis SubDivision NumberOfDivisions 0 0 " + idx, 0.0f);
            ht.Add("Axis SubDivision DistanceBetweenDivisions 0 0 " + idx, fDist);

            int XaxisMap = 6;
            ht.Add("Axis SubDivision Label AlignmentType 0 0 " + idx, XaxisMap);

            // Label type 1 marks the labeled major level and 0 the unlabeled minor level.
            int nLabelFormat = bLabel ? 1 : 0;
            ht.Add("Axis SubDivision Label Type 0 0 " + idx, nLabelFormat);
            ht.Add("Axis SubDivision Label Font Size 0 0 " + idx, fnt.Size);
            ht.Add("Axis SubDivision Label Font Name 0 0 " + idx, fnt.Name);
            ht.Add("Axis SubDivision Label Font Style 0 0 " + idx, 0);
            ht.Add("Axis SubDivision Label Brush Color 0 0 " + idx, col.ToArgb());

            // A freshly constructed StringFormat has Near alignment, so the stored value is that
            // enum member's integer.
            StringFormat strfm = new StringFormat();
            ht.Add("Axis SubDivision Label Format Alignment 0 0 " + idx, (int)strfm.Alignment);
            ht.Add(keys.SubDivisionGridPaint + idx, bGrid);
            ht.Add("Axis SubDivision Grid Pen Width 0 0 " + idx, 1.0f);
            ht.Add(keys.SubDivisionGridColor + idx, colGrid.ToArgb());
            ht.Add("Axis SubDivision Grid Pen DashStyle 0 0 " + idx, 1);
        }

        /// <summary>
        /// The unsuffixed key added first does not clash with the per-scale direction keys, which
        /// end in a space and an index. The indexer entries then fix the drawing area at 320 by
        /// 240, starting at the origin.
        /// </summary>
        private static void WriteDiagSettings(IDiagramSettings ds, Hashtable ht)
        {
            ht.Add("Axis SubDivision Direction X 0 0", 1);
            ht["DrawingSpace NumberOfAxis 0"] = 1;                                              
            ht["DrawingSpace BackColor 0"] = ds.BgColor.ToArgb();
            ht["DrawingSpace BackColorOnSelection 0"] = ds.BgColorSel.ToArgb();
            ht["DrawingSpace Corner Left 0"] = 0;
            ht["DrawingSpace Corner Top 0"] = 0;
            ht["DrawingSpace Size Width 0"] = 320;
            ht["DrawingSpace Size Height 0"] = 240;
        }


        /// <summary>
        /// Only visible variables are written, and they get consecutive graph indices from 0; for
        /// example, three variables with the middle one hidden become graphs 0 and 1 with a count
        /// of 2. Every element must implement ITraceVariable2, because otherwise the cast throws.
        /// </summary>
        private static void WriteVariables(ITraceVariableList vars, Hashtable ht)
        {
            ht["DrawingSpace NumberOfGraph 0"] = vars.Count;
            int idx = 0;
            foreach (ITraceVariable tv in vars)
            {
                if (((ITraceVariable2) tv).bVisible)                                                
                {                 
                    ht.Add("DrawingSpace Graph AxisID 0 " + idx, 0);
                    WriteVar(tv, idx, ht);
                    idx++;   
                }
            }
            // Replaces the provisional total with the number of visible variables actually
            // written.
            ht["DrawingSpace NumberOfGraph 0"] = idx;
        }

        /// <summary>
        /// Writes one graph's type, color and warning limits under keys ending in its index, with
        /// fixed pen widths and dash styles.
        /// </summary>
        private static void WriteVar(ITraceVariable tv, int idx, Hashtable ht)
        {                                      
            ht.Add("Graph Type 0 " + idx, tv.nGraphType);
            ht.Add("Graph Type Name 0 " + idx, tv.stGraphName);
            ht.Add("Graph Pen Width 0 " + idx, 1.0f);
            ht.Add("Graph Pen Color 0 " + idx, tv.nGraphColor);
            ht.Add("Graph Pen DashStyle 0 " + idx, 0);

            ht.Add("Graph Labeled 0 " + idx, 0);
            ht.Add("Graph ActivateMaxWarning 0 " + idx, tv.bActivateMaxWarning);
            ht.Add("Graph ActivateMinWarning 0 " + idx, tv.bActivateMinWarning);
            ht.Add("Graph MaxWarningValue 0 " + idx, tv.fMaxWarningArea);
            ht.Add("Graph MinWarningValue 0 " + idx, tv.fMinWarningArea);
            ht.Add("Graph MaxWarningPen Width 0 " + idx, 1.0f);
            ht.Add("Graph MaxWarningPen Color 0 " + idx, tv.nMaxColor);
            ht.Add("Graph MaxWarningPen DashStyle 0 " + idx, 0);
            ht.Add("Graph MinWarningPen Width 0 " + idx, 1.0f);
            ht.Add("Graph MinWarningPen Color 0 " + idx, tv.nMinColor);
            ht.Add("Graph MinWarningPen DashStyle 0 " + idx, 0);
        }


    }

    /// <summary>
    /// Shared by both directions: typed lookups, per-axis key names, scale indices and the encoding
    /// of the scale-mode flag.
    /// </summary>
    static class HH // Hashtable helper
    {
        /// <summary>
        /// Returns the default when the key is absent; a present value is unboxed, so its stored
        /// type must match T exactly.
        /// </summary>
        public static T GetOpt<T>(Hashtable ht, string stKey, T def)
        {
            if (ht.Contains(stKey))
            {
                return (T)ht[stKey];
            }

            return def;
        }


        /// <summary>
        /// The entry must be a boxed int holding an ARGB value, as produced by Color.ToArgb.
        /// </summary>
        public static Color GetCol(Hashtable ht, string stKey)
        {
            return Color.FromArgb((int) ht[stKey]);
        }

        public static Color GetColOpt(Hashtable ht, string stKey, Color colDef)
        {
            if (ht.Contains(stKey))
            {
                return GetCol(ht, stKey);
            }

            return colDef;
        }

        /// <summary>
        /// The scale suffixes keep the two axes apart: time uses 1 and 3, Y uses 0 and 2.
        /// </summary>
        public static int GetMajorScaleIndex(bool bIsTimeAxis)
        {
            return bIsTimeAxis ? 3 : 2;
        }

        public static int GetMinorScaleIndex(bool bIsTimeAxis)
        {
            return bIsTimeAxis ? 1 : 0;
        }


        /// <summary>
        /// Keys common to both axes are set first; the trailing space on the subdivision prefixes
        /// leaves room for the scale index that callers append.
        /// </summary>
        public static AxisHashKeys GetAxisHashKeys(bool bIsTimeAxis)
        {
            AxisHashKeys axs = new AxisHashKeys();

            axs.ForceFrontiers = "Axis AutoScale 0 0";
            axs.PenColor = "Axis Pen Color 0 0";
            axs.SubDivisionColor = "Axis SubDivision Pen Color 0 0 ";
            axs.SubDivisionGridPaint = "Axis Grid Paint 0 0 ";
            axs.SubDivisionGridColor = "Axis SubDivision Grid Pen Color 0 0 ";
            axs.SubDivisionSize = "Axis SubDivision Size 0 0 ";
            axs.SubDivisionDistance = "Axis SubDivision DistanceBetweenDivisions 0 0 ";
            axs.SubDivisionFontName = "Axis SubDivision Label Font Name 0 0 ";
            axs.SubDivisionFontSize = "Axis SubDivision Label Font Size 0 0 ";
            axs.SubDivisionLabelType = "Axis SubDivision Label Type 0 0 ";

            if (bIsTimeAxis)
            {
                axs.VirtualFrontierMin = "Axis VirutalFrontier Left 0 0";
                axs.VirtualFrontierMax = "Axis VirutalFrontier Right 0 0";
                axs.LegendText = "Axis LegendX Text 0 0";
                axs.LegendStyle = "Axis LegendX Style 0 0";
                axs.LegendFontSize = "Axis LegendX Font Size 0 0";
                axs.LegendFontName = "Axis LegendX Font Name 0 0";
                axs.NumSubDivisions = "Axis X SubDivision Number 0 0";
                axs.AxisPosition = "Axis AxisPosition X 0 0";
                axs.AxisDirection = "Axis AxisDirection X 0 0";
            }
            else
            {
                axs.VirtualFrontierMin = "Axis VirutalFrontier Top 0 0";
                axs.VirtualFrontierMax = "Axis VirutalFrontier Bottom 0 0";
                axs.LegendText = "Axis LegendY Text 0 0";
                axs.LegendStyle = "Axis LegendY Style 0 0";
                axs.LegendFontSize = "Axis LegendY Font Size 0 0";
                axs.LegendFontName = "Axis LegendY Font Name 0 0";
                axs.NumSubDivisions = "Axis Y SubDivision Number 0 0";
                axs.AxisPosition = "Axis AxisPosition Y 0 0";
                axs.AxisDirection = "Axis AxisDirection Y 0 0";
            }
            return axs;
        }

        /// <summary>
        /// Decodes the time axis mode from the combined flag; any unlisted value falls back to
        /// MODE_SAFE, so the -1 from MakeFrontierModeFlag reads as MODE_SAFE.
        /// </summary>
        public static EAxisScaleMode GetFronierModeX(int nFrontierFlag)
        {
            switch (nFrontierFlag)
            {
                case 4:
                case 16:
                case 0:
                    return EAxisScaleMode.MODE_FIX;

                case 12:
                case 24:
                case 8:
                    return EAxisScaleMode.MODE_AUTO;

                case 1:
                case 18:
                    return EAxisScaleMode.MODE_SAFE;
            }

            return EAxisScaleMode.MODE_SAFE;
        }

        /// <summary>
        /// Only 2, 8 and 0 decode as MODE_FIX; every other flag gives MODE_SAFE, so this decoder
        /// never returns MODE_AUTO.
        /// </summary>
        public static EAxisScaleMode GetFronierModeY(int nFrontierFlag)
        {
            switch (nFrontierFlag)
            {
                case 2:
                case 8:
                case 0:
                    return EAxisScaleMode.MODE_FIX;
            }

            return EAxisScaleMode.MODE_SAFE;
        }

        /// <summary>
        /// Encodes an (X, Y) mode pair as one flag. All nine pairs of the three modes are listed,
        /// and -1 remains only when a value outside those three is passed.
        /// </summary>
        public static int MakeFrontierModeFlag(EAxisScaleMode x, EAxisScaleMode y)
        {
            int nFrontierFlag = -1;

            if (x == EAxisScaleMode.MODE_FIX && y == EAxisScaleMode.MODE_FIX) 
            {
                nFrontierFlag = 0;
            }
            else if (x == EAxisScaleMode.MODE_FIX && y == EAxisScaleMode.MODE_AUTO)
            {
                nFrontierFlag = 16;
            }
            else if (x == EAxisScaleMode.MODE_FIX && y == EAxisScaleMode.MODE_SAFE)
            {
                nFrontierFlag = 4;
            }
            else if (x == EAxisScaleMode.MODE_AUTO && y == EAxisScaleMode.MODE_FIX)
            {
                nFrontierFlag = 8;
            }
            else if (x == EAxisScaleMode.MODE_AUTO && y == EAxisScaleMode.MODE_AUTO)
            {
                nFrontierFlag = 24;
            }
            else if (x == EAxisScaleMode.MODE_AUTO && y == EAxisScaleMode.MODE_SAFE)
            {
                nFrontierFlag = 12;
            }
            else if (x == EAxisScaleMode.MODE_SAFE && y == EAxisScaleMode.MODE_FIX)
            {
                nFrontierFlag = 2;
            }
            else if (x == EAxisScaleMode.MODE_SAFE && y == EAxisScaleMode.MODE_AUTO)
            {
                nFrontierFlag = 18;
            }
            else if (x == EAxisScaleMode.MODE_SAFE && y == EAxisScaleMode.MODE_SAFE)
            {
                nFrontierFlag = 1;
            }

            return nFrontierFlag;
        }
    }

    class AxisHashKeys
    {
        public string ForceFrontiers;
        public string VirtualFrontierMin;
        public string VirtualFrontierMax;
        public string LegendText;
        public string LegendStyle;
        public string LegendFontSize;
        public string LegendFontName;
        public string PenColor;
        public string NumSubDivisions;
        public string SubDivisionColor;
        public string SubDivisionGridPaint;
        public string SubDivisionGridColor;
        public string SubDivisionSize;
        public string SubDivisionDistance;
        public string SubDivisionFontName;
        public string SubDivisionFontSize;
        public string SubDivisionLabelType;
        public string AxisPosition;
        public string AxisDirection;
    }

    /// <summary>
    /// Cares for the saving/loading of user preferences about appearance settings
    /// </summary>
    static class UserOptions
    {
        private static readonly string TRACE_DEFAULTAPPEARANCE = "DefaultAppearance";
        private static readonly string SUB_KEY = "{B076B0A7-BDF8-4e27-84AB-47769B612937}";

        /// <summary>
        /// Gets or sets the default appearance.
        /// </summary>
        /// <value>The default appearance or <c>null</c> if no default appearance was stored</value>
        public static IAppearanceSettings DefaultAppearance
        {
            // Note: IAppearanceSettings are used as owner of the sub-objects, therefore they also corresponds to the 'filename' in the save procedure

            get 
            {
                // The value is looked up with the expected type before the cast, and null is
                // returned when HasValue reports no such value.
                if (OptionKey.HasValue(TRACE_DEFAULTAPPEARANCE, typeof(IAppearanceSettings)))
                {
                    return (IAppearanceSettings)OptionKey[TRACE_DEFAULTAPPEARANCE];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                OptionKey[TRACE_DEFAULTAPPEARANCE] = value;
            }
        }

        /// <summary>
        /// CreateSubKey is called on the user-local root at every access, so no key object is kept
        /// between a read and a write.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get 
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User_Local).CreateSubKey(SUB_KEY);
            }
        }
    }
}
