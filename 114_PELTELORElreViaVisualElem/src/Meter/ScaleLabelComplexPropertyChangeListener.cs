/*
 * Validates and post-processes edits to a meter's scale and label properties. PropertyChanged
 * first runs CheckValues for the scale, step and format paths, and it returns early once an
 * invalid edit has been reverted. Otherwise it recomputes the pixel size of the widest scale label
 * for font, format and scale-end edits. For scale-range and main-step edits it first rounds the
 * scale end up to a whole number of main steps. The member getters share one reader that can write
 * the pending value into the member being edited, so a read during these passes also commits the
 * edit.
 */
namespace PELTELOR.ElreVia.VisualElem.Meter
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using Core.Components;

    using PropertyView;

    /// <summary>
    /// Listener that is called as soon as scale or label properties change.
    /// </summary>
    [TypeGuid("{2156A21C-D1C5-4ae6-94A9-FA30ED64C114}")]
    internal sealed class ScaleLabelComplexPropertyChangeListener : IComplexPropertyChangeListener
    {
        /// <summary>
        /// Complete property paths compared against typeNode.CompletePath to decide which passes
        /// run.
        /// </summary>
        private static readonly string PATH_SCALE_START = "m_Scale.rScaleStart";
        private static readonly string PATH_SCALE_END = "m_Scale.rScaleEnd";
        private static readonly string PATH_MAIN_SCALE = "m_Scale.rMainScale";
        private static readonly string PATH_SUB_SCALE = "m_Scale.rSubScale";
        private static readonly string PATH_FONT = "m_Labels.Font";
        private static readonly string PATH_LABEL_FORMAT = "m_Labels.unitLabelFormat.pstUnitLabelFormat";
        private static readonly string PATH_X_TEXT_SIZE = "m_Labels.iXTextSize";
        private static readonly string PATH_Y_TEXT_SIZE = "m_Labels.iYTextSize";

        /// <summary>
        /// Upper bound on the combined number of main and sub scale lines that CheckValues accepts.
        /// </summary>
        private static readonly int MAX_NUM_OF_SCALELINES = 500;

        /// <summary>
        /// Key sets whose values are always null. STRING_WIDTH_PATHS triggers label measuring,
        /// SCALE_PATHS triggers scale-end rounding and CHECK_PATHS triggers validation. SCALE_PATHS
        /// is a subset of CHECK_PATHS, so rounding only runs after validation has passed.
        /// </summary>
        private static readonly System.Collections.Hashtable STRING_WIDTH_PATHS = new System.Collections.Hashtable();

        private static readonly System.Collections.Hashtable SCALE_PATHS = new System.Collections.Hashtable();
        private static readonly System.Collections.Hashtable CHECK_PATHS = new System.Collections.Hashtable();

        /// <summary>
        /// Bit layout of the style flags stored in a font configuration list. The two GetFontFlags
        /// overloads translate these bits to and from System.Drawing.FontStyle.
        /// </summary>
        enum FontStyleFlags : ushort
        {
            Italic = 0x0001,
            Bold = 0x0002,
            Underline = 0x0004,
            StrikeOut = 0x0008
        }

        /// <summary>
        /// Example: flags 0x0003 give FontStyle.Bold | FontStyle.Italic. Bits outside the four
        /// defined flags are ignored.
        /// </summary>
        private static System.Drawing.FontStyle GetFontFlags(uint dwFlags)
        {
            System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;

            if ((dwFlags & (uint)FontStyleFlags.Bold) != 0x0000)
                fs |= System.Drawing.FontStyle.Bold;
            if ((dwFlags & (uint)FontStyleFlags.Italic) != 0x0000)
                fs |= System.Drawing.FontStyle.Italic;
            if ((dwFlags & (uint)FontStyleFlags.Underline) != 0x0000)
                fs |= System.Drawing.FontStyle.Underline;
            if ((dwFlags & (uint)FontStyleFlags.StrikeOut) != 0x0000)
                fs |= System.Drawing.FontStyle.Strikeout;

            return fs;
        }

        /// <summary>
        /// Inverse mapping. Example: a bold, underlined font yields 0x0002 | 0x0004 = 0x0006.
        /// </summary>
        private  static uint GetFontFlags(System.Drawing.Font font)
        {
            uint retVal = 0x0000;

            if (font.Bold)
                retVal |= (uint)ScaleLabelComplexPropertyChangeListener.FontStyleFlags.Bold;
            if (font.Italic)
                retVal |= (uint)ScaleLabelComplexPropertyChangeListener.FontStyleFlags.Italic;
            if (font.Underline)
                retVal |= (uint)ScaleLabelComplexPropertyChangeListener.FontStyleFlags.Underline;
            if (font.Strikeout)
                retVal |= (uint)ScaleLabelComplexPropertyChangeListener.FontStyleFlags.StrikeOut;

            return retVal;
        }

        /// <summary>
        /// Initializes static members of the <see cref="ScaleLabelComplexPropertyChangeListener"/> class.
        /// </summary>
        static ScaleLabelComplexPropertyChangeListener()
        {
            STRING_WIDTH_PATHS.Add(PATH_FONT, null);
            STRING_WIDTH_PATHS.Add(PATH_LABEL_FORMAT, null);
            STRING_WIDTH_PATHS.Add(PATH_SCALE_END, null);
            STRING_WIDTH_PATHS.Add(PATH_SCALE_START, null);

            SCALE_PATHS.Add(PATH_SCALE_END, null);
            SCALE_PATHS.Add(PATH_SCALE_START, null);
            SCALE_PATHS.Add(PATH_MAIN_SCALE, null);

            CHECK_PATHS.Add(PATH_SCALE_END, null);
            CHECK_PATHS.Add(PATH_SCALE_START, null);
            CHECK_PATHS.Add(PATH_MAIN_SCALE, null);
            CHECK_PATHS.Add(PATH_SUB_SCALE, null);
            CHECK_PATHS.Add(PATH_LABEL_FORMAT, null);
        }

        /// <see cref="VisualElem.Meter.ComplexPropertyChangeListener.PropertyChanged"/>
        public bool PropertyChanged(
                IVisualElemMemberProvider visualElemMemberProvider,
                Guid guidOwningObject,
                IPropertyViewNode propertyViewNode,
                ITypeNode typeNode,
                long lTypeNodeId,
                ITypeNodeTree typeNodeTree,
                ref object currentValue)
        {
            bool retVal = false;

            string completePath = typeNode.CompletePath;
            // Validation comes first, so a reverted value never reaches the measuring or rounding
            // passes.
            if (CHECK_PATHS.ContainsKey(completePath))
            {
                if (!this.CheckValues(visualElemMemberProvider, typeNode, ref currentValue))
                {
                    // return true because the value has been reset.
                    return true;
                }
            }

            // The font, the format and the two scale ends all change the text of the widest label,
            // so its size is measured again.
            if (STRING_WIDTH_PATHS.ContainsKey(completePath))
            {
                this.GetLongestStringSize(visualElemMemberProvider, typeNode, currentValue);
                retVal = true;
            }

            if (SCALE_PATHS.ContainsKey(completePath))
            {
                // This runs after the label size pass, so the labels are measured again with the
                // scale end after any rounding done here.
                this.AdjustMainScale(visualElemMemberProvider, typeNode, ref currentValue);
                this.GetLongestStringSize(visualElemMemberProvider, typeNode, currentValue);
                retVal = true;
            }

            return retVal;
        }

        /// <see cref="VisualElem.Meter.ComplexPropertyChangeListener.Replace"/>
        public void Replace(
            int nPositionOffset,
            int nLength,
            string stReplacement,
            IVisualElemMemberProvider visualElemMemberProvider,
            Guid guidOwningObject,
            ITypeNode typeNode,
            long lTypeNodeId,
            ITypeNodeTree typeNodeTree)
        {
        }

        private object GetVisualElemMemberValue(IVisualElemMemberProvider visualElemMemberProvider, string stPath, ITypeNode typeNode, object currentValue, bool bAssignToMember)
        {
            object retVal = null;
            IVisualElemMember visualElemMember = visualElemMemberProvider.GetVisualElemMember(stPath, true, currentValue);

            if (visualElemMember != null)
            {
                // Assigning is optional; the getters write the pending value into the member
                // they read.
                if (bAssignToMember && currentValue != null && stPath == typeNode.CompletePath)
                    visualElemMember.Value = currentValue;

                retVal = visualElemMember.Value;
            }

            return retVal;
        }

        /// <summary>
        /// Turns a printf-style format into a .NET composite format. Example: "%.2f V" gives pos1 =
        /// 0 + 2 = 2 and pos2 = IndexOf("f", 2) = 3, so stNumber is "2" and the builder holds
        /// "{0:0.00}". Then pos2 becomes 4 and " V" is appended, giving "{0:0.00} V".
        /// </summary>
        private string ConvertFormatString(string stCFormat)
        {
            StringBuilder strBuil = new StringBuilder();
            strBuil.Append("{0:0.");
            string stLookFor = "%.";
            string stEnd = "f";
            int pos1 = stCFormat.IndexOf(stLookFor);
            int pos2 = 0;

            // When "%." is absent, or nothing follows it, stNumber stays empty and no decimal
            // zeros are added.
            if (pos1 >= 0)
            {
                pos1 += stLookFor.Length;
                if (pos1 < stCFormat.Length)
                    pos2 = stCFormat.IndexOf(stEnd, pos1);
            }

            string stNumber = string.Empty;

            if (0 <= pos1 && pos1 < pos2)
                stNumber = stCFormat.Substring(pos1, pos2 - pos1);

            int nNumber = 0;
            try
            {
                // An empty or non-numeric precision makes int.Parse throw FormatException, which
                // is caught so the result keeps the "{0:0.}" form with no zeros.
                nNumber = int.Parse(stNumber);
            }
            catch (System.FormatException)
            {
            }

            for (int i = 0; i < nNumber; ++i)
                strBuil.Append("0");

            strBuil.Append("}");

            // drop string "%X" and "fXXXXX"
            ++pos2;

            if (stCFormat.Length > pos2)
                strBuil.Append(stCFormat.Substring(pos2));

            return strBuil.ToString();
        }

        /// <summary>
        /// Formats the scale start and scale end with the converted label format and measures both
        /// strings in the configured font. It stores the larger width and the larger height in the
        /// X and Y text-size members. Passing currentValue lets the getters commit the edited value
        /// before it is measured.
        /// </summary>
        private void GetLongestStringSize(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object currentValue)
        {
            float scaleStart = this.GetScaleStart(visualElemMemberProvider, typeNode, currentValue);
            float scaleEnd = this.GetScaleEnd(visualElemMemberProvider, typeNode, currentValue);

            string labelFormat = this.GetLabelFormat(visualElemMemberProvider, typeNode, currentValue);

            // Fallback font when the font member is missing or is not one of the two accepted list
            // shapes.
            string fontName = "Arial";
            float fontHeight = 11;
            System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;

            object objFont = this.GetVisualElemMemberValue(visualElemMemberProvider, PATH_FONT, typeNode, currentValue, true);

            System.Collections.ArrayList fontConfig = objFont as System.Collections.ArrayList;

            if (fontConfig != null)
            {
                if (FontArrayListHelper.IsArrayListFontConfiguration(fontConfig))
                {
                    // The helper-approved list layout is [name, height as float, style flags as
                    // uint]. The casts rely on exactly these element types.
                    fontName = (string)fontConfig[0];
                    fontHeight = (float)fontConfig[1];
                    fontStyle = ScaleLabelComplexPropertyChangeListener.GetFontFlags((uint)fontConfig[2]);
                }
                else if (fontConfig.Count == 1 && fontConfig[0] is IFontDescription)
                {
                    IFontDescription fd = (IFontDescription)fontConfig[0];
                    
                    fontName = fd.Name;
                    fontHeight = fd.Size;
                    fontStyle = fd.Style;
                }
            }

            // Height is truncated to whole pixels, so 11.7 becomes 11.
            ushort unHeight = (ushort)fontHeight;
            Font font = new Font(fontName, unHeight, fontStyle, GraphicsUnit.Pixel);

            labelFormat = this.ConvertFormatString(labelFormat);

            // Example: start 0, end 100 and format "%.1f" give "{0:0.0}", producing "0.0" and
            // "100.0". The wider of the two strings sets the width.
            string minString = string.Format(labelFormat, scaleStart);
            string maxString = string.Format(labelFormat, scaleEnd);

            Size minStringSize = TextRenderer.MeasureText(minString, font);
            Size maxStringSize = TextRenderer.MeasureText(maxString, font);

            int nXTextSize = Math.Max(minStringSize.Width, maxStringSize.Width);
            int nYTextSize = Math.Max(minStringSize.Height, maxStringSize.Height);

            // The measured value is also passed to the member lookup, and the member is then
            // assigned the same value.
            IVisualElemMember visualElemMember = visualElemMemberProvider.GetVisualElemMember(PATH_X_TEXT_SIZE, true, nXTextSize);
            if (visualElemMember != null)
            {
                visualElemMember.Value = nXTextSize;
            }

            visualElemMember = visualElemMemberProvider.GetVisualElemMember(PATH_Y_TEXT_SIZE, true, nYTextSize);
            if (visualElemMember != null)
            {
                visualElemMember.Value = nYTextSize;
            }
        }

        private float GetScaleStart(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object currentValue)
        {
            // Defaults to 0 when the member is missing or is not a float.
            float retVal = 0;
            object value = this.GetVisualElemMemberValue(visualElemMemberProvider, PATH_SCALE_START, typeNode, currentValue, true);
            if (value != null && value is Single)
            {
                retVal = (float)value;
            }

            return retVal;
        }

        private float GetScaleEnd(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object currentValue)
        {
            float retVal = 0;
            object value = this.GetVisualElemMemberValue(visualElemMemberProvider, PATH_SCALE_END, typeNode, currentValue, true);
            if (value != null && value is Single)
            {
                retVal = (float)value;
            }

            return retVal;
        }

        private float GetMainScale(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object currentValue)
        {
            // Defaults to 1 rather than 0, so AdjustMainScale still divides by a non-zero step
            // when the member is missing or not a float.
            float retVal = 1;
            object value = this.GetVisualElemMemberValue(visualElemMemberProvider, PATH_MAIN_SCALE, typeNode, currentValue, true);
            if (value != null && value is Single)
            {
                retVal = (float)value;
            }

            return retVal;
        }

        private string GetLabelFormat(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object currentValue)
        {
            string retVal = string.Empty;
            object value = this.GetVisualElemMemberValue(visualElemMemberProvider, PATH_LABEL_FORMAT, typeNode, currentValue, true);
            if (value != null && value is String)
            {
                retVal = (String)value;
            }

            return retVal;
        }

        private bool CheckValues(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, ref object currentValue)
        {
            // Reads the stored values with a null currentValue so nothing is written before the
            // edit is validated. The edited field is swapped in below.
            string labelFormat = this.GetLabelFormat(visualElemMemberProvider, typeNode, null);

            float scaleStart = this.GetScaleStart(visualElemMemberProvider, typeNode, null);
            float scaleEnd = this.GetScaleEnd(visualElemMemberProvider, typeNode, null);
            float mainScale = this.GetMainScale(visualElemMemberProvider, typeNode, null);
            float subScale = 1.0f;
            object subScaleValue = this.GetVisualElemMemberValue(visualElemMemberProvider, PATH_SUB_SCALE, typeNode, null, true);
            if (subScaleValue != null && subScaleValue is float)
            {
                subScale = (float)subScaleValue;
            }

            // Only a float pending value replaces the stored one. The label format is always taken
            // from the stored member here.
            string path = typeNode.CompletePath;
            if (PATH_MAIN_SCALE.Equals(path))
            {
                if (currentValue != null && currentValue is float)
                {
                    mainScale = (float)currentValue;
                }
            }
            else if (PATH_SUB_SCALE.Equals(path))
            {
                if (currentValue != null && currentValue is float)
                {
                    subScale = (float)currentValue;
                }
            }
            else if (PATH_SCALE_END.Equals(path))
            {
                if (currentValue != null && currentValue is float)
                {
                    scaleEnd = (float)currentValue;
                }
            }
            else if (PATH_SCALE_START.Equals(path))
            {
                if (currentValue != null && currentValue is float)
                {
                    scaleStart = (float)currentValue;
                }
            }

            string stErr = null;
            // The rules are checked in order and only the first failure is reported: end must
            // exceed start, the main step must be non-zero, and the sub step must not exceed the
            // main step.
            if (scaleEnd <= scaleStart)
            {
                stErr = "InvalidScaleMaximumLowerMinimum_Message";
            }
            else if (mainScale == 0.0f)
            {
                stErr = "InvalidScaleMainScaleZero_Message";
            }
            else if (subScale > mainScale)
            {
                stErr = "InvalidScaleMainScaleLowerSubScale_Message";
            }
            else
            {
                float a = 0.0f;
                float b = 0.0f;

                // Lines per step: range / step + 1 for each step. Example: 0 to 100 with main 10
                // and sub 1 gives a = 101 and b = 11, so 112 lines, which is accepted. With sub
                // 0.1, a is 1001, which exceeds 500 and is rejected. A zero sub step leaves a at
                // 0.
                if (0.0f != subScale)
                {
                    a = 1.0f + ((scaleEnd - scaleStart) / subScale);
                }

                if (0.0f != mainScale)
                {
                    b = 1.0f + ((scaleEnd - scaleStart) / mainScale);
                }

                if (Math.Abs(a + b) > MAX_NUM_OF_SCALELINES)
                {
                    stErr = "InvalidScaleTooManyElements_Message";
                }
            }

            // The error text is looked up by the key name. The edited member's stored value is
            // then put back into currentValue, so the caller keeps the old value.
            if (stErr != null)
            {
                string stMsg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stErr));
                APEnvironment.MessageService.Error(stMsg, stErr);

                IVisualElemMember visualElemMember = visualElemMemberProvider.GetVisualElemMember(typeNode.CompletePath, false, null);
                if (visualElemMember != null)
                {
                    currentValue = visualElemMember.Value;
                }

                return false;
            }
            else
            {
                // A format without "%" only raises a warning and still counts as valid.
                if (labelFormat.IndexOf("%") < 0)
                {
                    string stWarning = string.Format(Strings.InvalidScaleFormat_Message);
                    APEnvironment.MessageService.Warning(stWarning, string.Empty, null);
                }

                return true;
            }
        }

        /// <summary>
        /// Rounds the scale end up so the range is a whole multiple of the main step measured from
        /// the start. The new end is written to its member, and it is also put into currentValue
        /// when the end itself is being edited.
        /// </summary>
        private void AdjustMainScale(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, ref object currentValue)
        {
            float scaleStart = this.GetScaleStart(visualElemMemberProvider, typeNode, currentValue);
            float scaleEnd = this.GetScaleEnd(visualElemMemberProvider, typeNode, currentValue);
            float mainScale = this.GetMainScale(visualElemMemberProvider, typeNode, currentValue);

            // Example: start 0, end 95 and main 10 give 9.5. Its fractional part 0.5 exceeds 1E-6,
            // so the end becomes (9 + 1) * 10 + 0 = 100. A ratio within 1E-6 of its truncated
            // whole number is left alone.
            if ((Math.Abs((scaleEnd - scaleStart) / mainScale - (int)((scaleEnd - scaleStart) / mainScale))) > 1E-6)
            {
                scaleEnd = ((int)((scaleEnd - scaleStart) / mainScale) + 1) * mainScale + scaleStart;
                IVisualElemMember visualElemMember = visualElemMemberProvider.GetVisualElemMember(PATH_SCALE_END, true, scaleEnd);
                if (visualElemMember != null)
                {
                    visualElemMember.Value = scaleEnd;
                }

                if (PATH_SCALE_END.Equals(typeNode.CompletePath))
                {
                    currentValue = scaleEnd;
                }
            }
        }
    }
}
