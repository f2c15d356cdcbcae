/*
 * Lets the property view edit image pools and the font and color values of visualization styles.
 * The factory gives the property view one tree-table editor. It is built in the constructor when a
 * project handle and object guid are given, and otherwise on the first request, for the primary
 * project. Three wrappers translate between the stored form, an ArrayList, and the edited form: a
 * font description, an ARGB color, or a named-color object array resolved against an
 * IVisualizationStyle. Setting ArrayListObject derives the edited value from the list, and setting
 * StandardObject rebuilds the list, so the two forms stay in step. The font wrapper and the
 * font-color wrapper pass their current values to each other through the Notify methods, so a new
 * font keeps the chosen color and a new color keeps the chosen font.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem.Trace.Compare;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;
using PELTELOR.ElreVia.VisualElem.Trace;

namespace PELTELOR.ElreVia.VisualElem
{
    [TypeGuid("{223B7D5B-2032-4C55-B1FA-71D6345C523F}")]
    public class InputAssistantImagePoolEditorFactory : IPropertyViewEditorFactory
    {
        /// <summary>
        /// Cached editor. Once it is set, every CreatePropertyViewEditor call returns this same
        /// instance.
        /// </summary>
        InputAssistantImagePoolTreeTableViewEditor _editor = null;

        /// <summary>
        /// Leaves the editor unset, so it is created for the primary project on the first request.
        /// </summary>
        public InputAssistantImagePoolEditorFactory()
        {
        }

        /// <summary>
        /// Creates the editor at once for the given project and owning object, so the guid later
        /// passed to CreatePropertyViewEditor is not used.
        /// </summary>
        public InputAssistantImagePoolEditorFactory(int nProjectHandle, Guid owningObjectGuid)
        {
            _editor = new InputAssistantImagePoolTreeTableViewEditor(nProjectHandle, owningObjectGuid);
        }

        #region IPropertyViewEditorFactory Members

        // factory method to create an Instance of our editor:
        public PELTELOR.ElreVia.PropertyView.IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            // The guid argument only matters on the first call of a factory built without an
            // editor. Later calls return the cached editor whatever guid they pass.
            if (_editor == null)
            {
                int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                _editor = new InputAssistantImagePoolTreeTableViewEditor(nPrimaryProjectHandle, guid);
            }
            return _editor;
        }

        #endregion

    }

    #region NamedFontPropertyWrapper

    /// <summary>
    /// Wraps a font property that is either a named style font or an explicit font description. The
    /// color is kept apart in _templateColor, so writing a new font back keeps the color held by
    /// the companion color wrapper.
    /// </summary>
    public class NamedFontPropertyWrapper : IPropertyViewObjectWrapper2, IPropertyViewObjectWrapperGenericDiffTree
    {
        /// <summary>
        /// Style used to match a named font's identifier to a current style entry. It is required,
        /// hence the null check in the constructor.
        /// </summary>
        private IVisualizationStyle _style;

        private ArrayList _objectList;
        private IFontDescription _explicitFont;
        private INamedFontDescription _namedFont;

        /// <summary>
        /// Template color for the FontDescription part of the new object, necessary because
        /// we allow only one color local to a basic element
        /// </summary>
        private object _templateColor;

        public NamedFontPropertyWrapper(ArrayList al, IVisualizationStyle style)
		{
            if (style == null)
                throw new ArgumentNullException("style");
            _style = style;
            // Assigning through the property converts the list and fills _namedFont or
            // _explicitFont, which the template color read below depends on.
            ArrayListObject = al;
            if (_namedFont != null)
                _templateColor = _namedFont.Color;
            else
                _templateColor = _explicitFont.Color;
        }

        public void NotifyFontColorChanged(FontDescriptionNamedColorPropertyWrapper fontWrapper)
        {
            if (fontWrapper == null)
                throw new ArgumentNullException("fontWrapper");
            // Called with the color wrapper's current color. The next ConvertToArrayObject
            // combines the current font with this color.
            _templateColor = fontWrapper.ColorAsStored;
        }

        public IFontDescription FontAsStored
        {
            get
            {
                // The named font takes precedence when set. This value is what
                // FontDescriptionNamedColorPropertyWrapper.NotifyFontChanged takes as its
                // template.
                if (_namedFont != null)
                    return _namedFont;
                else
                    return _explicitFont;
            }
        }

        #region IPropertyViewObjectWrapper Members

        /// <summary>
        /// Accepts named and plain font descriptions. Colors are edited by the separate color
        /// wrapper.
        /// </summary>
        public bool IsAllowedValueObject(object value)
        {
            return
                value is INamedFontDescription ||
                value is IFontDescription;
        }

        public ArrayList ArrayListObject
        {
            get
            {
                return _objectList;
            }
            set
            {
                // Stores the raw list first, then derives the edited font from it.
                _objectList = value;
                AssignStandardObject(ConvertToStandardObject(value));
            }
        }

        public object StandardObject
        {
            get
            {
                if (_namedFont != null)
                    return _namedFont;
                else
                    return _explicitFont;
            }
            set
            {
                // The reverse of ArrayListObject: assigns the edited value, then rebuilds the
                // stored list from it using the current template color.
                AssignStandardObject(value);
                _objectList = ConvertToArrayObject(value);
            }
        }

        public object ConvertToStandardObject(ArrayList arrayObject)
        {
            if (arrayObject == null)
                throw new ArgumentNullException("arrayObject");
            if (arrayObject.Count < 1)
                throw new ArgumentException("ArrayList with at least one entry expected", "arrayObject");
            // Order matters. A full font-configuration list is checked first, and named fonts come
            // before plain font descriptions, because a named font also passes the
            // IFontDescription test and would otherwise be handled as a plain font.
            if (FontArrayListHelper.IsArrayListFontConfiguration(arrayObject))
            {
                return FontArrayListHelper.CreateFontDescription(arrayObject);
            }
            else if (arrayObject[0] is INamedFontDescription)
            {
                INamedFontDescription nf = (INamedFontDescription)arrayObject[0];
                IVisualizationStyleEntry entry;
                // A name that the style knows as a font entry is bound to that entry, keeping the
                // font's own color. An unknown name or a non-font entry returns the named font
                // unchanged.
                if (_style.TryGetEntry(nf.Identifier, out entry) &&
                    entry.Type == VisualizationStyleEntryType.Font)
                {
                    IVisualizationStyleFont vsf = (IVisualizationStyleFont)entry.Value;
                    return new NamedStyleFont(entry, nf.Color);
                }
                else
                {
                    return nf;
                }
            }
            else if (arrayObject[0] is IFontDescription)
            {
                return arrayObject[0];
            }
            else
            {
                // Any other first element yields the default font instead of an exception.
                return FontDescription.DefaultFont;
            }
        }

        public ArrayList ConvertToArrayObject(object standardObject)
        {
            ArrayList ret = new ArrayList();
            // Both branches attach _templateColor, so the stored font carries the color held in
            // this wrapper, not the color on the edited font object.
            if (standardObject is INamedFontDescription)
                ret.Add(new NamedStyleFont((INamedFontDescription)standardObject, _templateColor));
            else if (standardObject is IFontDescription)
            {
                IFontDescription newFD = new FontDescription((IFontDescription)standardObject, _templateColor);
                // DoubleFontSize is copied across explicitly when both the source and the copy
                // support IFontDescription3.
                if (standardObject is IFontDescription3 && newFD is IFontDescription3)
                    ((IFontDescription3)newFD).DoubleFontSize = ((IFontDescription3)standardObject).DoubleFontSize;
                ret.Add(newFD);
            }
            else
            {
                // Other values return a fresh default-font list directly, not the empty ret.
                return FontArrayListHelper.CreateArrayListFont(FontDescription.DefaultFont);
            }
            return ret;
        }

        private void AssignStandardObject(object stdobject)
        {
            // Setting one font field clears the other, so after any assignment at most one of them
            // is non-null.
            if (stdobject is INamedFontDescription)
            {
                _namedFont = (INamedFontDescription)stdobject;
                _explicitFont = null;
            }
            else
            {
                Debug.Assert(stdobject is IFontDescription, "stdobject is IFontDescription");
                _explicitFont = (IFontDescription)stdobject;
                _namedFont = null;
            }
        }

        public IDiffGenericNode GetTree(IDiffGenericContentProviderBase provider, IDiffGenericNode parent)
        {
            // Passes whichever of the two font fields is set, with the other one null. The parent
            // argument is not used.
            return new FontDescEditableDiffNode(provider, null, _explicitFont, _namedFont, null);
        }

        #endregion
    }
    #endregion
    #region FontDescriptionNamedColorPropertyWrapper

    /// <summary>
    /// Color property for a font. In contrast to the other color property wrapper, this one has to deal with
    /// the special case that a font may have a "mixed appearance", where one part is a named at least partly
    /// unknown font, and the other part is a "known" named color. Therefore, the font template must be passed
    /// to this wrapper.
    /// </summary>
    public class FontDescriptionNamedColorPropertyWrapper : IPropertyViewObjectWrapper2, IPropertyViewObjectWrapperGenericDiffTree
    {
        private ArrayList _objectList;
        private object[] _namedColor;
        private Color? _explictColor;
        /// <summary>
        /// Font whose other parts are reused when a new color is written back. NotifyFontChanged
        /// replaces it.
        /// </summary>
        private IFontDescription _fontTemplate;
        private IVisualizationStyle _style;

        public FontDescriptionNamedColorPropertyWrapper(ArrayList al, IVisualizationStyle style)
        {
            if (al == null)
                throw new ArgumentNullException("al");
            if (style == null)
                throw new ArgumentNullException("style");
            // Only a list holding exactly one font description provides the template. Any other
            // list falls back to the default font.
            if (al.Count == 1 && al[0] is IFontDescription)
                _fontTemplate = (IFontDescription)al[0];
            else
                _fontTemplate = FontDescription.DefaultFont;
            _style = style;

            // Setting the list also derives _namedColor or _explictColor from the font's color.
            ArrayListObject = al;
        }

        public void NotifyFontChanged(NamedFontPropertyWrapper fontWrapper)
        {
            if (fontWrapper == null)
                throw new ArgumentNullException("fontWrapper");
            _fontTemplate = fontWrapper.FontAsStored;
        }

        public object ColorAsStored
        {
            get
            {
                // Turns the named-color array into an INamedStyleColor, the form
                // NamedFontPropertyWrapper.NotifyFontColorChanged stores as its template color.
                if (_namedColor != null)
                    return new NamedStyleColor(NamedColorHelper.GetColor(_namedColor),
                        NamedColorHelper.GetCanonicalName(_namedColor));
                else
                    return _explictColor;
            }
        }

        #region IPropertyViewObjectWrapper Members

        /// <summary>
        /// Accepts explicit colors and named-color object arrays, the two shapes StandardObject can
        /// hold.
        /// </summary>
        public bool IsAllowedValueObject(object value)
        {
            return value is Color ||
                NamedColorHelper.IsNamedColor(value);
        }

        public ArrayList ArrayListObject
        {
            get
            {
                return _objectList;
            }
            set
            {
                _objectList = value;
                AssignStandardObject(ConvertToStandardObject(value));
            }
        }

        /// <summary>
        /// Any value that is not a Color is cast to a named-color object array. Afterwards at most
        /// one of the two color fields is non-null.
        /// </summary>
        private void AssignStandardObject(object value)
        {
            if (value is Color)
            {
                _explictColor = (Color)value;
                _namedColor = null;
            }
            else
            {
                _namedColor = (object[])value;
                _explictColor = null;
            }
        }

        public object StandardObject
        {
            get
            {
                if (_namedColor != null)
                    return _namedColor;
                else
                    return _explictColor;
            }
            set
            {
                AssignStandardObject(value);
                _objectList = ConvertToArrayObject(value);
            }
        }

        public object ConvertToStandardObject(ArrayList arrayObject)
        {
            // The color is read from inside the single font description. A named style color is
            // resolved against the style into the object-array form, and any other color is
            // unboxed as a Color. Lists of any other shape read as black.
            if (arrayObject.Count == 1 && arrayObject[0] is IFontDescription)
            {
                IFontDescription fd = (IFontDescription)arrayObject[0];
                INamedStyleColor nsc = fd.Color as INamedStyleColor;
                if (nsc != null)
                {
                    return NamedColorPropertyWrapper.GetNamedColor(nsc, _style);
                }
                else
                {
                    return (Color)fd.Color;
                }
            }
            else
                return Color.Black;
        }

        public ArrayList ConvertToArrayObject(object standardObject)
        {
            if (standardObject == null)
                throw new ArgumentNullException("standardObject");
            ArrayList ret = new ArrayList();
            // The stored list never holds the color alone: the color becomes a whole font
            // description built from the template. For example, Color.Red with a named template
            // font yields a NamedStyleFont with that name and red.
            if (standardObject is Color)
                standardObject = CreateFontDescFromTemplate((Color)standardObject);
            else
            {
                Debug.Assert(NamedColorHelper.IsNamedColor(standardObject), "NamedColorHelper.IsNamedColor(standardObject)");
                object[] cObj = (object[])standardObject;
                standardObject = CreateFontDescFromTemplate(new NamedStyleColor(NamedColorHelper.GetColor(cObj),
                    NamedColorHelper.GetCanonicalName(cObj)));
            }
            ret.Add(standardObject);
            return ret;
        }

        private IFontDescription CreateFontDescFromTemplate(object newColor)
        {
            // A named template stays named, so its style link survives a color change. Otherwise a
            // FontDescription is built from the template with the new color.
            if (_fontTemplate is INamedFontDescription)
                return new NamedStyleFont((INamedFontDescription)_fontTemplate, newColor);
            else
                return new FontDescription(_fontTemplate, newColor);
        }

        public IDiffGenericNode GetTree(IDiffGenericContentProviderBase provider, IDiffGenericNode parent)
        {
            // The named-font test comes first because a named font also passes the
            // IFontDescription test. Both branches build a color diff node: a named color is
            // passed as INamedStyleColor with black in the plain-color slot, and any other color
            // is cast to Color.
            if (_objectList.Count == 1 && _objectList[0] is INamedFontDescription)
            {
                INamedFontDescription localizedFont = _objectList[0] as INamedFontDescription;
                ConfigurationEntry m_entry = ConfigurationEntry.Undefined;
                if (localizedFont.Color is INamedStyleColor)
                    return new ColorEditableDiffNode(
                        provider, System.Drawing.Color.Black, m_entry,
                        localizedFont.Color as INamedStyleColor, m_entry, null
                    );
                else
                    return new ColorEditableDiffNode(provider, ((System.Drawing.Color)localizedFont.Color), m_entry, null, m_entry, null);
            }
            else if (_objectList.Count == 1 && _objectList[0] is IFontDescription)
            {
                IFontDescription namedFont = _objectList[0] as IFontDescription;
                ConfigurationEntry m_entry = ConfigurationEntry.Undefined;
                if (namedFont.Color is INamedStyleColor)
                    return new ColorEditableDiffNode(
                        provider, System.Drawing.Color.Black, m_entry,
                        namedFont.Color as INamedStyleColor, m_entry, null
                    );
                else
                    return new ColorEditableDiffNode(provider, ((System.Drawing.Color)namedFont.Color), m_entry, null, m_entry, null);
            }

            // Reached for any list that is not a single font description.
            return new TitledDiffNode(provider, "Should not happen", null);
        }
        #endregion
    }

    #endregion

    #region NamedColorPropertyWrapper

    /// <summary>
    /// Wraps a color stored as a one-element list holding either a uint ARGB value or an
    /// INamedStyleColor. The edited value is a Color or a named-color object array resolved against
    /// the style.
    /// </summary>
    public class NamedColorPropertyWrapper : IPropertyViewObjectWrapper2, IPropertyViewObjectWrapperGenericDiffTree
    {
        private ArrayList _objectList;
        private object[] _namedColor;
        private Color? _color;
        private IVisualizationStyle _style;

        public NamedColorPropertyWrapper(ArrayList al, IVisualizationStyle style)
        {
            if (style == null)
                throw new ArgumentNullException("style");
            _style = style;
            ArrayListObject = al;
        }

        #region IPropertyViewObjectWrapper Members

        public ArrayList ArrayListObject
        {
            get
            {
                return _objectList;
            }
            set
            {
                // A null list is rejected here before it is stored.
                if (value == null)
                    throw new ArgumentNullException("ArrayListObject");
                _objectList = value;
                AssignStandardObject(ConvertToStandardObject(value));
            }
        }

        public object StandardObject
        {
            get
            {
                if (_namedColor != null)
                    return _namedColor;
                else
                    return _color;
            }
            set
            {
                AssignStandardObject(value);
                _objectList = ConvertToArrayObject(value);
            }
        }

        public object ConvertToStandardObject(ArrayList arrayObject)
        {
            if (arrayObject == null)
                throw new ArgumentNullException("arrayObject");
            if (arrayObject.Count < 1)
                throw new ArgumentException("ArrayList with at least one entry expected", "arrayObject");
            // A uint holds the packed ARGB value. For example, 0xFFFF0000 casts to int -65536, and
            // Color.FromArgb turns that into opaque red.
            if (arrayObject[0] is uint)
                return Color.FromArgb((int)(uint)arrayObject[0]);
            else
            {
                Debug.Assert(arrayObject[0] is INamedStyleColor, "arrayObject[0] is INamedStyleColor");
                return GetNamedColor((INamedStyleColor)arrayObject[0], _style);
            }
        }

        public static object[] GetNamedColor(INamedStyleColor color, IVisualizationStyle style)
        {
            Debug.Assert(color != null, "color != null");
            Debug.Assert(style != null, "style != null");

            IVisualizationStyleEntry entry;
            // When the style defines a color under the canonical name, the style's current value,
            // key and localized key are used. Otherwise the color stored with the reference is
            // kept, and the canonical name serves as both names.
            if (style.TryGetEntry(color.CanonicalName, out entry) && entry.Type == VisualizationStyleEntryType.Color)
                return NamedColorHelper.CreateNamedColor((Color)entry.Value, entry.Key, entry.LocalizedKey);
            else

            {
                return NamedColorHelper.CreateNamedColor(color.OriginalColor, color.CanonicalName, color.CanonicalName);
            }
        }

        public ArrayList ConvertToArrayObject(object standardObject)
        {
            if (standardObject == null)
                throw new ArgumentNullException("standardObject");
            ArrayList ret = new ArrayList();
            // Explicit colors are stored as uint ARGB, the inverse of ConvertToStandardObject.
            // Red's ToArgb of -65536 becomes 4294901760. A uint passes through unchanged.
            if (standardObject is Color)
                standardObject = (uint)((Color)standardObject).ToArgb();
            else if (!(standardObject is uint))
            {
                Debug.Assert(NamedColorHelper.IsNamedColor(standardObject), "NamedColorHelper.IsNamedColor(standardObject)");
                object[] cObj = (object[])standardObject;
                standardObject = new NamedStyleColor(NamedColorHelper.GetColor(cObj), NamedColorHelper.GetCanonicalName(cObj));
            }
            ret.Add(standardObject);
            return ret;
        }

        private void AssignStandardObject(object obj)
        {
            if (obj is Color)
            {
                _color = (Color)obj;
                _namedColor = null;
            }
            else if (obj is uint)
            {
                // Also accepts the raw uint form, converting it through TypeSafeInteger to an int
                // for Color.FromArgb.
                TypeSafeInteger tsi = new TypeSafeInteger(obj);
                _color = Color.FromArgb(tsi.AsInt);
                _namedColor = null;
            }
            else
            {
                _namedColor = (object[])obj;
                _color = null;
            }
        }

        public bool IsAllowedValueObject(object value)
        {
            return NamedColorHelper.IsNamedColor(value) || value is Color;
        }
        #endregion

        public object ColorAsStored
        {
            get
            {
                // Yields an INamedStyleColor or a nullable Color, the same two shapes as the
                // font-color wrapper's ColorAsStored.
                if (_namedColor != null)
                    return GetNamedStyleColor(_namedColor);
                else
                    return _color;
            }
        }

        /// <summary>
        /// Returns null for a null array, so GetTree passes no named color when an explicit color
        /// is stored.
        /// </summary>
        internal static INamedStyleColor GetNamedStyleColor(object[] namedColor)
        {
            if (namedColor != null)
                return new NamedStyleColor(NamedColorHelper.GetColor(namedColor),
                    NamedColorHelper.GetCanonicalName(namedColor));
            else
                return null;
        }

        public IDiffGenericNode GetTree(IDiffGenericContentProviderBase provider, IDiffGenericNode parent)
        {
            ConfigurationEntry m_entry = ConfigurationEntry.Undefined;
            // Uses black as the plain-color argument when only a named color is stored, and the
            // stored color otherwise.
            Color m_default = _color != null ? (Color)_color : Color.Black; //no default
            return new ColorEditableDiffNode(provider, m_default, m_entry, GetNamedStyleColor(_namedColor), m_entry, null);
        }


    }
    #endregion
} // ns
