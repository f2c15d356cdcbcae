/*
 * Adapts a visualization style to the IVisualizationStyle interface that generated code uses,
 * answering typed lookups by key. Each of the two static factory methods derives the style for a
 * project and a visualization object, then copies the style's non-reserved entries into a
 * dictionary indexed by key. In online mode, a warning is also posted to the message storage when
 * a style name comes back but the style itself cannot be resolved. Every getter goes through
 * HelpGet, which checks the key, checks the entry type and converts the stored value. It writes a
 * status code into the optional result wrapper and falls back to the caller's default on any
 * failure. Font getters build either a generated font structure through the assembly object
 * factory or a plain font description.
 */
namespace PELTELOR.ElreVia.VisualEditor.Styles
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;

    using PELTELOR.ElreVia.ConvertedIECCode;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualObject;
    using PELTELOR.ElreVia.VisualPaintCommands;
    using PELTELOR.ElreVia.VisualStyles;
    using PELTELOR.ElreVia.VisuGenerated;

	#region Wrapper class 'IVisualizationStyle' for Generated code compatibility
	#pragma warning disable 0618
	/// <summary>
	/// Implements both the generated style interface and the font-info interface; the dictionary
	/// filled at creation is its only data, since FillValuesFromStyle is called only from the two
	/// factory methods.
	/// </summary>
	internal class VisuStylesWrapper : PELTELOR.ElreVia.VisuGenerated.IVisualizationStyle, IVisualizationStyleProvidesFontInfo
    {
        #region consts for error codes in operation results 
        /// <summary>
        /// Status codes written into the optional result wrapper by HelpGet: 0 on success, 2 for a
        /// null or empty key, 13 when no entry exists under the key, 23 when the entry exists but
        /// has another type.
        /// </summary>
        private const int ERR_OK = 0;
        private const int ERR_PARAMETER = 2;
        private const int ERR_INVALIDID = 13;
        private const int ERR_INVALID_INTERFACE = 23;
        #endregion
        /// <summary>
        /// Used to create generated font structures in GetFontWithColor; obtained by casting the
        /// factory passed to the constructor.
        /// </summary>
        private IVisuGeneratedAssemblyObjectFactory _factory;
        /// <summary>
        /// Style entries by key, filled by FillValuesFromStyle; reserved entries are never stored
        /// here.
        /// </summary>
        private Dictionary<string, IVisualizationStyleEntry> _dictValues = new Dictionary<string, IVisualizationStyleEntry>();

        /// <summary>
        /// If the derived style resolves, its entries are loaded. If only a style name comes back,
        /// a warning is posted and the wrapper stays empty, so every lookup returns the caller's
        /// default with code 13. When neither comes back, the empty wrapper is returned without a
        /// message.
        /// </summary>
        internal static VisuStylesWrapper CreateForOnlineMode(int nProjectHandle, System.Guid gdVisuMgr, IGeneratedAssemblyObjectFactory factory)
        {
            VisuStylesWrapper result = new VisuStylesWrapper(factory);
            string stStyle;
            PELTELOR.ElreVia.VisualStyles.IVisualizationStyle style = PELTELOR.ElreVia.VisualEditor.Common.StyleUtilities.DeriveStyle(nProjectHandle, gdVisuMgr, out stStyle);
            if (style != null)
            {
                result.FillValuesFromStyle(style);
            }
            else if (stStyle != null)
            {
                AddStyleNotInstalledError(nProjectHandle, gdVisuMgr, stStyle);
            }
            return result;
        }

        /// <summary>
        /// The asserts require an existing object of a visual object type. A null derived style is
        /// not reported here; FillValuesFromStyle then leaves the dictionary empty.
        /// </summary>
        internal static VisuStylesWrapper CreateForOfflinePainting(int nProjectHandle, System.Guid gdVisu, IGeneratedAssemblyObjectFactory factory)
        {
            Debug.Assert(SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, gdVisu), "SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, gdVisu)");
            Debug.Assert(typeof(IVisualObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisu).ObjectType), "typeof(IVisualObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisu).ObjectType)");
            string stStyle;
            VisuStylesWrapper result = new VisuStylesWrapper(factory);
            result.FillValuesFromStyle(PELTELOR.ElreVia.VisualEditor.Common.StyleUtilities.DeriveStyle(nProjectHandle, gdVisu, out stStyle));
            return result;
        }

        private static void AddStyleNotInstalledError(int nProjectHandle, System.Guid gdVisuMgr, string stStyle)
        {
            IVisualSourcePosition5 position = PELTELOR.ElreVia.VisualEditor.Common.CreateSourcePosition5();

            // Stays 0 when no source position can be created, so the message then carries no
            // specific position.
            long lPosition = 0;
            if (position != null)
            {
                position.IsVisuManagerGeneralPosition = true;
                // The position is flagged as a general visualization manager position, carrying
                // the general flags value from VisuManagerGraphics.
                position.VisuManagerGeneralPosition = (ushort)VisuManagerGraphics.VisuManagerGeneralFlags;
                lPosition = position.Position;
            }

            string stMsg = string.Format(PELTELOR.ElreVia.VisualEditor.Strings.VisualStyleNotInstalled, stStyle);
            SystemInstances.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new VisualMessage(Severity.Warning, stMsg, gdVisuMgr, nProjectHandle, lPosition));
        }

        /// <summary>
        /// Private, so instances come only from the two factory methods, which fill the dictionary.
        /// </summary>
        private VisuStylesWrapper(IGeneratedAssemblyObjectFactory factory)
        {
            Debug.Assert(factory != null, "factory != null");
            this._factory = factory as IVisuGeneratedAssemblyObjectFactory;
            Debug.Assert(this._factory != null, "_factory != null");
        }

        private void FillValuesFromStyle(PELTELOR.ElreVia.VisualStyles.IVisualizationStyle style)
        {
            // A key occurring twice among the style entries makes Dictionary.Add throw.
            this._dictValues.Clear();
            if (style != null)
            {
                foreach (IVisualizationStyleEntry entry in style.StyleEntries)
                {
                    if (entry.Type != VisualizationStyleEntryType.Reserved)
                    {
                        this._dictValues.Add(entry.Key, entry);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the status only when the caller passed a result wrapper; callers passing null
        /// just get the value or the default.
        /// </summary>
        private void SetResult(LongWrapper optResult, int iValue)
        {
            if (optResult != null)
                optResult.value = iValue;
        }


        /// <summary>
        /// Overload for entries whose stored value already has the requested type: the conversion
        /// is a plain cast, e.g. an Int32 entry unboxed to int.
        /// </summary>
        private T HelpGet<T>(string stStyleKey, T defaultVal, VisualizationStyleEntryType expectedType, LongWrapper optResult)
        {
            return this.HelpGet<T>(stStyleKey, defaultVal, expectedType, optResult,
                delegate(object obj)
                    {
                        return (T)obj;
                    }
            );
        }

        private delegate T InternalConversionDelegate<T>(object obj);

        /// <summary>
        /// Central lookup shared by every getter. Checks run in order: an empty key gives code 2, a
        /// missing key 13, a type mismatch 23, each returning defaultVal. Only a matching entry
        /// returns 0 and the converted value. Example: GetDINT on a key stored as Text yields code
        /// 23 and the caller's default.
        /// </summary>
        private T HelpGet<T>(string stStyleKey, T defaultVal, VisualizationStyleEntryType expectedType, LongWrapper optResult, 
            InternalConversionDelegate<T> conversion)
        {
            Debug.Assert(conversion != null, "conversion != null");
            if (string.IsNullOrEmpty(stStyleKey))
            {
                this.SetResult(optResult, ERR_PARAMETER);
                return defaultVal;
            }

            IVisualizationStyleEntry entry;
            if (this._dictValues.TryGetValue(stStyleKey, out entry))
            {
                if(entry.Type != expectedType)
                {
                    this.SetResult(optResult, ERR_INVALID_INTERFACE);
                    return defaultVal;
                }
                this.SetResult(optResult, ERR_OK);
                return conversion(entry.Value);
            }

            //Key exists not (no entry in dictionary)
            this.SetResult(optResult, ERR_INVALIDID);
            return defaultVal;
        }

        private delegate T InternalFontConversionDelegate<T>(IVisualizationStyleFont font);

        /// <summary>
        /// Fixes the expected type to Font and hands the conversion the stored value already cast
        /// to IVisualizationStyleFont.
        /// </summary>
        private T HelpGetFont<T>(string stStyleKey, T defaultVal, LongWrapper optResult, InternalFontConversionDelegate<T> conversion)
        {
            return this.HelpGet<T>(stStyleKey, defaultVal, VisualizationStyleEntryType.Font, optResult,
                delegate(object obj)
                    {
                        IVisualizationStyleFont font = obj as IVisualizationStyleFont;
                        Debug.Assert(font != null, "font != null");
                        return conversion(font);
                    }
            );
        }

        #region IVisualizationStyle Members

        public string GetString(string stStyleKey, string stDefault, LongWrapper optResult, IGlobalContext globalContext)
        {
            return this.HelpGet<string>(stStyleKey, stDefault, VisualizationStyleEntryType.Text, optResult);
        }

        public int GetDINT(string stStyleKey, int iDefault, LongWrapper optResult, IGlobalContext globalContext)
        {
            return this.HelpGet<int>(stStyleKey, iDefault, VisualizationStyleEntryType.Int32, optResult);
        }

        /// <summary>
        /// The default is truncated to 32 bits before the lookup, and the uint result widens back
        /// to long, so the result is never negative; e.g. a default of -1 comes back as 4294967295.
        /// </summary>
        public long GetUDINT(string stStyleKey, long uiDefault, LongWrapper optResult, IGlobalContext globalContext)
        {
            return this.HelpGet<uint>(stStyleKey, (uint)uiDefault, VisualizationStyleEntryType.UInt32, optResult);
        }

        /// <summary>
        /// Colors are stored as System.Drawing.Color and returned as their ARGB value read as
        /// unsigned: opaque red has ToArgb() -65536 (0xFFFF0000), which becomes 4294901760.
        /// </summary>
        public long GetColor(string stStyleKey, long uiDefault, LongWrapper optResult, IGlobalContext globalContext)
        {
            return this.HelpGet<uint>(stStyleKey, (uint)uiDefault, VisualizationStyleEntryType.Color, optResult,
                delegate(object obj)
                {
                    Debug.Assert(obj is Color, "obj is Color");
                    Color color = (Color)obj;
                    return (uint)color.ToArgb();
                }
            );
        }

        public IVisuStructFont GetFont(string stStyleKey, IVisuStructFont defaultFont, LongWrapper optResult, IGlobalContext globalContext)
        {
            // Takes the font color from the entry under the fixed key Font-Default-Color, using 0
            // when that lookup fails.
            return this.GetFontWithColor(stStyleKey, defaultFont, "Font-Default-Color", 0, optResult, globalContext);
        }

        /// <summary>
        /// Looks up the color first, writing its status into optResult, then the font into a local
        /// wrapper. The font status is copied over only when the color lookup succeeded, so a color
        /// error takes precedence. If the color key is missing (13) and the font is found (0), the
        /// caller sees 13 while still getting the font built with the default color.
        /// </summary>
        public IVisuStructFont GetFontWithColor(string stStyleKey, IVisuStructFont defaultFont, string stColorStyleKey, long uiColorDefault, LongWrapper optResult, IGlobalContext globalContext)
        {
            long lStyleColor = this.GetColor(stColorStyleKey, uiColorDefault, optResult, globalContext);
            LongWrapper resultLocal = new LongWrapper();
            IVisuStructFont result = this.HelpGetFont<IVisuStructFont>(stStyleKey, defaultFont, resultLocal, delegate(IVisualizationStyleFont styleFont)
            {
                Debug.Assert(styleFont != null, "styleFont != null");
                // Translates each of the four System.Drawing style bits separately into the
                // generated flags; e.g. Bold|Underline gives the Bold|Underline flags, and a
                // regular font gives 0.
                FontStyleFlags fs = 0;
                if ((styleFont.Style & FontStyle.Bold) == FontStyle.Bold)
                {
                    fs = fs | FontStyleFlags.Bold;
                }
                if ((styleFont.Style & FontStyle.Italic) == FontStyle.Italic)
                {
                    fs = fs | FontStyleFlags.Italic;
                }
                if ((styleFont.Style & FontStyle.Underline) == FontStyle.Underline)
                {
                    fs = fs | FontStyleFlags.Underline;
                }
                if ((styleFont.Style & FontStyle.Strikeout) == FontStyle.Strikeout)
                {
                    fs = fs | FontStyleFlags.Strikeout;
                }
                // The size is narrowed to short and the flags are passed as their unsigned value.
                // The font name has no constructor parameter here and is set afterwards through
                // the generic setter under the member name "name".
                IVisuStructFont visuFont = this._factory.CreateIVisuStructFont((short)(styleFont.Size), (long)((uint)fs), lStyleColor, globalContext);
                IGenericSetterProvider genericFont = visuFont as IGenericSetterProvider;
                Debug.Assert(genericFont != null, "genericFont != null");
                genericFont.SetValueGeneric("name", styleFont.Name);
                return visuFont;
            }
            );
            if (optResult != null && optResult.value == 0 && resultLocal.value != 0)
            {
                optResult.value = resultLocal.value;
            }
            return result;
        }

        #endregion

        #region IVisualizationStyleProvidesFontInfo Members

        /// <summary>
        /// Read-only holder returned by the font-info GetFont; its color is whatever object the
        /// caller supplied, not a value taken from the style.
        /// </summary>
        private class FontDescription : IFontDescription
        {
            private string _stName;
            private FontStyle _style;
            private int _iSize;
            private object _objColor;

            public FontDescription(string stName, FontStyle style, int size, object color)
            {
                this._stName = stName;
                this._style = style;
                this._iSize = size;
                this._objColor = color;
            }

            #region IFontDescription Members

            public string Name
            {
                get { return this._stName; }
            }

            public FontStyle Style
            {
                get { return this._style; }
            }

            public int Size
            {
                get { return this._iSize; }
            }

            public object Color
            {
                get { return this._objColor; }
            }

            #endregion
        }

        /// <summary>
        /// Unlike the generated-interface GetFont, this overload consults no color entry and
        /// reports only the status of the font lookup.
        /// </summary>
        public IFontDescription GetFont(string stStyleKey, object fontColor, IFontDescription defaultFont, LongWrapper optResult, IGlobalContext globalContext)
        {
            return this.HelpGetFont<IFontDescription>(stStyleKey, defaultFont, optResult, delegate(IVisualizationStyleFont styleFont)
            {
                Debug.Assert(styleFont != null, "styleFont != null");
                return new FontDescription(styleFont.Name, styleFont.Style, styleFont.Size, fontColor);
            }
            );
        }

        #endregion

    }
	#pragma warning restore 0618
	#endregion
}
