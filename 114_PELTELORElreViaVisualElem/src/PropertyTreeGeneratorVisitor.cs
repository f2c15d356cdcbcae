/*
 * Walks a type-node tree as a visitor and builds a matching property-view tree, choosing for each
 * visible node its name, category, value, access, editor, renderer and object wrapper. The
 * constructor seeds a parent stack with the root view node and prepares editor factories,
 * style-derived named colors and fonts, and a transparency switch. Each visit method peeks the
 * stack for the attach point, calls CreatePropertyNode, pushes the new row while the children
 * accept the visitor, then pops it. Every row is registered in two caller-supplied hashtables, and
 * extra rows for font color, transparency and variable conversion are added next to the main rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Xml;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem.Trace;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.RendererEditor;
using PELTELOR.ElreVia.VisualElem.RendererEditor.Trace;
using PELTELOR.ElreVia.VisualElem.RendererEditor.Application;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElem.RendererEditor.TrendRecording2;
using PELTELOR.ElreVia.VisualElem.RendererEditor.DataSource;
using PELTELOR.ElreVia.VisualElem.RendererEditor.AttachedElementInstance;
using PELTELOR.ElreVia.VisualElem.RendererEditor.Object;
using PELTELOR.ElreVia.VisualElem.RendererEditor.LinkedVariable;
using PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// This class is responsible for generating a PropertyTree from a description tree.
	/// It implements the ITypeNodeVisitor interface.
	/// </summary>
	public class PropertyTreeGeneratorVisitor : ITypeNodeVisitor
	{
		#region Member Variables

		/// <summary>
		/// Set by CreatePropertyNode when a node carries "ApplySource" or "ApplyTarget"; a later
		/// node with "Apply" builds its TypeNodeAction from whichever nodes were seen last in walk
		/// order, so the source and target must be visited before the Apply node or the action gets
		/// null or stale references.
		/// </summary>
		ITypeNode							_applyTargetNode;
		ITypeNode							_applySourceNode;
		/// <summary>
		/// Null until SetCaller runs; it is handed to the action object, to several editor and
		/// renderer factories and to trace packets, and the TypeName checks for "VisuFbElemTable"
		/// test it for null before use.
		/// </summary>
		GenericVisualElem					_caller;
		// The targetConstraints are used to check WHICH node should not be displayed, if it is not supported by the device
		IVisualElemTargetConstraint[]		_targetConstraints;

		// The style can be used to restrict the inlinable sutom types defined in a style, by just naming them in a style.
		IVisualizationStyle					_style;
		/// <summary>
		/// Together with _nProjectHandle this locates the edited object for editor factories, style
		/// lookups and object-manager queries; a handle of -1 means there is no project, and then
		/// the constructor leaves the project-bound factories null.
		/// </summary>
		Guid								_owningObjectGuid;
		int									_nProjectHandle;
		/// <summary>
		/// Element name that FindStyleTypes puts into style keys, forming "{key}-{element}-Types"
		/// and prefixing the enum values with "{key}-{element}-".
		/// </summary>
		string								_stElementName;

		// The description tree is used to get the correct BitEditor Informations, as the Enum- 
		// Bit- Informations are currently not stored in the Element / Tpye
		ITypeNodeTree						_descriptionTree;

		// Used to generate duplicate information on which this class will work for computing
		// target file differences.
		bool								_forDiff;

		/// <summary>
		/// The top of this stack is the view node that new rows are appended to. The constructor
		/// pushes the root and nothing pops it, so Peek stays valid as long as each visit pops only
		/// what it pushed.
		/// </summary>
		Stack								m_ParentStack = new Stack();
		/// <summary>
		/// Keys are view items, and for extra rows also the view nodes themselves; values are
		/// type-node CRC ids or type nodes. Indexer assignment overwrites, so a later registration
		/// for the same key replaces an earlier one.
		/// </summary>
		Hashtable							m_htPropertyViewItem2TypeNodeId = null;
		/// <summary>
		/// Filled under two keys per row: the type node's CRC id and the type node object itself,
		/// so callers can find a row from either.
		/// </summary>
		Hashtable							m_htTypeNodeId2PropertyNode = null;
		/// <summary>
		/// When not null, CreatePropertyNode writes this into each new item's Tag first; later
		/// branches (Color, Font, IntValueRange, StyleOrOwnValue, GradientColor) may overwrite that
		/// tag.
		/// </summary>
		object								_tagToSet = null;

		/// <summary>
		/// These factories stay null when the project handle is -1; branches that assign them then
		/// give the item a null editor factory.
		/// </summary>
		IPropertyViewEditorFactory			_textIntellisenseEditorFactory = null;
		IPropertyViewEditorFactory			_inputAssistantEditorFactory = null;
		IPropertyViewEditorFactory			_inputAssistantDateTimeCategoryEditorFactory = null;
		IPropertyViewEditorFactory			_inputAssistantEditorWithUnitConversionFactory = null;
		IPropertyViewEditorFactory			_linkedVariableTreeTableViewEditorFactory = null;
		IPropertyViewEditorFactory			_traceEditorFactory = null;
		IPropertyViewEditorFactory			_traceAppearanceEditorFactory = null;
		IPropertyViewEditorFactory			_activeXEditorFactory = null;
		IPropertyViewEditorFactory			_imagePoolEditorFactory = null;
		IPropertyViewEditorFactory			_imagePoolWithDefaultEditorFactory = null;
		PELTELOR.ElreVia.VisualElem.RendererEditor.Application.InputAssistantApplicationEditorFactory _applicationEditorFactory = null;
		FontSizeVariableTreeTableViewEditorFactory _fontSizeVariableEditorFactory = null;

		/// <summary>
		/// Rows of name and color data built by DeriveNamedColors; it is null when there is no
		/// style or when no visible entry passes the color constraint, and never an empty array,
		/// which the asserts in the color helpers depend on.
		/// </summary>
		object[][]							_namedColors = null;
		ICollection<INamedFontDescription>	_namedFonts = null;
		/// <summary>
		/// Recursion helper, pushed and popped around child visits, that can hide nodes by name and
		/// override descriptions.
		/// </summary>
		RecursivePropertyTreeGenerationInfo	_recursiveInfo = null;

		/// <summary>
		/// Bit flags stored in a view node's AdditionalFlag. CreatePropertyNode starts with 1;
		/// RemoveCallOnChangeOnlyFlag clears it (1 &amp; ~1 = 0), and ORing in
		/// NEW_PVE_FLAG_ALWAYS_RENDER_ROW gives 2, or 3 when the first bit was still set.
		/// </summary>
		private const int NEW_PVE_FLAG_CALL_ON_CHANGE_ONLY = 1;
		private const int NEW_PVE_FLAG_ALWAYS_RENDER_ROW = 2;
		#endregion

		#region Construction and Initialization
		/// <summary>
		/// Constructs a PropertyTreeVisitor
		/// </summary>
		/// <param name="pnRoot">The root of the PropertyTree being built</param>
		public PropertyTreeGeneratorVisitor(IPropertyViewNode pnRoot,
											   ITypeNodeTree DescriptionTree,
											   Hashtable htPropertyViewItem2TypeNodeId, 
											   Hashtable htObject2PropertyNode,
											   int nProjectHandle, 
											   Guid owningObjectGuid,
											   IVisualElemTargetConstraint[] targetConstraints,
											   IVisualizationStyle style,
											   string stElementName,
											   IVisualElementIdentification5 veIdent,
											   bool forDiff)
		{
			// The order of assignments matters: FillStyleInfo reads _style and _targetConstraints,
			// and CheckGeneralTransparencySettings reads the handle, the owning guid and the
			// constraints, so all of them must be set before those calls.
			_recursiveInfo = new RecursivePropertyTreeGenerationInfo(targetConstraints, veIdent);
			_targetConstraints = targetConstraints;
			_owningObjectGuid = owningObjectGuid;
			_nProjectHandle = nProjectHandle;
			_style = style;
			// Needs _style and _targetConstraints already assigned; it fills _namedColors and
			// _namedFonts, which stay null when there is no style.
			FillStyleInfo();
			_stElementName = stElementName;

			// The whole description tree is searched later for nodes by attribute ("Resolution",
			// "DataSource"), independent of where the visitor currently is.
			_descriptionTree = DescriptionTree;

			_forDiff = forDiff;

			// Initalize the stack
			m_ParentStack.Push(pnRoot);

			// Check for initialized Hashtables
			Debug.Assert(htPropertyViewItem2TypeNodeId != null);
			// Both tables must exist because every created row is written into them without a null
			// check.
			Debug.Assert(htObject2PropertyNode != null);

			m_htPropertyViewItem2TypeNodeId = htPropertyViewItem2TypeNodeId;
			m_htTypeNodeId2PropertyNode = htObject2PropertyNode;

			// In diff mode transparency is treated as usable without looking at project settings,
			// so ShowTransparencyNode falls back to true for opaque values too and transparency
			// rows are generated.
			if (_forDiff)
				_bTransparencyUsable = true;
			else
				_bTransparencyUsable = CheckGeneralTransparencySettings();

			// A handle of -1 marks a context without a project; the project-bound factories and
			// the light-target check are skipped and the factories stay null.
			if (nProjectHandle != -1)
			{
				// The intellisense editor is created only when a standard text file is configured;
				// otherwise the "MultiLineString" editor type falls back to a plain multiline
				// string.
				if (!string.IsNullOrEmpty(OptionHelper.StandardTextFile))
				{
					_textIntellisenseEditorFactory = new TextIntellisenseEditorFactory(nProjectHandle, owningObjectGuid, OptionHelper.StandardTextFile);
				}
				_inputAssistantEditorFactory = new InputAssistantTextBoxEditorFactory(nProjectHandle, owningObjectGuid, CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, owningObjectGuid));
				_inputAssistantDateTimeCategoryEditorFactory = new InputAssistantTextBoxDateTimeCategoryEditorFactory(nProjectHandle, owningObjectGuid);
				_inputAssistantEditorWithUnitConversionFactory = new InputAssistantTextBoxAndUnitConversionEditorFactory(nProjectHandle, owningObjectGuid, CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, owningObjectGuid));
				_linkedVariableTreeTableViewEditorFactory = new PELTELOR.ElreVia.VisualElem.RendererEditor.LinkedVariable.LinkedVariableTreeTableViewEditorFactory(nProjectHandle, owningObjectGuid, CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, owningObjectGuid));
				_traceEditorFactory = new InputAssistantTraceEditorFactory(nProjectHandle, owningObjectGuid);
				_traceAppearanceEditorFactory = new PELTELOR.ElreVia.VisualElem.RendererEditor.Trace.TraceAppearanceEditorFactory(nProjectHandle, owningObjectGuid);
				_activeXEditorFactory = new InputAssistantActiveXEditorFactory(nProjectHandle, owningObjectGuid);
				_imagePoolEditorFactory = new InputAssistantImagePoolEditorFactory(nProjectHandle, owningObjectGuid);
				_imagePoolWithDefaultEditorFactory = new InputAssistantImagePoolWithDefaultEditorFactory(nProjectHandle, owningObjectGuid, DescriptionTree);
				_applicationEditorFactory = new PELTELOR.ElreVia.VisualElem.RendererEditor.Application.InputAssistantApplicationEditorFactory(nProjectHandle, owningObjectGuid);
				// TryCreateTargetVisuLight may return null; in that case _bTargetVisuLight keeps
				// its default of false, which later affects enum wrappers and VisibleIf
				// evaluation.
				ITargetVisuLight tvl = APEnvironment.TryCreateTargetVisuLight();
				if (tvl != null)
				{
					tvl.Initialize(nProjectHandle, owningObjectGuid);
					_bTargetVisuLight = tvl.IsTargetVisuLight();
				}
				// The font-size editor is given the units "pt" and "px", the same units used when
				// string font heights are wrapped into FontSizeObject values in
				// CreatePropertyNode.
				_fontSizeVariableEditorFactory = new FontSizeVariableTreeTableViewEditorFactory(nProjectHandle, owningObjectGuid, CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, owningObjectGuid), new string[]{"pt","px"});
				
			}
			else
			{
				// Explicitly clears the factories, so every later editor assignment in a
				// project-less context sets a null factory.
				_textIntellisenseEditorFactory = null;
				_inputAssistantEditorFactory = null;
				_linkedVariableTreeTableViewEditorFactory = null;
				_inputAssistantEditorWithUnitConversionFactory = null;
				_traceEditorFactory = null;
				_traceAppearanceEditorFactory = null;
				_activeXEditorFactory = null;
				_imagePoolEditorFactory = null;
				_imagePoolWithDefaultEditorFactory = null;
				_applicationEditorFactory = null;
				_fontSizeVariableEditorFactory = null;
			}
		}

		private void FillStyleInfo()
		{
			// Without a style both named collections stay null, and the color and font code then
			// uses plain values instead of named style entries.
			if (_style != null)
			{
				// Only the constraint named exactly "TargetColors" is used; its Tag is expected to
				// be a Color array listing the colors the target supports.
				IVisualElemTargetConstraint cstrColors = FindTargetConstraint("TargetColors");
				_namedColors = DeriveNamedColors(APEnvironment.StyleUtilities.FilterStyleEntries(_style, VisualizationStyleEntryType.Color), cstrColors);

				// TargetFonts == null or MultiSelection (SupportedFonts) not Specified => All Fonts are supported
				// TargetFonts != null and MultiSelection (SupportedFonts) Specified => Filter Fonts
				// TargetFonts != null and MultiSelection (SupportedFonts) not Specified => Ignore TargetFonts

				IVisualElemTargetConstraint cstrFonts = FindTargetConstraint("TargetFonts");
				// The result is null when no font survives the hide attribute and the constraint
				// filter; the callers treat null as "no style fonts".
				_namedFonts = DeriveNamedFonts(APEnvironment.StyleUtilities.FilterStyleEntries(_style, VisualizationStyleEntryType.Font), cstrFonts);
			}
		}

		/// <summary>
		/// Builds the named font list from style font entries: entries with a "hide" attribute are
		/// skipped, and the rest are kept when there is no usable font constraint or when
		/// ContainsTargetFont accepts them. Returns null instead of an empty list.
		/// </summary>
		private ICollection<INamedFontDescription> DeriveNamedFonts(ICollection<IVisualizationStyleEntry> fonts, IVisualElemTargetConstraint optFontConstraint)
		{
			List<INamedFontDescription> resultFonts = new List<INamedFontDescription>();
			// Only a constraint whose Tag is IVisualTargetFonts filters; otherwise cFonts is null
			// and the constraint is ignored.
			IVisualTargetFonts cFonts = (optFontConstraint != null) ? (optFontConstraint.Tag as IVisualTargetFonts) : null;
			
			foreach (IVisualizationStyleEntry styleFontEntry in fonts)
			{
				Debug.Assert(styleFontEntry.Type == VisualizationStyleEntryType.Font, "styleFontEntry.Type == VisualizationStyleEntryType.Font");
				if (styleFontEntry.HasAttribute("hide"))
					continue;
				IVisualizationStyleFont styleFontData = (IVisualizationStyleFont) styleFontEntry.Value;
				// With cFonts null every non-hidden style font is accepted; for example a style
				// with three visible fonts and no "TargetFonts" constraint yields all three.
				if (cFonts == null || ContainsTargetFont(cFonts, styleFontData))
					resultFonts.Add(new NamedStyleFont(styleFontEntry));
			}
			// Null rather than empty keeps the invariant asserted in DeriveFontArrayListValue that
			// namedFonts is either null or non-empty.
			return resultFonts.Count == 0 ? null : resultFonts;
		}
		#region Changes to non implementable target support constraints variants

		/// <summary>
		/// Checks, whether the given <see cref="IVisualTargetFonts"/> contains a valid entry in combination with the <see cref="IVisualizationStyleFont">styleFont</see>.
		/// </summary>
		/// <remarks>If the constainFonts is null, true is being returned for all style fonts. Otherwise, true is only being returned, when the font data combination does exist.</remarks>
		/// <param name="constraintFonts">Constains the arbitrary combinations of a <see cref="IVisualTargetFonts">constraint fonts</see> object <see cref="IVisualTargetFont"> type font with a <see cref="SizeCollection">list of simulator sizes</see> and <see cref="FontStyleCollection">font font styles</see></param>
		/// <param name="styleFont">Represents a single <see cref="IVisualizationStyleFont">font styles</see> definition</param>
		/// <returns>True if the given <paramref name="constraintFonts"/> list contains the specified font style combination defined <paramref name="styleFont"/> or if the <paramref name="constraintFonts"/> is null. False otherwise.</returns>
		private bool ContainsTargetFont(IVisualTargetFonts constraintFonts, IVisualizationStyleFont styleFont)
		{
			Debug.Assert(constraintFonts != null, "constraintFonts != null");
			Debug.Assert(styleFont != null, "styleFontData != null");
			
			// A constraint object without a TargetFonts array restricts nothing, so every style
			// font passes.
			if (constraintFonts.TargetFonts == null)
				return true;
			
			// A style font matches when some target font has the same name (ignoring case), lists
			// the size in its pipe-separated Sizes and lists the style keyword in its Styles.
			// Example: "Arial", size 12, Bold against Sizes "10|12|14" and Styles "regular|bold"
			// matches, because "12" and "bold" are both found.
			return Array.FindIndex(constraintFonts.TargetFonts, delegate(IVisualTargetFont targetFont)
			{
				if (!targetFont.FontName.Equals(styleFont.Name, StringComparison.OrdinalIgnoreCase))
					return false;
				// The size is compared as text, exactly as produced by ToString, so it must appear
				// in Sizes in the same written form.
				string sizeTestValue = styleFont.Size.ToString();
				string[] sizes = targetFont.Sizes.Split('|');
				if (Array.IndexOf<string>(sizes, sizeTestValue) == -1)
					return false;
									
				// Only the exact values Bold, Italic and Bold|Italic get their own keywords; any
				// other combination, such as Bold|Underline, is compared as "regular".
				string styleTestValue = "regular";
				if (styleFont.Style == FontStyle.Bold)
					styleTestValue = "bold";
				else if (styleFont.Style == FontStyle.Italic)
					styleTestValue = "italic";
				else if (styleFont.Style == (FontStyle.Bold | FontStyle.Italic))
					styleTestValue = "bold_italic";
				string[] cStyles = targetFont.Styles.Split('|');
				return Array.IndexOf<string>(cStyles, styleTestValue) >= 0;
					
				
			}) >= 0;
		}

		private object[][] DeriveNamedColors(ICollection<IVisualizationStyleEntry> colors, IVisualElemTargetConstraint optColorConstraints)
		{
			List<Object[]> resultColors = new List<Object[]>();
			// The constraint's Tag is expected to be a Color array; when there is no constraint,
			// every non-hidden style color is kept.
			Color[] cColors = (optColorConstraints != null) ? (optColorConstraints.Tag as Color[]) : null;

			foreach (IVisualizationStyleEntry colorEntry in colors)
			{
				Debug.Assert(colorEntry.Type == VisualizationStyleEntryType.Color, "color.Type == VisualizationStyleEntryType.Color");
				if (colorEntry.HasAttribute("hide"))
					continue;
				Color c = (Color)colorEntry.Value;
				// Colors are compared with ==, which for Color also compares name state, not just
				// ARGB; a style color is kept only if an equal entry is in the constraint array.
				if (optColorConstraints == null || Array.FindIndex(cColors, delegate(Color cConstraint) { return cConstraint == c; }) >= 0)
				{
					resultColors.Add(NamedColorHelper.CreateNamedColor(c, colorEntry.Key, colorEntry.LocalizedKey));
				} 
			}
			// Like the font list, returns null instead of an empty array so that callers can test
			// named-color support with a single null check.
			return (resultColors.Count == 0) ? null : resultColors.ToArray();
		}
		#endregion Changes to non implementable target support constraints variants
		/// <summary>
		/// Sets the _caller value. This is used for the Action functionality inside the GenericVisualElem
		/// </summary>
		/// <param name="caller"></param>
		internal void SetCaller(GenericVisualElem caller)
		{
			_caller = caller;
		}

		/// <summary>
		/// Returns the first constraint whose Name matches exactly (ordinal, case-sensitive).
		/// Unlike the visibility checks, it does not look at Active, so inactive constraints are
		/// returned too.
		/// </summary>
		private IVisualElemTargetConstraint FindTargetConstraint(string stConstaint)
		{
			if (_targetConstraints != null)
			{
				foreach (IVisualElemTargetConstraint cElemConstraint in _targetConstraints)
					if (cElemConstraint.Name.Equals(stConstaint))
						return cElemConstraint;
			}
			return null;
		}
		#endregion Construction and Initialization

		#region Member Properties

		/// <summary>
		/// A Property for passing an object which is set in all generated PropertyViewNodes
		/// </summary>
		public object TagToSetInAllCreatedNodes
		{
			get
			{
				return _tagToSet;
			}
			set
			{
				_tagToSet = value;
			}
		}

		#endregion Member Properteis

		#region Color and Fontrelated Functions

		/// <summary>
		/// This function constructs the ArrayList which contains all information about the color node of a style or value node. 
		/// </summary>
		/// <param name="configuredValue">the configured value which will either be a uint (in case of a value node) or a NamedStyleColor instance (in case of a style dependent node)</param>
		/// <param name="namedColors">all named colors which the style offers</param>
		/// <returns>An array list containing all information</returns>
		private ArrayList DeriveColorArrayListValue(object configuredValue, object[][] namedColors)
		{
			// The result list has one of two shapes: a single uint ARGB value for plain colors, or
			// a NamedStyleColor when the style offers named colors.
			Debug.Assert(namedColors == null || namedColors.Length != 0, "namedColors == null || namedColors.Length > 0");
			
			// Color => [ (uint)value ]
			// Color => [ (NamedColor[])pairs, (string)selected ]
			ArrayList lResult = new ArrayList();
			// With no configured value the default is white (0xFFFFFF) when there are no named
			// colors; otherwise it is the first named color, which is why namedColors must not be
			// empty.
			if (configuredValue == null)
			{
				if (namedColors == null)
					// Initialize with white when no style color selection
					lResult.Add( (uint) 0xFFFFFF );
				else
					lResult.Add( new NamedStyleColor(NamedColorHelper.GetColor(namedColors[0]), NamedColorHelper.GetCanonicalName(namedColors[0])));
			}
			else if (configuredValue is uint)
			{
				lResult.Add( configuredValue );
			}
			else if (configuredValue is NamedStyleColor)
			{
				// A named color cannot be shown when the style offers no named colors, so it is
				// flattened to its original ARGB value; for example opaque red becomes 0xFFFF0000
				// as a uint.
				if (namedColors == null)
				{
					Color c = ((NamedStyleColor)configuredValue).OriginalColor;
					lResult.Add((uint)c.ToArgb());
				}
				else
			    lResult.Add(configuredValue);
			}
			return lResult;
		}

		/// <summary>
		/// This function constructs the ArrayList which contains all information about the font node of an style or value node.
		/// </summary>
		/// <param name="explictFontConfiguration">a font configuration which will be used when no other font configuration is being used (neiter local nor from style). This and newFontConfiguration must not both specified.</param>
		/// <param name="newFontConfiguration">a font configuration which will be used if specified. May override styles font or explicitFontConfiguration</param>
		/// <param name="namedFonts">the named fonts which the style offeres</param>
		/// <returns>An array list containing all information</returns>
		private ArrayList DeriveFontArrayListValue(ArrayList explictFontConfiguration, IFontDescription newFontConfiguration , ICollection<INamedFontDescription> namedFonts)
		{
			Debug.Assert(namedFonts == null || namedFonts.Count > 0, "namedFonts == null || namedFonts.Length > 0");
			ArrayList result = new ArrayList();
			
			// A font description stored on the node wins. With named style fonts it is kept as a
			// description object; otherwise it is expanded into the plain array-list font form.
			if (newFontConfiguration != null)
			{
				// Change from local to relative to style
				// Change from relative to style to relative to style
				if (_namedFonts != null)
				   result.Add(newFontConfiguration);
				else
				   result = FontArrayListHelper.CreateArrayListFont(newFontConfiguration);
				return result;
			}
			
			// With named style fonts, an array list that is a valid font configuration is turned
			// into a description; anything else falls back to the default font, so the wrapper
			// always gets a description.
			if (_namedFonts != null)
			{
				// Checks whether the value is assigned to a font or some arbitrary data.
				if (FontArrayListHelper.IsArrayListFontConfiguration(explictFontConfiguration))
				{
					result.Add(FontArrayListHelper.CreateFontDescription(explictFontConfiguration));
				}
				else
				{
					result.Add(FontDescription.DefaultFont);
				}
				return result;
			}
			// Without named fonts the explicit array list is returned as given, in the same
			// five-part plain form built by the caller.
			return explictFontConfiguration;
		}
		#endregion

		/// <summary>
		/// Builds the object wrapper for composite editor types "Color", "Font" and "GradientColor"
		/// and may also set the item's Type and Tag. It returns null for any other name, or when
		/// the node does not have the expected basic or structured shape.
		/// </summary>
		private IPropertyViewObjectWrapper GetPropertyViewObjectWrapperFromName(ITypeNode node, IPropertyViewItem item, string stName)
		{
			
			if (stName.Equals("Color"))
			{
				IBasicTypeNode colorNode = node as IBasicTypeNode;
				if (colorNode != null)
				{
					item.Type = PropertyViewType.Color;
					ArrayList colorInformation = DeriveColorArrayListValue(colorNode.Value, _namedColors);
					// With named style colors the item's Tag carries the color table and the
					// wrapper works against the style; otherwise the "TargetColors" constraint's
					// Tag, if any, restricts the plain color picker.
					if (_namedColors != null)
					{
						Debug.Assert(_style != null, "_style != null");
						item.Tag = _namedColors;
						return new NamedColorPropertyWrapper(colorInformation, _style);
					}
					IVisualElemTargetConstraint cColors = FindTargetConstraint("TargetColors");
					if (cColors != null)
						item.Tag = cColors.Tag;
					return new ColorPropertyWrapper(colorInformation);				
				}
			}
			else if (stName.Equals("Font"))
			{
				IStructuredTypeNode structuredFontNode = node as IStructuredTypeNode;
				if (structuredFontNode != null)
				{
					ArrayList fontInformation = new ArrayList();
					// Collects one entry per basic child in order; null values are replaced by the
					// default object for the child's IEC type class so that positions stay
					// aligned.
					foreach (ITypeNode fontNode in node)
					{
						if (fontNode is BasicTypeNode)
						{
							IBasicTypeNode basicFontNode = fontNode as IBasicTypeNode;
							if (basicFontNode.Value != null)
								fontInformation.Add(basicFontNode.Value);
							else
								fontInformation.Add(IECTypeConverter.GetObjectFromIECType(((ITypeNode)basicFontNode).Type.Class));
						}
					}
					// When the structured node holds its own five-entry array list and has exactly
					// five children, that stored list replaces the values gathered from the
					// children.
					if (node.ChildCount == 5 && node is IStructuredTypeNodeHasValue
						&& ((IStructuredTypeNodeHasValue)node).Value is ArrayList
						&& ((ArrayList)((IStructuredTypeNodeHasValue)node).Value).Count == 5)
					{
						fontInformation = (ArrayList)((IStructuredTypeNodeHasValue)node).Value;
					}

					// Font consists of 5 components and is not based upon Styles
					item.Type = PropertyViewType.FontOld;


					//Added because of addtional support of variables for font definition introduced with Visu 3.5.9.30
					IStructuredTypeNodeHasValue hasValueNode = node as IStructuredTypeNodeHasValue;
					// The first entry of the node's stored list may be a font description, in
					// which case it takes precedence in DeriveFontArrayListValue over the
					// five-part value.
					ArrayList additionalValueList = (hasValueNode != null) ? hasValueNode.Value as ArrayList : null;
					IFontDescription additionalFont = ((additionalValueList != null) && (additionalValueList.Count >= 1)) ? additionalValueList[0] as IFontDescription : null;

					
					ArrayList arrayListFontDescription = DeriveFontArrayListValue(fontInformation, additionalFont, _namedFonts);
					
					
					// Named style fonts get the font table in Tag, and constraint tags go into the
					// item's Tags dictionary under "FontAndColorConstaint" (font tag first, then
					// the color tag if present), but only for items that implement
					// IPropertyViewItem3.
					if (_namedFonts != null)
					{
						Debug.Assert(_style != null, "_style != null");
						item.Tag = _namedFonts;

						// Adding a Tag to the PropertyItem for its constraints
						IVisualElemTargetConstraint targetFontConstraint = FindTargetConstraint("TargetFonts");
						IVisualElemTargetConstraint targetColorConstraint = FindTargetConstraint("TargetColors");
						if (targetFontConstraint != null && item is IPropertyViewItem3)
						{
							IDictionary<string, object> tagdict = ((IPropertyViewItem3) item).Tags;
							ArrayList taglist = new ArrayList();
							taglist.Add(targetFontConstraint.Tag);
							if (targetColorConstraint != null)
								taglist.Add(targetColorConstraint.Tag);
							tagdict.Add("FontAndColorConstaint", taglist);
						}
						// Done

						return new NamedFontPropertyWrapper(arrayListFontDescription, _style);
					}
					
					// Adding a Tag to the PropertyItem for its constraints
					IVisualElemTargetConstraint cFonts = FindTargetConstraint("TargetFonts");
					IVisualElemTargetConstraint cRootColors = FindTargetConstraint("TargetColors");
					// Without named fonts the constraints go straight into Tag as a list: the font
					// constraint's Tag first, then the color constraint's Tag when one exists.
					if (cFonts != null)
					{												
						ArrayList arrayTag = new ArrayList();
						arrayTag.Add(cFonts.Tag);
						if (cRootColors != null)
							arrayTag.Add(cRootColors.Tag);
						item.Tag = arrayTag;
						
						return new ColorFontPropertyWrapper(arrayListFontDescription, cFonts.Tag);										
					}
					
					return new ColorFontPropertyWrapper(arrayListFontDescription, null);
				}
			}
			else if (stName.Equals("GradientColor"))
			{
                IStructuredTypeNode gradientNode = node as IStructuredTypeNode;
                if (gradientNode != null)
                {
                    ArrayList colorInformation = new ArrayList();
                    // Only children of the concrete BasicTypeNode class add to the list; the
                    // colors and any other component values are appended in child order.
                    foreach (ITypeNode gradientCol in node)
                    {
                        if (gradientCol is BasicTypeNode)
                        {
                            IBasicTypeNode gColNode = gradientCol as IBasicTypeNode;
                            // The three color members keep uint values as they are; named colors
                            // are kept only when the style has named colors, otherwise they are
                            // turned into ARGB uints, and null values get the type's default.
                            if (gColNode.Name.Equals("m_Color_1") || gColNode.Name.Equals("m_Color_2") || gColNode.Name.Equals("m_Color_Bright"))
                            {
                                if (gColNode != null)
                                {
                                    if (gColNode.Value == null)
                                    {
                                        colorInformation.Add(IECTypeConverter.GetObjectFromIECType(gColNode.Type.Class));
                                    }
                                    else
                                    {
                                        if (gColNode.Value is uint)
                                        {
                                            colorInformation.Add(gColNode.Value);
                                        }
                                        else if (gColNode.Value is NamedStyleColor)
                                        {
                                            if (_namedColors == null)
                                            {
                                                Color c = ((NamedStyleColor)gColNode.Value).OriginalColor;
                                                colorInformation.Add((uint)c.ToArgb());
                                            }
                                            else
                                                colorInformation.Add(gColNode.Value);
                                        }
                                    }
                                }
                            }
                            else
                            {

                                if (gColNode.Value != null)
                                    colorInformation.Add(gColNode.Value);
                                else
                                    colorInformation.Add(IECTypeConverter.GetObjectFromIECType(gColNode.Type.Class));
                            }
                        }
                    }

                    // Color consists of 5 components and is not based upon Styles
                    item.Type = PropertyViewType.GradientColour;

                    IStructuredTypeNodeHasValue hasValueNode = node as IStructuredTypeNodeHasValue;

                    // The wrapper receives the named color table and the style, which may both be
                    // null, and resolves the color entries against them.
                    return new GradientColourPropertyWrapper(colorInformation, _namedColors, _style);
                }
            }
            return null;
        }

		private IPropertyViewEditorFactory GetComplexEditor(ITypeNode typeNode)
		{
			IPropertyViewEditorFactory editorFactory = null;
			// The attribute value must be a GUID string; the Guid constructor throws
			// FormatException for a malformed value. If no factory exists for the GUID, an error
			// message is reported and null is returned, leaving the editor chosen earlier.
			if (typeNode.Attributes.HasAttribute("ComplexEditor"))
			{
				string complexEditor = typeNode.Attributes.GetAttributeValue("ComplexEditor");
				Guid complexEditorGuid = new Guid(complexEditor);
				editorFactory = APEnvironment.TryCreatePropertyViewEditorFactory(complexEditorGuid);
				if (editorFactory == null)
				{
					string msg = String.Format(Strings.NoIPropertyViewEditorFactory_Message, complexEditor);
					APEnvironment.MessageService.Error(msg, "VisualElem_NoIPropertyViewEditorFactory_Message");
				}
			}
			return editorFactory;
		}

		private IPropertyViewRendererFactory GetComplexRenderer(ITypeNode typeNode)
		{
			IPropertyViewRendererFactory rendererFactory = null;
			// Same lookup as GetComplexEditor but for renderer factories, keyed by the
			// "ComplexRenderer" attribute GUID and reporting its own error message when nothing is
			// found.
			if (typeNode.Attributes.HasAttribute("ComplexRenderer"))
			{
				string complexEditor = typeNode.Attributes.GetAttributeValue("ComplexRenderer");
				Guid complexEditorGuid = new Guid(complexEditor);
				rendererFactory = APEnvironment.TryCreatePropertyViewRendererFactory(complexEditorGuid);
				if (rendererFactory == null)
				{
					string msg = String.Format(Strings.NoIPropertyViewRendererFactory_Message, complexEditor);
					APEnvironment.MessageService.Error(msg, "VisualElem_NoIPropertyViewRendererFactory_Message");
				}
			}
			return rendererFactory;
		}

		private string TrytoDeriveRecursiveCategory(ITypeNode3 tn, string stSingleCategoryKey)
		{
			Debug.Assert(tn != null, "tn != null");
			Debug.Assert(stSingleCategoryKey != null, "stSingleCategoryKey != null");
			
			// Walks up the ancestors and returns the first localization found for the key in an
			// ancestor's library; null once the root is passed with no hit.
			ITypeNode3 parent = tn.Parent as ITypeNode3;
			if (parent != null)
			{
				if (parent.LibraryId != null)
				{
					string stLocalized = LocalizedProperties.Singleton.GetLocalizedName(parent.LibraryId, stSingleCategoryKey);
					if (stLocalized != null)
						return stLocalized;
				}
				return TrytoDeriveRecursiveCategory(parent, stSingleCategoryKey);
			}
			return null;
		}
		private string DeriveCategory(ITypeNode node, IPropertyViewNode parentNode)
		{
			string stAttributeCategory = null;
			// The "Category" attribute may list several keys separated by '|'. Without it, or with
			// an empty value, the row inherits the parent row's category, or an empty string at
			// the root.
			if (node.Attributes.HasAttribute("Category"))
				stAttributeCategory = node.Attributes.GetAttributeValue("Category");
			if (!string.IsNullOrEmpty(stAttributeCategory))
			{
				// Is not empty
				// So we need to check l10n
				ITypeNode3 tn3 = node as ITypeNode3;
				if (tn3 != null && tn3.LibraryId != null && !node.Attributes.HasAttribute("NoLocalization"))
				{
					// TypeNode (ITypeNode3) is from a library
					string[] lstAttributeCategory = stAttributeCategory.Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries);
					List<string> lstComposite = new List<string>();
					bool bFoundLocalized = false;
					foreach(string stCategoryKey in lstAttributeCategory)
					{
						string stLocalizedCategory = LocalizedProperties.Singleton.GetLocalizedName(tn3.LibraryId, stCategoryKey);
						if (stLocalizedCategory != null)
						{
							bFoundLocalized = true;
							lstComposite.Add(stLocalizedCategory);
						}
						else
						{
							stLocalizedCategory = TrytoDeriveRecursiveCategory(tn3, stCategoryKey);
							if (stLocalizedCategory != null)
							{
								bFoundLocalized = true;
								lstComposite.Add(stLocalizedCategory);
							}
							else
							{
								lstComposite.Add(stCategoryKey);
							}
						}
					}

					if (((lstComposite.Count > 0) && bFoundLocalized))
						return string.Join("|", lstComposite.ToArray());
				}
				return stAttributeCategory;
			}
			else
				return (parentNode != null) ? parentNode.Item.Category : string.Empty;
        }

        private static void RemoveCallOnChangeOnlyFlag(ref int flags)
        {
            // Clears bit value 1 while keeping the others, so for example 3 becomes 2 and 1
            // becomes 0.
            flags &= ~NEW_PVE_FLAG_CALL_ON_CHANGE_ONLY;
        }

		private void AssignExpressionTypeRendererEditor(ITypeNode node, IPropertyViewItem item)
		{
			bool useLinkedVariablePropertyEditor = false;
			// "UseDefaultToggleTapVariable" chooses the linked-variable editor unless the node
			// itself or any ancestor carries "NoDefaultToggleTapVariable"; the loop stops at the
			// first such node or at the root.
			if (node.Attributes.HasAttribute("UseDefaultToggleTapVariable"))	// via TypeAttributeVisuElemType.cs
			{
				useLinkedVariablePropertyEditor = true;
				bool foundNoDefaultToggleVariableAttribute = false;
				ITypeNode nodeToCheckForAttributeNoDefaultToggleVariable = node;
				while (!foundNoDefaultToggleVariableAttribute && nodeToCheckForAttributeNoDefaultToggleVariable != null)
				{
					if (nodeToCheckForAttributeNoDefaultToggleVariable.Attributes.HasAttribute("NoDefaultToggleTapVariable"))	// via TypeAttributeVisuElemType.cs
					{
						foundNoDefaultToggleVariableAttribute = true;
						useLinkedVariablePropertyEditor = false;
					}
					else
					{
						nodeToCheckForAttributeNoDefaultToggleVariable = nodeToCheckForAttributeNoDefaultToggleVariable.Parent;
					}
				}
			}
			
			// The linked-variable renderer is set even when its editor factory is null (no
			// project), in which case the editor is left unchanged.
			if (useLinkedVariablePropertyEditor)
			{
				item.RendererFactory = new LinkedVariableRendererFactory();
				if (_linkedVariableTreeTableViewEditorFactory != null)
				{
					item.EditorFactory = _linkedVariableTreeTableViewEditorFactory;
				}
			}
			else
			{
				if (_inputAssistantEditorFactory != null)
				{
					item.EditorFactory = _inputAssistantEditorFactory;
				}
			}
		}

		/// <summary>
		/// Both fields are set in the constructor: _bTargetVisuLight from the light-target probe,
		/// _bTransparencyUsable from diff mode or CheckGeneralTransparencySettings.
		/// </summary>
		private bool _bTargetVisuLight = false;
		private bool _bTransparencyUsable = false;		
		/// <summary>
		/// Builds one view row for a type node and appends it to parentNode. Later steps override
		/// earlier ones: base type and access, then editor-type branches, then expression handling,
		/// then configuration checkboxes, then complex editors and renderers, then dynamic-array
		/// and frame-reference buttons. The incoming childNode is replaced by a newly created node,
		/// and extra font-color and transparency rows may be appended after it.
		/// </summary>
		private IPropertyViewNode CreatePropertyNode(ITypeNode node,
													 IPropertyViewNode parentNode,
													 IPropertyViewNode childNode,
													string stName)
		{
            // Rows start with NEW_PVE_FLAG_CALL_ON_CHANGE_ONLY; several editor types clear it and
            // some expression cases add NEW_PVE_FLAG_ALWAYS_RENDER_ROW, and the final value is
            // stored on the node.
            int _nodeValueChange = NEW_PVE_FLAG_CALL_ON_CHANGE_ONLY;

			IPropertyViewNodeItemFactory nodeItemFactory = APEnvironment.CreatePropertyViewNodeItemFactory();
			IPropertyViewItem propertyViewItem = nodeItemFactory.CreatePropertyViewItem();

			propertyViewItem.Name = stName;
			// The recursion helper can override the description for the current nesting; only when
			// it returns null is the localized node description used.
			string overrideDescriptionIf = _recursiveInfo.GetOverrideDescriptionIf(node);
			if (overrideDescriptionIf  == null)
				propertyViewItem.Description = LocalizedProperties.Singleton.GetDescription(node);
			else
				propertyViewItem.Description = overrideDescriptionIf;
			
			// Default value and view type come from the IEC type class; both may be replaced
			// further down depending on node kind and attributes.
			propertyViewItem.DataObject = IECTypeConverter.GetObjectFromIECType(node.Type.Class);
			propertyViewItem.Type = IECTypeConverter.GetPropertyViewTypeFromIECType(node.Type.Class);

			if (_tagToSet != null)
				propertyViewItem.Tag = _tagToSet;

			// A row is writable only when "Editable" is "True" (ignoring case); later steps such
			// as configuration checks can make it read-only again or the button factories can make
			// it writable.
			if (NodeIsEditable(node))
			{
				propertyViewItem.Access = PropertyViewAccess.ReadWrite;
			}
			else
			{
				propertyViewItem.Access = PropertyViewAccess.ReadOnly;
			}

			propertyViewItem.Category = DeriveCategory(node, parentNode);

			// Basic nodes that accept expressions are edited as expression text, which later
			// selects the input-assistant or linked-variable editors.
			if (node is IBasicTypeNode)
			{
				IBasicTypeNode basicNode = node as IBasicTypeNode;
				if (basicNode.AcceptsExpression)
				{
					propertyViewItem.Type = PropertyViewType.ExpressionText;
				}

			}
			// Structured nodes become tree entries; with a "ConfigurationType" whose
			// "ConfigurationDefault" parses to a bool they become a checkbox carrying that
			// default.
			if (node is IStructuredTypeNode)
			{
				propertyViewItem.Type = PropertyViewType.PropertyTreeEntry;
				if (node.Attributes.HasAttribute("ConfigurationType"))
				{
					object defaultValue = GetDefaultBoolValue(node);
					if (defaultValue != null && defaultValue is bool)
					{
						propertyViewItem.Type = PropertyViewType.CheckBox;
						propertyViewItem.DataObject = (bool) defaultValue;
					}
				}			
			}
			else if (node is IArrayTypeNode)
			{
				// Editable arrays are entered as expression text, read-only arrays are expanded as
				// tree entries.
				if (NodeIsEditable(node))
					propertyViewItem.Type = PropertyViewType.ExpressionText;
				else
					propertyViewItem.Type = PropertyViewType.PropertyTreeEntry;
			}

			// Expression logic
			bool bExpressionAllowed = (node.Attributes.HasAttribute("ExpressionAllowed")) ?
				node.Attributes.GetAttributeValue("ExpressionAllowed").Equals("True") : false;

			// The Apply....
			if (node.Attributes.HasAttribute("ApplySource"))
			{
				// These fields persist across rows, so an "Apply" node uses the source and target
				// most recently seen anywhere earlier in the walk, not just among its siblings.
				_applySourceNode = node;
			}
			if (node.Attributes.HasAttribute("ApplyTarget"))
			{
				_applyTargetNode = node;
			}
			if (node.Attributes.HasAttribute("Apply"))
			{
				propertyViewItem.Type = PropertyViewType.Custom;
				propertyViewItem.DataObject = new TypeNodeAction(_applySourceNode, _applyTargetNode, _caller);
			}


			// Let's check, if we have an Editor Type, which means, 
			// the basic data is enough to generate an editor.
			// For instance, a basic PointStruct with a ColorEditor defined...
			string stEditorType = string.Empty;
			// Editor-type handling. A "Color" editor on a node that also allows expressions is
			// left to other code, so for such nodes the whole inner block is skipped; other editor
			// types either choose a custom editor or fall through to the wrapper builder.
			if (node.Attributes.HasAttribute("EditorType"))
			{
				IPropertyViewEditorFactory newEditorFactory = null;
				IPropertyViewRendererFactory newRendererFactory = null;

				stEditorType = node.Attributes.GetAttributeValue("EditorType");
				if (!bExpressionAllowed || !stEditorType.Equals("Color"))   // This editor type means, that a bgcolor has been defined. This case is caught within PackedColor
				{
					if (stEditorType.Equals("DynamicTextList") ||
						stEditorType.Equals("Trace") ||
						stEditorType.Equals("Trace2") ||
						stEditorType.Equals("TraceAppearance") ||
                        stEditorType.Equals("TrendRecording") ||
                        stEditorType.Equals("TrendRecording2") ||
						stEditorType.Equals("DataSource") ||
						stEditorType.Equals("Time") ||
						stEditorType.Equals("AttachedElementInstance")	||
						stEditorType.Equals("DataArray") ||
						stEditorType.Equals("ActiveX") ||
						stEditorType.Equals("Image") ||
						stEditorType.Equals("ImageWithDefaultValue") ||
						stEditorType.Equals("IntValueRange") ||
                        stEditorType.Equals("Application") ||
                        stEditorType.Equals("Application2") ||
						stEditorType.Equals("DynamicImageList") ||
						stEditorType.Equals("StyleOrOwnValue") ||
						stEditorType.Equals("Font") ||
						stEditorType.Equals("DateTimeFormat")
						)
					{
						// Null when the node is not basic; these branches read basicTrace.Value,
						// so those editor types are expected on basic nodes only.
						IBasicTypeNode basicTrace = node as IBasicTypeNode;
						if (stEditorType.Equals("DynamicTextList"))
						{
							if (basicTrace.Value != null)
								propertyViewItem.DataObject = basicTrace.Value;
							else
								propertyViewItem.DataObject = IECTypeConverter.GetObjectFromIECType(node.Type.Class);
							propertyViewItem.Type = PropertyViewType.DynamicBitmapOrTextList;
						}
                        else if (stEditorType.Equals("DynamicImageList"))
                        {
                            if (basicTrace.Value != null)
                                propertyViewItem.DataObject = basicTrace.Value;
                            else
                                propertyViewItem.DataObject = IECTypeConverter.GetObjectFromIECType(node.Type.Class);
                            propertyViewItem.Type = PropertyViewType.DynamicBitmapList;
                        }
						else if (stEditorType.Equals("Trace"))
						{
							propertyViewItem.Type = PropertyViewType.Custom;

							// Fill the Editor with data
							if (basicTrace.Value != null)
								propertyViewItem.DataObject = basicTrace.Value;
							else
								propertyViewItem.DataObject = new NameGuidObject();
							propertyViewItem.EditorFactory = _traceEditorFactory;
						}
						else if (stEditorType.Equals("Time"))
						{
							// Check Time resolution in chemical Description, default is milliseconds if non other can be found...
							ITypeNode[] foundTimeResolution = Utilities.FindTypeNodesByAttribute(_descriptionTree, "Resolution");
							bool bMicroSecondResulution = false;
							if (foundTimeResolution != null && foundTimeResolution.Length > 0)
							{
								if (foundTimeResolution[0] is IBasicTypeNode)
								{
									IBasicTypeNode resNode = (IBasicTypeNode)foundTimeResolution[0];
									if (resNode.Value != null && resNode.Value is string)
									{										
										string resolution = (string)resNode.Value;
										bMicroSecondResulution = ("MICROSECONDS".Equals(resolution)) ? true : false;
									}
								}
							}
							propertyViewItem.EditorFactory = new  PELTELOR.ElreVia.VisualElem.RendererEditor.Time.TimeEditorFactory(bMicroSecondResulution);
							propertyViewItem.RendererFactory = new  PELTELOR.ElreVia.VisualElem.RendererEditor.Time.TimeRendererFactory(bMicroSecondResulution);
						}
						else if (stEditorType.Equals("AttachedElementInstance"))
						{
							// The "AttachedInstanceType" attribute filters both the editor and the
							// renderer; it is read without checking that it exists.
							string stAttachedInstanceTypeFilter = node.Attributes.GetAttributeValue("AttachedInstanceType");
							propertyViewItem.EditorFactory = new InputAssistantAttachedElementInstanceEditorFactory(_nProjectHandle, _owningObjectGuid, stAttachedInstanceTypeFilter);
							propertyViewItem.RendererFactory = new AttachedElementInstanceRendererFactory(_nProjectHandle, _owningObjectGuid, stAttachedInstanceTypeFilter);
						}
						else if (stEditorType.Equals("Trace2"))
						{
							// Trace rows must report every edit, so the change-only flag is
							// cleared; a missing value gets a fresh packet bundle, and the caller
							// element is attached to the bundle so the editor can reach it.
							RemoveCallOnChangeOnlyFlag(ref _nodeValueChange);
							
							propertyViewItem.Type = PropertyViewType.Custom;

							// The "as" cast yields null when the stored value is some other type;
							// the bundle is then not updated, and the DataObject becomes null.
							ElementPacketBundle cPkt = null;
							if (basicTrace.Value == null)
							{
								cPkt = new PELTELOR.ElreVia.VisualElem.RendererEditor.Trace.ElementPacketBundle(PELTELOR.ElreVia.VisualElem.Trace.Objects.TraceMgrPacket.CreateInstance());
							}
							else
							{
								cPkt = basicTrace.Value as PELTELOR.ElreVia.VisualElem.RendererEditor.Trace.ElementPacketBundle;
							}
							propertyViewItem.DataObject = cPkt;
							if (cPkt != null)
							{
								// Note that the chart plot area reference text is no longer passed!
								cPkt.Element = _caller;
							}
							propertyViewItem.EditorFactory = new TraceEditorFactory(_nProjectHandle, _owningObjectGuid, _caller);
							propertyViewItem.RendererFactory = new TraceRendererFactory();
						}
						else if (stEditorType.Equals("TraceAppearance"))
						{
							RemoveCallOnChangeOnlyFlag(ref _nodeValueChange);

							propertyViewItem.Type = PropertyViewType.Custom;

							ElementPacketBundle cPkt = null;
							if (basicTrace.Value == null)
							{
								cPkt = new PELTELOR.ElreVia.VisualElem.RendererEditor.Trace.ElementPacketBundle(PELTELOR.ElreVia.VisualElem.Trace.Objects.TraceMgrPacket.CreateInstance());
							}
							else
							{
								cPkt = basicTrace.Value as PELTELOR.ElreVia.VisualElem.RendererEditor.Trace.ElementPacketBundle;
							}
							propertyViewItem.DataObject = cPkt;
							if (cPkt != null)
							{
								cPkt.Element = _caller;
							}
							propertyViewItem.EditorFactory = _traceAppearanceEditorFactory;
							propertyViewItem.RendererFactory = new TraceAppearanceRendererFactory();
						}
						else if (stEditorType.Equals("DataArray"))
						{
							// Data arrays reuse the shared input-assistant editor and start with
							// an empty string when the node has no value.
							RemoveCallOnChangeOnlyFlag(ref _nodeValueChange);

							propertyViewItem.Type = PropertyViewType.Custom;
							// Fill the Editor with data
							if (basicTrace.Value != null)
								propertyViewItem.DataObject = basicTrace.Value;
							else
								propertyViewItem.DataObject = string.Empty;
							propertyViewItem.EditorFactory = _inputAssistantEditorFactory;
						}
						else if (stEditorType.Equals("ActiveX"))
						{
							propertyViewItem.Type = PropertyViewType.Custom;
							// Fill the Editor with data
							if (basicTrace.Value != null)
								propertyViewItem.DataObject = basicTrace.Value;
							else
								propertyViewItem.DataObject = string.Empty;
							propertyViewItem.EditorFactory = _activeXEditorFactory;
						}
						else if (stEditorType.Equals("Image"))
						{
							propertyViewItem.Type = PropertyViewType.Custom;
							// Fill the Editor with data
							if (basicTrace.Value != null)
								propertyViewItem.DataObject = basicTrace.Value;
							else
								propertyViewItem.DataObject = string.Empty;
							propertyViewItem.EditorFactory = _imagePoolEditorFactory;
						}
						else if (stEditorType.Equals("ImageWithDefaultValue"))
						{
							propertyViewItem.Type = PropertyViewType.Custom;
							// Fill the Editor with data
							if (basicTrace.Value != null)
								propertyViewItem.DataObject = basicTrace.Value;
							else
								propertyViewItem.DataObject = string.Empty;
							propertyViewItem.EditorFactory = _imagePoolWithDefaultEditorFactory;
						}
						else if (stEditorType.Equals("Application"))
						{
							// Legacy application references are stored as name and GUID objects; a
							// missing value starts as an empty one.
							RemoveCallOnChangeOnlyFlag(ref _nodeValueChange);

							propertyViewItem.Type = PropertyViewType.Custom;
							// Fill the Editor with data
							if (basicTrace.Value == null)
							{
								propertyViewItem.DataObject = new NameGuidObject();
							}
							else
							{
								propertyViewItem.DataObject = basicTrace.Value;
							}
							propertyViewItem.EditorFactory = _applicationEditorFactory;
							propertyViewItem.RendererFactory = new PELTELOR.ElreVia.VisualElem.RendererEditor.Application.ApplicationRendererFactory(_nProjectHandle, _owningObjectGuid);
						}
                        else if (stEditorType.Equals("Application2"))
                        {
                            RemoveCallOnChangeOnlyFlag(ref _nodeValueChange);

                            propertyViewItem.Type = PropertyViewType.CustomText;
                            if (basicTrace.Value == null)
                            {
                                propertyViewItem.DataObject = string.Empty;
                            }
                            else if ( basicTrace.Value is INameGuidObject )
                            {
                                // Backward compatibility: reset NameGuidObject to name string
                                INameGuidObject ngo = (INameGuidObject)basicTrace.Value;
                                // Stored name-and-GUID values are replaced by a plain name. When
                                // the referenced object still exists its current name is used, so
                                // a renamed application is picked up; the node value itself is
                                // rewritten to that name.
                                string nameInNgo = ngo.Name;
                                if( APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, ngo.Guid) )
                                {
                                    IMetaObjectStub app = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, ngo.Guid);
                                    nameInNgo = app.Name;
                                }
                                basicTrace.Value = nameInNgo;	// store name
                                propertyViewItem.DataObject = nameInNgo;
                            }
                            else
                            {
                                propertyViewItem.DataObject = basicTrace.Value;
                            }

	                        // Add extra nodes to follow
	                        Icon applicationIcon = null;
	                        // The icon is optional: any exception while creating the factory is
	                        // swallowed and the editor works without an icon.
	                        try
	                        {
								IObjectFactory factory = APEnvironment.Create( new Guid("{ECADC42E-716E-4ff3-A93C-0CD143F9743F}") ) as IObjectFactory;
								if (factory != null)
		                            applicationIcon = factory.SmallIcon;
	                        }
	                        catch
	                        {
	                        }
	                        
	                        // Filter source
                            string requiredFeature = null;
                            // A required feature is taken from the description tree only when
                            // exactly one node carries "DataSource" and it is basic with a string
                            // value; otherwise it stays null.
                            ITypeNode[] foundNeeds = Utilities.FindTypeNodesByAttribute(_descriptionTree, "DataSource");
                            if ( foundNeeds != null && 1 == foundNeeds.Length )
                            {
	                            IBasicTypeNode basicNode = foundNeeds[0] as IBasicTypeNode;
	                            if ( basicNode != null )
	                            {
		                            requiredFeature = basicNode.Value as string;
	                            }
                            }

	                        // Post processing edit event
	                        IAcceptEditPostProcessor postProcessor = AcceptEditPostProcessorFactory.CreateInstance(stEditorType, _caller);

	                        // Filter edit dialog applications  for double taps or buttons
	                        IApplicationFilter appFilter = PELTELOR.ElreVia.VisualElem.RendererEditor.Application.ApplicationFilterFactory.CreateInstance(_caller);

	                        // Actually create facotries
	                        propertyViewItem.EditorFactory = new PELTELOR.ElreVia.VisualElem.RendererEditor.Application.ApplicationEditorFactory(applicationIcon, _nProjectHandle, requiredFeature, postProcessor, appFilter);
	                        propertyViewItem.RendererFactory = new PELTELOR.ElreVia.VisualElem.RendererEditor.Application.ApplicationRendererFactory2();

                        }
						else if (stEditorType.Equals("DataSource"))
						{
							RemoveCallOnChangeOnlyFlag(ref _nodeValueChange);

							propertyViewItem.Type = PropertyViewType.CustomText;
							if (basicTrace.Value == null)
							{
								propertyViewItem.DataObject = string.Empty;
							}
							else
							{
								propertyViewItem.DataObject = basicTrace.Value;
							}
							
							Icon icon = null;
							try
							{
								// As for applications, a failure to get the icon is ignored and
								// the factories receive null.
								IObjectFactory factory = APEnvironment.Create( new Guid("{E55383C9-2A31-4EE4-923E-25D4862D8F41}") ) as IObjectFactory;
								if (factory != null)
									icon = factory.SmallIcon;
							}
							catch
							{
							}
							
							
							// "RequiredFeature" is read from the node itself here, unlike the
							// Application2 branch, which takes it from the description tree.
							string requiredFeature = string.Empty;
							if (((ITypeNode)basicTrace).Attributes.HasAttribute("RequiredFeature"))
							{
								requiredFeature = ((ITypeNode)basicTrace).Attributes.GetAttributeValue("RequiredFeature");
							}
							
							IAcceptEditPostProcessor postProcessor = AcceptEditPostProcessorFactory.CreateInstance(stEditorType, _caller);
							
							propertyViewItem.EditorFactory = new DataSourceEditorFactory(icon, _nProjectHandle, _owningObjectGuid, requiredFeature, _caller, postProcessor);
							propertyViewItem.RendererFactory = new DataSourceRendererFactory(icon);
						}
						else if (stEditorType.Equals("TrendRecording"))
						{
							RemoveCallOnChangeOnlyFlag(ref _nodeValueChange);

							propertyViewItem.Type = PropertyViewType.Custom;
							if (basicTrace.Value == null)
							{
								propertyViewItem.DataObject = new NameGuidObject();
							}
							else
							{
								propertyViewItem.DataObject = basicTrace.Value;
							}
						
														
							// stEditorType is replaced here, so the checks further down, including
							// the second multi-selection lookup, see this dialog string instead of
							// "TrendRecording".
							stEditorType = "MultiSelectionDialog;C0276A0A-2E1D-4017-8519-63C88BE435FB;SingleSelection";
							if (MultiSelectionDialogHelper.HasMultiSelectionDialogEditor(stEditorType, node, _nProjectHandle, _owningObjectGuid, _caller, true, "Trend", out newEditorFactory, out newRendererFactory))
							{
								propertyViewItem.EditorFactory = newEditorFactory;
								propertyViewItem.RendererFactory = newRendererFactory;
							}
						}
						else if (stEditorType.Equals("TrendRecording2"))
						{
							propertyViewItem.Type = PropertyViewType.CustomText;
							if (basicTrace.Value == null)
							{
								propertyViewItem.DataObject = string.Empty;
							}
							else if ( basicTrace.Value is INameGuidObject )
							{
								// Backward compatibility: reset NameGuidObjects to name string
								INameGuidObject ngo = (INameGuidObject)basicTrace.Value;
								string nameInNgo = ngo.Name;
								// Same name migration as for Application2: an existing
								// trend-recording object supplies its current name, and the node
								// value is rewritten to the string.
								if( APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, ngo.Guid) )
								{
									IMetaObjectStub trendRecorder = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, ngo.Guid);
									nameInNgo = trendRecorder.Name;
								}
								basicTrace.Value = nameInNgo;	// store name
								propertyViewItem.DataObject = nameInNgo;

							}
							else
							{
								propertyViewItem.DataObject = basicTrace.Value;
							}
	
							Icon trendRecorderIcon = null;
							try
							{
								IObjectFactory factory = APEnvironment.Create( new Guid("{C0276A0A-2E1D-4017-8519-63C88BE435FB}") ) as IObjectFactory;
								if (factory != null)
									trendRecorderIcon = factory.SmallIcon;
							}
							catch
							{
							}
							propertyViewItem.EditorFactory = new TrendRecording2EditorFactory(trendRecorderIcon, _nProjectHandle, _owningObjectGuid, _caller);
							propertyViewItem.RendererFactory = new TrendRecording2RendererFactory(trendRecorderIcon);
						}
						// Not chained to the branch above, but since each of these names is
						// distinct, only one of the two chains can match for a given editor type.
						if (stEditorType.Equals("IntValueRange"))
						{
							propertyViewItem.Type = PropertyViewType.CommboBox;
							
							// For combo boxes the Tag carries the raw "SetValueRange" attribute
							// text, replacing any tag set earlier.
							if (node.Attributes.HasAttribute("SetValueRange"))
								propertyViewItem.Tag = node.Attributes.GetAttributeValue("SetValueRange");
							
							if (basicTrace.Value != null)
								propertyViewItem.DataObject = basicTrace.Value;
							else
								propertyViewItem.DataObject = string.Empty;
						}
						else if (stEditorType.Equals("StyleOrOwnValue"))
						{
							propertyViewItem.Type = PropertyViewType.StyleOrOwnValue;

							if (node.Attributes.HasAttribute("StyleDefaultValue"))
								propertyViewItem.Tag = node.Attributes.GetAttributeValue("StyleDefaultValue");

							if (basicTrace.Value != null)
								propertyViewItem.DataObject = basicTrace.Value;
							else
								propertyViewItem.DataObject = string.Empty;
						}
						else if (stEditorType.Equals("Font"))
						{
							// Plain fonts (no named fonts and no named colors) need every change,
							// so the change-only flag is cleared; the wrapper is then built by the
							// shared font code.
							if (_namedFonts == null && _namedColors == null)
							{
								RemoveCallOnChangeOnlyFlag(ref _nodeValueChange);
							}
							propertyViewItem.ObjectWrapper = GetPropertyViewObjectWrapperFromName(node, propertyViewItem, stEditorType);
						}		
						else if (stEditorType.Equals("DateTimeFormat"))
						{
							if (basicTrace.Value != null)
								propertyViewItem.DataObject = basicTrace.Value;
							else
								propertyViewItem.DataObject = string.Empty;
							propertyViewItem.EditorFactory = _inputAssistantDateTimeCategoryEditorFactory;
						}
					}
					else
					{
						// Editor types not in the list above, such as "Color" or "GradientColor",
						// are handled by the wrapper builder, which returns null for names it does
						// not know.
						propertyViewItem.ObjectWrapper = GetPropertyViewObjectWrapperFromName(node, propertyViewItem, stEditorType);
					}
				}

				// Multi-line strings use the intellisense editor when a standard text file was
				// configured, otherwise the plain multiline type.
				if (stEditorType.Equals("MultiLineString"))
				{
					if (_textIntellisenseEditorFactory == null)
						propertyViewItem.Type = PropertyViewType.MultilineString;
					else
                    {
						propertyViewItem.EditorFactory = _textIntellisenseEditorFactory;
						propertyViewItem.Type = PropertyViewType.CustomText;
					}
				}
				else if (stEditorType.Equals("GradientColor"))
				{
					// Gradient rows get the general transparency decision in their Tag, but only
					// when the version check passes.
					if(CompilerVersions.GE_V35_6)
					{
						propertyViewItem.Tag = _bTransparencyUsable;
					}
				}
	
				// Additional things, which were completely custom:
				// are there DataSources which need a Renderer to be set?
				bool bDataSourceToBeRendererized = false;
				string stDataSourceRequiredFeature = string.Empty;
				// Whether multi-selection editors should render a data source depends on there
				// being exactly one "DataSource" node in the description tree and on that node
				// being basic; its "RequiredFeature" is passed along.
				ITypeNode[] foundDataSources = Utilities.FindTypeNodesByAttribute(_descriptionTree, "DataSource");
				if (foundDataSources != null && 1 == foundDataSources.Length )
				{
					bDataSourceToBeRendererized = foundDataSources[0] is IBasicTypeNode;
					if ( foundDataSources[0].Attributes.HasAttribute("RequiredFeature") )
					{
						stDataSourceRequiredFeature = foundDataSources[0].Attributes.GetAttributeValue("RequiredFeature");
					}
				}
            	
				// If the editor-type string describes a multi-selection dialog, it overrides the
				// editor and renderer chosen above and turns the row into custom text.
				if (MultiSelectionDialogHelper.HasMultiSelectionDialogEditor(stEditorType, node, _nProjectHandle, _owningObjectGuid, _caller, bDataSourceToBeRendererized, stDataSourceRequiredFeature, out newEditorFactory, out newRendererFactory))
				{
					propertyViewItem.Type = PropertyViewType.CustomText;
					
					propertyViewItem.EditorFactory = newEditorFactory;
					propertyViewItem.RendererFactory = newRendererFactory;
				}
			}

			// Hack ahead: For varia it seems to be the DataObject inside the ITypeNode object....
			// For editable, undone changes: Data found here is the current configuration, not
			// the wanted one. Regenerating the type tree does not seem to work either. Using the node itself.
			#region DataHacks
			CheckForEnumNode(node, propertyViewItem, _bTargetVisuLight);
			// Enum handling runs before this check and may have switched the type to a combo box,
			// in which case the expression branch below is skipped.
			if (propertyViewItem.Type == PropertyViewType.ExpressionText)
			{
				// Use the Extended Variable Renderer
				if (_inputAssistantEditorFactory != null)
				{
					// This changes a property on the shared input-assistant factory, so the
					// setting applies to every row using it until another row sets it again;
					// placeholders are allowed only for "VisuFbElemTable" callers.
					if (_caller != null && (_inputAssistantEditorFactory is InputAssistantTextBoxEditorFactory))
					{
						((InputAssistantTextBoxEditorFactory)_inputAssistantEditorFactory).SupportIndexPlaceholder = "VisuFbElemTable".Equals(_caller.TypeName);
					}
				}
				if (_inputAssistantEditorWithUnitConversionFactory != null)
				{
					// Looks up the ancestors for an "EditorType" of "VariableWithConversion"; the
					// first match selects the unit-conversion editor and makes the row render
					// always.
					ITypeNode nodeParent = node.Parent;
					bool bHasEditor = false;
					string stEditorTypeParent = string.Empty;
					while (nodeParent != null)
					{
						if (nodeParent.Attributes.HasAttribute("EditorType"))
						{
							stEditorTypeParent = nodeParent.Attributes.GetAttributeValue("EditorType");
							if (stEditorTypeParent.Equals("VariableWithConversion"))
							{
								bHasEditor = true;
								break;
							}
						}

						nodeParent = nodeParent.Parent;
					}

					if (bHasEditor)
					{
						_nodeValueChange |= NEW_PVE_FLAG_ALWAYS_RENDER_ROW;
						propertyViewItem.EditorFactory = _inputAssistantEditorWithUnitConversionFactory;
						propertyViewItem.RendererFactory = new ExtendedVariableRendererFactory();
					}
					else
					{
						AssignExpressionTypeRendererEditor(node, propertyViewItem);
					}
				}
				else
				{
					AssignExpressionTypeRendererEditor(node, propertyViewItem);
				}
				
				// with 3.5.9.30 it is possible to enter another unit, the font size will be converted => allow the resout
				if (node.Attributes.HasAttribute("FontHeight") &&
					( Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3,5,9,30) ))
				{
					// convert it to fontsize object - consider the possibility, that it is already a fontsize object 
					{
						// Font heights are stored as size objects: no value becomes an empty "pt"
						// size, and an existing string becomes a "px" size, since the font-size
						// editor works on these objects. Values that are already other objects
						// stay unchanged.
						IBasicTypeNode basicFontnode;
						if ((basicFontnode = node as IBasicTypeNode) != null)
						{
							if (basicFontnode.Value == null)
								basicFontnode.Value = new FontSizeObject(string.Empty, "pt");
							else
							{
								string val;
								if ( ( val = basicFontnode.Value as string ) != null )
									basicFontnode.Value = new FontSizeObject(val, "px");
							}
						}
					}
					
					// Font-height rows always render and use the font-size editor and renderer,
					// replacing the expression editor chosen just above.
					_nodeValueChange |= NEW_PVE_FLAG_ALWAYS_RENDER_ROW;
					
					if (_fontSizeVariableEditorFactory != null)
						_fontSizeVariableEditorFactory.SupportIndexPlaceholder = _caller != null && "VisuFbElemTable".Equals(_caller.TypeName);
					
					propertyViewItem.EditorFactory = _fontSizeVariableEditorFactory;
					propertyViewItem.RendererFactory = new FontSizeObjectRendererFactory();
				}
				
				if (node.Attributes.HasAttribute("AcceptsTextListEnum"))
				{
					// Text-list enum rows keep their editor but always render with the extended
					// variable renderer.
					_nodeValueChange |= NEW_PVE_FLAG_ALWAYS_RENDER_ROW;
					propertyViewItem.RendererFactory = new ExtendedVariableRendererFactory();
				}
			}

            // Copies the node's own value into the row, except for editor types that already built
            // a special data object; a null value on an expression node becomes an empty string so
            // the text editor gets text.
            if (node is BasicTypeNode && 
                !stEditorType.Equals("DynamicTextList") &&
                !stEditorType.Equals("Trace") &&
                !stEditorType.Equals("Trace2") &&
                !stEditorType.Equals("TraceAppearance") &&
                !stEditorType.Equals("DataArray"))
            {
                IBasicTypeNode basicNode = node as IBasicTypeNode;
                if (basicNode.Value != null)
                    propertyViewItem.DataObject = basicNode.Value;
                else
                {
                    if (basicNode.AcceptsExpression)
                        propertyViewItem.DataObject = string.Empty;
                }

                // Alright, this node was required for the configuration: Let's disable the editing thing here
                if (node.Parent != null && node.Parent.Attributes.HasAttribute("ConfigurationType"))
                {
                    // When the parent is a configuration checkbox that is unchecked, its settings
                    // become read-only. This reads parentNode's item, so it relies on the parent
                    // row having been created from that configuration node.
                    if (parentNode.Item.DataObject != null && parentNode.Item.DataObject is bool)
                    {
                        bool bDateSourceIsOk = (bool) parentNode.Item.DataObject;
                        if (!bDateSourceIsOk)
                        {
                            propertyViewItem.Access = PropertyViewAccess.ReadOnly;
                        }
                    }
                }
            }
			if (node.Attributes.HasAttribute("ConfigurationType"))
			{
				// A configuration node becomes a checkbox only with a bool default and exactly one
				// "AssignDest" descendant; that descendant's bool value, if it has one, replaces
				// the default.
				ITypeNode[] dataNode = Utilities.FindTypeNodesByAttribute(node, "AssignDest");
				object defaultValue = GetDefaultBoolValue(node);
				if (defaultValue != null && defaultValue is bool && dataNode != null && dataNode.Length == 1)
				{
					// Asign default
					propertyViewItem.DataObject = (bool) defaultValue;
					propertyViewItem.Type = PropertyViewType.CheckBox;
					if (dataNode[0] is IBasicTypeNode)
					{
						object oRes = ((IBasicTypeNode)dataNode[0]).Value;
						if (oRes is bool)
						{
							propertyViewItem.DataObject = (bool) oRes;
						}
					}
				}
			}
			#endregion Hack hack hack

			// Complex editors and renderers named by GUID attributes override whatever was chosen
			// before this point.
			IPropertyViewEditorFactory _complexEditorFactory = GetComplexEditor(node);
			if (_complexEditorFactory != null)
			{
				propertyViewItem.EditorFactory = _complexEditorFactory;
			}

			IPropertyViewRendererFactory _complexRendererFactory = GetComplexRenderer(node);
			if (_complexRendererFactory != null)
			{
				propertyViewItem.RendererFactory = _complexRendererFactory;
			}
			
			// Create Dynamic Array Parent
			if (node.Attributes.HasAttribute("DynamicArray"))
			{
				// A dynamic-array row whose data is still a string gets a clone of the type node,
				// with the parent restored, as its data object; this is what the insert button
				// works on.
				if (propertyViewItem.DataObject is string)
				{
					TypeNode newTypeNode = (TypeNode) ((TypeNode)node).Clone();
					newTypeNode.Parent = node.Parent;
					
					propertyViewItem.DataObject = newTypeNode;
				}
				if (node.Attributes.HasAttribute("ProvideInsertButton"))
				{
					propertyViewItem.Type = PropertyViewType.Custom;
					InsertDynamicArrayNodeButtonRendererEditorFactory cDynamicButton = new InsertDynamicArrayNodeButtonRendererEditorFactory(_caller);
					propertyViewItem.RendererFactory = cDynamicButton;
					propertyViewItem.EditorFactory = cDynamicButton;
					propertyViewItem.Access = PropertyViewAccess.ReadWrite;
				}
			}

			// Frame-reference rows use one factory object for both rendering and editing and are
			// always writable.
			if (node.Attributes.HasAttribute("DisplayFrameReferencesConfiguration"))
			{
				propertyViewItem.Type = PropertyViewType.Custom;
				FrameReferenceRendererEditorFactory cRefDesc = new FrameReferenceRendererEditorFactory();
				propertyViewItem.RendererFactory = cRefDesc;
				propertyViewItem.EditorFactory = cRefDesc;
				propertyViewItem.Access = PropertyViewAccess.ReadWrite;

			}

			// Stores the current node - used for referencing dynamic array node comparison - more as easy ....
			if (node.Attributes.HasAttribute("StoreTypeNode"))
			{
				// Keeps a clone of the node as the data object, but only when nothing other than a
				// string was put there.
				if (propertyViewItem.DataObject is string)
				{
					propertyViewItem.DataObject = ((TypeNode)node).Clone();
				}
			}
			
			// Add Dynamic Array Children
			if (node.Attributes.HasAttribute("ProvideDeleteButton") && node.Parent != null && node.Parent is IDynamicArrayNode )
			{
				propertyViewItem.Type = PropertyViewType.Custom;
				// Delete buttons apply to children of a dynamic-array node and receive the CRC id
				// of that array node's parent.
				DeleteDynamicArrayNodeButtonRendererEditorFactory cDynamicButton = new DeleteDynamicArrayNodeButtonRendererEditorFactory(_caller, node.Parent.Parent.CRCIdNumber);
				propertyViewItem.RendererFactory = cDynamicButton;
				propertyViewItem.EditorFactory = cDynamicButton;
				if (propertyViewItem.DataObject is string)
				{
					propertyViewItem.DataObject = ((TypeNode)node).Clone();
				}
			}

			// The id is the node's complete path. In diff mode, nodes that support it get the item
			// through ItemNoClone; otherwise the Item setter is used.
			childNode = nodeItemFactory.CreatePropertyViewNode();
			if ( childNode is IPropertyViewNode3 )
				((IPropertyViewNode3)childNode).SetId(node.CompletePath);
			if ( childNode is IPropertyViewNode4 )
				((IPropertyViewNode4)childNode).AdditionalFlag = _nodeValueChange;
			if (_forDiff && (childNode is IPropertyViewNode5))
				((IPropertyViewNode5)childNode).ItemNoClone = propertyViewItem;
			else
				childNode.Item = propertyViewItem;

			IPropertyViewNode3 childNode3 = childNode as IPropertyViewNode3;
			// Sort order comes from the node's "SortFlag", or else from the nearest ancestor that
			// has "SortFlag" and is marked invisible, so rows of a hidden group inherit the
			// group's position. int.Parse throws when the attribute is not a number.
			if(   childNode is IPropertyViewNode3
			   && node.Attributes.HasAttribute("SortFlag") )
				((IPropertyViewNode3)childNode).SortFlag = int.Parse(node.Attributes.GetAttributeValue("SortFlag"));
			else if (childNode is IPropertyViewNode3)
			{
				for(ITypeNode tnHiddenParent = node.Parent; tnHiddenParent != null; tnHiddenParent = tnHiddenParent.Parent)
				{
					if (  tnHiddenParent.Attributes.HasAttribute("SortFlag")
						&&  tnHiddenParent.Attributes.HasAttribute("Visible")
						&&  tnHiddenParent.Attributes.GetAttributeValue("Visible").ToLowerInvariant().Equals("false")
						)
					{
						((IPropertyViewNode3)childNode).SortFlag = int.Parse(tnHiddenParent.Attributes.GetAttributeValue("SortFlag"));
						break;
					}
				}
			}

			// The same path is also set through the generic extension call, passed as an XML
			// document shaped as Input/Value with the path as text.
			if (childNode is IGenericInterfaceExtensionProvider) 
			{
				if (((IGenericInterfaceExtensionProvider) childNode).IsFunctionAvailable("SetId"))
				{
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.AppendChild(xmlDoc.CreateElement("Input"));
					xmlDoc.DocumentElement.AppendChild(xmlDoc.CreateElement("Value"));
					xmlDoc.DocumentElement["Value"].InnerText = node.CompletePath;
					((IGenericInterfaceExtensionProvider) childNode).CallFunction("SetId", xmlDoc);
				}
			}

			
			// Registration happens after the row is attached: the item maps to the CRC id, and
			// both the CRC id and the type node map to the new row.
			parentNode.AppendChild(childNode);
			m_htPropertyViewItem2TypeNodeId[childNode.Item] = node.CRCIdNumber;
			m_htTypeNodeId2PropertyNode[node.CRCIdNumber] = childNode;
            m_htTypeNodeId2PropertyNode[node] = childNode;
				

// Begin Add Additional Property Nodes *************************************
//
			//************* ColorFont Wrapper Additional Properties for Text Colors Start	****************************
			bool bAlreadyHandled = false;
			// With style fonts and colors, a second row for the font's color is added next to the
			// font row, sharing the font wrapper's array list so both rows edit the same data.
			if (stEditorType == "Font" && _namedFonts != null && _namedColors != null && propertyViewItem.ObjectWrapper is NamedFontPropertyWrapper)
			{
				IPropertyViewItem childFontColor = (IPropertyViewItem) ((ICloneable) propertyViewItem).Clone();
				childFontColor.Name = Strings.Fontcolor;
				childFontColor.Type = PropertyViewType.Color;
				childFontColor.Tag = _namedColors;
				childFontColor.Description = Strings.FontColorDescription;
				NamedFontPropertyWrapper nameFontPropertyWrap = (NamedFontPropertyWrapper) propertyViewItem.ObjectWrapper;
				childFontColor.ObjectWrapper = new FontDescriptionNamedColorPropertyWrapper(nameFontPropertyWrap.ArrayListObject, _style);

				IPropertyViewNode fontColorViewNode = nodeItemFactory.CreatePropertyViewNode();
				fontColorViewNode.Item = childFontColor;
                IPropertyViewNode3 fontColorViewNode3 = fontColorViewNode as IPropertyViewNode3;
                if (fontColorViewNode3 != null && childNode3 != null)
                {
                    // The color row sorts just after the font: for example a font SortFlag of 30
                    // gives 40. Its id is the font row's id followed by "fontcolor".
                    if(childNode3.SortFlag > 0)
                        fontColorViewNode3.SortFlag = childNode3.SortFlag + 10;
                    string fontId = childNode3.GetId();
                    if(!string.IsNullOrEmpty(fontId))
                        fontColorViewNode3.SetId(fontId + "fontcolor");
                }
				parentNode.AppendChild(fontColorViewNode);
				m_htPropertyViewItem2TypeNodeId[fontColorViewNode.Item] = node.CRCIdNumber;
				m_htPropertyViewItem2TypeNodeId[fontColorViewNode] = node;

				//***** FontColorPropertyNode For Transparency BEGIN *****
				if(CompilerVersions.GE_V35_6)//V3.5.6.0 => start
				{
					if (node.Attributes.HasAttribute("ShowTransparencyNode"))
					{
                        int iAlpha;
                        uint uiColor;
                        bool bEnabled;
                        if (ShowTransparencyNode(node, out iAlpha, out uiColor, out bEnabled))
                        {
							// The transparency row is built for a flat copy whose parent is set to
							// the font node, and it hangs below the font-color row;
							// bAlreadyHandled prevents a second transparency row below the font
							// row.
							ITypeNode newNode =  node.FlatCopy;
							//.NET specific handling => property not copeid via flat copy! Certainly the pecularities of .NET serialization...
							newNode.Parent = node;							
							
							CreateAdditionalNodeForTransparency(newNode, fontColorViewNode, Strings.Transparency, iAlpha, node.CRCIdNumber, uiColor, bEnabled);
							bAlreadyHandled = true;
						}
					}
				}//V3.5.6.0 => end
				//***** FontColorPropertyNode For Transparency END *****

			}
			//************* ColorFont Wrapper Additional Properties for Text Colors End ****************************
			
			//***** ColorFont Wrapper for Transparency BEGIN *****
			if(CompilerVersions.GE_V35_6 && !bAlreadyHandled)//V3.5.6.0 => start
			{
				// Plain font wrappers get their transparency row directly below the font row.
				if (propertyViewItem.ObjectWrapper is ColorFontPropertyWrapper)
				{
					if (node.Attributes.HasAttribute("ShowTransparencyNode"))
					{
				        int iAlpha;
				        uint uiColor;
                        bool bEnabled;
                        if (ShowTransparencyNode(node, out iAlpha, out uiColor, out bEnabled))
                        {
							CreateAdditionalNodeForTransparency(node, childNode, Strings.Transparency, iAlpha, node.CRCIdNumber, uiColor, bEnabled);
						}
					}
				}
			}//V3.5.6.0 => end
			//***** ColorFont Wrapper for Transparency END *****
//
// End Add Additional Property Nodes *************************************

			return childNode;
		}

		/// <summary>
		/// Creates the variable/conversion additional node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="parentNode">The parent node.</param>
		/// <param name="stName">Name of the st.</param>
		/// <param name="Value">The value.</param>
		/// <param name="CRCId">The CRC id.</param>
		/// <returns></returns>
		private IPropertyViewNode CreateAdditionalNodeForVariableConversion(ITypeNode node, IPropertyViewNode parentNode, string stName, IVariableWithConversion Value, long CRCId)
		{
			// Adds a row below the given parent for the conversion part of a
			// variable-with-conversion value, using the conversion editor and renderer; its id is
			// the parent's id plus "+conversion", or just "+conversion" when the parent has no id.
			IPropertyViewNodeItemFactory nodeItemFactory = APEnvironment.CreatePropertyViewNodeItemFactory();
			IPropertyViewItem propertyViewItem = nodeItemFactory.CreatePropertyViewItem();

			propertyViewItem.Name = stName;
			propertyViewItem.Description = Strings.ConversionNodeDesc;
			
			propertyViewItem.DataObject = Value;
			propertyViewItem.Type = PropertyViewType.ExpressionText;
			propertyViewItem.Access = PropertyViewAccess.ReadWrite;
			
			
			propertyViewItem.Category = DeriveCategory(node, parentNode);
			propertyViewItem.RendererFactory =  new ConversionOfVariableRendererFactory();
			propertyViewItem.EditorFactory = new ConversionForVariableEditorFactory(_nProjectHandle, _owningObjectGuid);
									
			string stParentId = null;
			if (parentNode is IPropertyViewNode3)
			{
				IPropertyViewNode3 parentNode3 = parentNode as IPropertyViewNode3;
				stParentId = parentNode3.GetId();
			}
			
			IPropertyViewNode newNode = nodeItemFactory.CreatePropertyViewNode();
			if ( newNode is IPropertyViewNode3 )
				((IPropertyViewNode3)newNode).SetId(stParentId + "+conversion");
			// Conversion rows always render, so the flag is ORed onto the node's existing flags.
			IPropertyViewNode4 newNode4 = newNode as IPropertyViewNode4;
			if( newNode4 != null )
			{
				newNode4.AdditionalFlag |= NEW_PVE_FLAG_ALWAYS_RENDER_ROW;
			}
			if (_forDiff && (newNode is IPropertyViewNode5))
				((IPropertyViewNode5)newNode).ItemNoClone = propertyViewItem;
			else
				newNode.Item = propertyViewItem;

		
			parentNode.AppendChild(newNode);

            // Marks the id with a class bit: the mask and constant combine to 0x0000100000000000,
            // so CRC id 0x1234 becomes 0x0000100000001234 in the id-to-row table.
            long classificationMask = 0x0000F00000000000;
            long newCRCMaskedId = CRCId;
            newCRCMaskedId |= 0x0000100000000000 & classificationMask;

            m_htPropertyViewItem2TypeNodeId[newNode.Item] = newCRCMaskedId;
            m_htTypeNodeId2PropertyNode[newCRCMaskedId] = newNode;
            if (newNode is IPropertyViewNode3)
                m_htTypeNodeId2PropertyNode[node] = newNode;

            // The item entry is then set again to the unmasked CRC id, and the row is also mapped
            // to the copied type node.
            m_htPropertyViewItem2TypeNodeId[newNode.Item] = CRCId;
            m_htPropertyViewItem2TypeNodeId[newNode] = node;

			return newNode;
		}

        /// <summary>
        /// Determines if the transparency node should be shown and gets DataObject, Tag, and Constraint of transparency node
        /// Depends on TargetConstraints, SemitransparencyDrawing state (from ViewSettings10 either global, or VisuDisplay-specific) and whether editable
        /// </summary>
        /// <param name="node"></param>
        /// <param name="iAlpha">Overload value for transparency node down to 255</param>
        /// <param name="uiColor">Output color from config.</param>
        /// <param name="bEnabled">Whether user can edit transparency node</param>
        /// <returns>Whether transparency node should be shown</returns>
        private bool ShowTransparencyNode(ITypeNode node, out int iAlpha, out uint uiColor, out bool bEnabled)
        {
            {
                // Defaults are opaque: alpha 255 and color 0xFF000000. The method returns true
                // with the real alpha as soon as it finds a value with alpha below 255; otherwise
                // it returns the general transparency setting.
                iAlpha = 255;
                uiColor = 0xff000000;
                bEnabled = true;

                if (node is IBasicTypeNode)
                {
                    if (((IBasicTypeNode)node).Value != null)
                    {
                        // A uint is taken as ARGB. Example: 0x80FF0000 gives alpha 0x80 = 128,
                        // which is below 255, so iAlpha is 128 and uiColor is the opaque
                        // 0xFFFF0000. For 0xFF00FF00 the alpha is 255 and the method falls
                        // through.
                        if (((IBasicTypeNode)node).Value.GetType() == typeof(uint))
                        {
                            uint uiTemp = Convert.ToUInt32(((IBasicTypeNode)node).Value);
                            uiColor = uiTemp;
                            uiTemp = uiTemp >> 24;
                            if (uiTemp < 255)
                            {
                                iAlpha = (int)uiTemp;
                                uiColor = uiColor | 0xff000000;
                                return true;
                            }
                        }
                        else if (((IBasicTypeNode)node).Value.GetType() == typeof(Color))
                        {
                            Color colTemp = (Color)((IBasicTypeNode)node).Value;
                            uiColor = (uint)colTemp.ToArgb();
                            byte btTemp = colTemp.A;
                            if (btTemp < 255)
                            {
                                iAlpha = btTemp;
                                uiColor = uiColor | 0xff000000;
                                return true;
                            }
                        }
                        else if (((IBasicTypeNode)node).Value.GetType() == typeof(NamedStyleColor))
                        {
                            // For named colors the style is looked up; if the style entry itself
                            // is translucent, the transparency row is made read-only because it
                            // comes from the style. The alpha still comes from the stored original
                            // color.
                            NamedStyleColor namedColor = (NamedStyleColor)((IBasicTypeNode)node).Value;

                            string stOutMessage;
                            IVisualizationStyle style = null;
                            IProject testProject = APEnvironment.Engine.Projects.GetProjectByHandle(_nProjectHandle);
                            if (testProject != null)
                                style = APEnvironment.StyleUtilities.DeriveStyle(_nProjectHandle, _owningObjectGuid, out stOutMessage);

                            byte btAlpha = 0;
                            if (style != null)
                            {
                                IVisualizationStyleEntry styleEntry;
                                style.TryGetEntry(namedColor.CanonicalName, out styleEntry);
                                if (styleEntry != null)
                                {
                                    Color colNamed = (Color)styleEntry.Value;
                                    btAlpha = colNamed.A;
                                    if (btAlpha < 255)
                                    {
                                        bEnabled = false;
                                    }
                                }
                            }

                            Color colOriginal = namedColor.OriginalColor;
                            uiColor = (uint)colOriginal.ToArgb();
                            btAlpha = colOriginal.A;
                            if (btAlpha < 255)
                            {
                                iAlpha = btAlpha;
                                uiColor = uiColor | 0xff000000;
                                return true;
                            }
                        }
                    }
                }
                // For structured font values the color is taken from the stored value: the fifth
                // entry of a five-part list, otherwise the first entry, then from a font object or
                // a five-part object array.
                if (node is IStructuredTypeNode)
                {
                    if (node.ChildCount > 0)
                    {
                        object oChildValue = null;
                        if (node is IStructuredTypeNodeHasValue)
                        {
                            IStructuredTypeNodeHasValue nodeWithValue = node as IStructuredTypeNodeHasValue;
                            oChildValue = nodeWithValue.Value;
                            if (oChildValue is ArrayList)
                            {
                                ArrayList alrChildValue = (ArrayList)oChildValue;
                                if (alrChildValue.Count == 5)
                                {
                                    oChildValue = alrChildValue[4];
                                }
                                else
                                {
                                    oChildValue = alrChildValue[0];
                                }

                            }
                        }

                        if (oChildValue != null)
                        {
                            object oColor = null;

                            if (oChildValue.GetType() == typeof(NamedStyleFont))
                            {
                                NamedStyleFont ngFont = (NamedStyleFont)oChildValue;
                                oColor = ngFont.Color;
                            }
                            else if (oChildValue.GetType() == typeof(FontDescription))
                            {
                                FontDescription ngFont = (FontDescription)oChildValue;
                                oColor = ngFont.Color;
                            }
                            else if (oChildValue.GetType() == typeof(object[]))
                            {
                                object[] oFontArray = (object[])oChildValue;
                                if (oFontArray.Length == 5)
                                {
                                    oColor = oFontArray[4];
                                }
                            }
                            else
                            {
                                oColor = oChildValue;
                            }

                            // For a uint only the top byte is kept, so uiColor here holds the
                            // alpha value before it is ORed with 0xFF000000; values of 255 fall
                            // through to the default result.
                            if (oColor.GetType() == typeof(uint))
                            {
                                uint uiTemp = Convert.ToUInt32(oColor);
                                uiTemp = uiTemp >> 24;
                                if (uiTemp < 0 || uiTemp > 255)
                                {
                                    uiTemp = 255;
                                }
                                uiColor = uiTemp;
                                if (uiTemp < 255)
                                {
                                    iAlpha = (int)uiTemp;
                                    uiColor = uiColor | 0xff000000;
                                    return true;
                                }
                            }
                            else if (oColor.GetType() == typeof(int))
                            {
                                // Signed colors shift arithmetically, so a negative int such as
                                // 0x80000000 gives a negative result and is clamped to 255, which
                                // counts as opaque.
                                int iTemp = Convert.ToInt32(oColor);
                                iTemp = iTemp >> 24;
                                if (iTemp < 0 || iTemp > 255)
                                {
                                    iTemp = 255;
                                }
                                uiColor = (uint)iTemp;
                                if (iTemp < 255)
                                {
                                    iAlpha = iTemp;
                                    uiColor = uiColor | 0xff000000;
                                    return true;
                                }
                            }
                            else if (oColor.GetType() == typeof(Color))
                            {
                                Color colTemp = (Color)oColor;
                                byte btTemp = colTemp.A;
                                uiColor = (uint)colTemp.ToArgb();
                                if (btTemp < 255)
                                {
                                    iAlpha = btTemp;
                                    uiColor = uiColor | 0xff000000;
                                    return true;
                                }
                            }
                            else if (oColor.GetType() == typeof(NamedStyleColor))
                            {
                                NamedStyleColor namedColor = (NamedStyleColor)oColor;
                                Color colTemp = namedColor.OriginalColor;

                                uiColor = (uint)colTemp.ToArgb();
                                byte btTemp = colTemp.A;
                                if (btTemp < 255)
                                {
                                    iAlpha = btTemp;
                                    uiColor = uiColor | 0xff000000;
                                    return true;
                                }
                            }
                        }
                    }
                }
                // Nothing translucent was found, so whether the row appears depends on the general
                // setting computed in the constructor.
                return _bTransparencyUsable;
            }
        }

        /// <summary>
        /// Determines if transparency node should generally be shown or not
        /// </summary>
        /// <returns></returns>
        private bool CheckGeneralTransparencySettings()
        {
            // For V35 nothing is to be done => general settings irrelevant
            if (!CompilerVersions.GE_V35_6)
                return false;

            // Without a project there is nothing to inspect, so transparency is treated as
            // unavailable.
            if (_nProjectHandle == -1)
                return false;

            bool bIsSemiTransparent = false;
            bool bCheckConstraints = false;
            Guid applicationGuid = Guid.Empty;
            IVisualManagerObject2 visuManObj = null;

            // The application of the owning object is searched for its first visual-manager
            // sub-object with extended view settings, and semitransparent drawing is read from it.
            // With no application, the global settings are checked instead.
            if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _owningObjectGuid))
            {
                applicationGuid = Utilities.GetApplicationGuid(_nProjectHandle, _owningObjectGuid);
            }
            if (applicationGuid != Guid.Empty)
            {
                IMetaObjectStub appMetaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, applicationGuid);
                if (appMetaObjStub.SubObjectGuids != null)
                {
                    int nCnt = appMetaObjStub.SubObjectGuids.GetLength(0);
                    for (int i = 0; i < nCnt; i++)
                    {
                        IMetaObjectStub subObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, appMetaObjStub.SubObjectGuids[i]);
                        if (typeof(IVisualManagerObject2).IsAssignableFrom(subObject.ObjectType))
                        {
                            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, subObject.ObjectGuid);
                            visuManObj = mo.Object as IVisualManagerObject2;
                            if (visuManObj != null)
                            {
                                IVisualManagerViewSettings vms = visuManObj.ViewSettings;
                                if (vms is IVisualManagerViewSettings10)
                                {
                                    IVisualManagerViewSettings10 vmsPT = vms as IVisualManagerViewSettings10;
                                    bIsSemiTransparent = vmsPT.SemiTransparentDrawingActive;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // For VE in functions / non object editors, the global settings are checked
                bCheckConstraints = true;
            }

            // Semitransparent drawing counts only when an active "SupportSemiTransparentDrawing"
            // constraint has a true Tag; if constraints exist without such a hit, display variants
            // are checked next.
            if (bIsSemiTransparent)
            {
                if (_targetConstraints != null)
                {
                    const string SUPPORT_SEMI_TRANSPARENT_DRAWING = "SupportSemiTransparentDrawing";
                    foreach (IVisualElemTargetConstraint tempConstraint in _targetConstraints)
                    {
                        if (tempConstraint.Active && SUPPORT_SEMI_TRANSPARENT_DRAWING.Equals(tempConstraint.Name))
                        {
                            if ((bool)tempConstraint.Tag)
                            {
                                return true;
                            }
                        }
                    }
                    bCheckConstraints = true;
                }
            }
            if (bCheckConstraints)
            {
                // With a visual manager found, a current display variant of either transparency
                // kind enables the row.
                if (visuManObj != null)	//only do this if we explicitly found a visu object
                {
                    IVisualInformationService2 visInfoService2 = APEnvironment.CreateVisualizationInformationService();
                    Guid guidAppForVisu = Utilities.GetApplicationGuid(visuManObj.MetaObject.ProjectHandle, visuManObj.MetaObject.ObjectGuid);
                    EDisplayVariant activeDisplayVariants = visInfoService2.GetCurrentDisplayVariants(visuManObj.MetaObject.ProjectHandle, guidAppForVisu);
                    if ((EDisplayVariant.TransparenciesSimpleDouble & activeDisplayVariants) != 0)
                    {
                        return true;
                    }
                    if ((EDisplayVariant.TransparenciesCompleteDouble & activeDisplayVariants) != 0)
                    {
                        return true;
                    }
                }
                else
                {
                    // Without a visual manager: an empty owning guid allows transparency; a
                    // top-level object falls back to the single application's visual manager, and
                    // if there is no single application, transparency is allowed.
                    if (_owningObjectGuid == Guid.Empty)
                    {
                        return true;
                    }
                    if (_nProjectHandle != -1)
                    {
                        if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _owningObjectGuid))
                        {
                            IMetaObjectStub ownStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _owningObjectGuid);
                            if (ownStub.ParentObjectGuid == Guid.Empty)
                            {
                                Guid singleApplicationGuid = Utilities.GetSingleApplicationGuid(_nProjectHandle);
                                if (singleApplicationGuid == Guid.Empty)
                                {
                                    return true;
                                }
                                Guid visuManagerGuid = Utilities.FindVisualManager(_nProjectHandle, singleApplicationGuid);
                                if (visuManagerGuid != Guid.Empty)
                                {
                                    IMetaObject visuManagerMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, visuManagerGuid);
                                    IVisualManagerObject visuManager = visuManagerMetaObject.Object as IVisualManagerObject;
                                    visuManObj = visuManager as IVisualManagerObject2;
                                    if (visuManObj != null)
                                    {
                                        IVisualManagerViewSettings vms = visuManObj.ViewSettings;
                                        if (vms is IVisualManagerViewSettings10)
                                        {
                                            IVisualManagerViewSettings10 vmsPT = vms as IVisualManagerViewSettings10;
                                            return vmsPT.SemiTransparentDrawingActive;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Every path that finds no positive evidence ends here, so the default is no
            // transparency.
            return false;
        }


        /// <summary>
        /// Creates the additional node for transparency.
        /// </summary>
        /// <param name="parentNode">The parent ITypeNode.</param>
        /// <param name="parentViewNode">The parent view node.</param>
        /// <param name="stName">Name of the st.</param>
        /// <param name="Value">The value.</param>
        /// <param name="CRCId">The CRC id.</param>
        /// <returns></returns>
        private void CreateAdditionalNodeForTransparency(ITypeNode parentNode, IPropertyViewNode parentViewNode, string stName, object Value, long CRCId, uint uiColor, bool bEnabled)
        {
            IPropertyViewNodeItemFactory nodeItemFactory = APEnvironment.CreatePropertyViewNodeItemFactory();
            IPropertyViewItem propertyViewItem = nodeItemFactory.CreatePropertyViewItem();

            propertyViewItem.Name = stName;
            propertyViewItem.Description = Strings.Transparency_Desc;
            // The row's value is the alpha (0 to 254 from ShowTransparencyNode) and its Tag is the
            // opaque base color, so the editor can preview the color without its alpha.
            propertyViewItem.DataObject = Value;
            propertyViewItem.Type = PropertyViewType.Transparency;
            propertyViewItem.Access = PropertyViewAccess.ReadWrite;
            
            propertyViewItem.Category = DeriveCategory(parentNode, parentViewNode);
            propertyViewItem.Tag = uiColor;
            if (!bEnabled)
            {
                propertyViewItem.Access = PropertyViewAccess.ReadOnly;
            }

            string stParentId = null;
            if (parentViewNode is IPropertyViewNode3)
            {
                IPropertyViewNode3 parentNode3 = parentViewNode as IPropertyViewNode3;
                stParentId = parentNode3.GetId();
            }
            IPropertyViewNode newNode = nodeItemFactory.CreatePropertyViewNode();
            // The id is the parent row's id plus ".Transparency", and the row always renders.
            if (newNode is IPropertyViewNode3)
                ((IPropertyViewNode3)newNode).SetId(stParentId + ".Transparency");
            IPropertyViewNode4 newNode4 = newNode as IPropertyViewNode4;
            if( newNode4 != null )
            {
                newNode4.AdditionalFlag |= NEW_PVE_FLAG_ALWAYS_RENDER_ROW;
            }
            if (_forDiff && (newNode is IPropertyViewNode5))
                ((IPropertyViewNode5)newNode).ItemNoClone = propertyViewItem;
            else
                newNode.Item = propertyViewItem;

            parentViewNode.AppendChild(newNode);

            // The item is registered with the CRC id of the original node; the row maps to the
            // type node it was built for.
            m_htPropertyViewItem2TypeNodeId[newNode.Item] = CRCId;
			m_htPropertyViewItem2TypeNodeId[newNode] = parentNode;
        }

		private bool FindStyleTypes(string stKey, object nodeValue, out string[] stlOriginalEnumValues, out string[] stlLocalizedEnumValues, out object NewNodeValue)
		{
			stlOriginalEnumValues = null;
			stlLocalizedEnumValues = null;
			NewNodeValue = nodeValue;
			string stToTest = String.Empty;
			// Looks up the custom style entry "{key}-{element}-Types". Example: key "Frame" and
			// element "Button" look up "Frame-Button-Types"; a value "A|B" gives original values
			// "Frame-Button-A" and "Frame-Button-B".
			string stKeyToLookFor = string.Format("{0}-{1}-Types", stKey, _stElementName);
			if (_style != null)
			{
				IVisualizationStyleEntry testEntry = null;
				
				if (_style.TryGetEntry(stKeyToLookFor, out testEntry))
				{
					if (testEntry.Type == VisualizationStyleEntryType.Custom)
					{
						string stOriginalValue = (string)testEntry.Value;
						stlOriginalEnumValues = stOriginalValue.Split('|');
						// Check, whether there is an EnumValue which is not in the List....
						bool bNeedToRemoveValueInBitEdit = true;
						// The node value is cast to string here, so it must be a string or null; a
						// value that equals none of the prefixed entries is marked for the
						// extra-entry handling below.
						string stNodeValue = (string)nodeValue;
						
						for (int i = 0; i < stlOriginalEnumValues.Length; i++)
						{
							stlOriginalEnumValues[i] = stlOriginalEnumValues[i].Insert(0, string.Format("{0}-{1}-",stKey,_stElementName));
							if (stlOriginalEnumValues[i].Equals(stNodeValue))
								bNeedToRemoveValueInBitEdit = false;
						}

						bool _outFoundValue = false;
						// The whole unprefixed pipe list is localized as a single text; without a
						// translation the raw names are shown. The localized list is expected to
						// have the same number of entries as the original list.
						string resoultLocalizedString = _style.Localization.GetLocalizedText(stOriginalValue, ref _outFoundValue);
						
						if (_outFoundValue)
							stlLocalizedEnumValues = resoultLocalizedString.Split('|');
						else
							stlLocalizedEnumValues = stOriginalValue.Split('|');
						
						// A current value missing from the style list is appended to both lists,
						// with its localized name taken from the additional type infos, so that
						// the combo box can still show it.
						if (bNeedToRemoveValueInBitEdit)
						{
							IStyleElementImageUtilities styelElemImageDummy = APEnvironment.CreateStyleElemImageUtil();
							Version curVisuElemVersion = Utilities.GetCurrentVisuElemsVersion();
							if (curVisuElemVersion >= new Version(3,5,7,0 ))
							{
								if (styelElemImageDummy.AdditionalTypeInfosExist(stKeyToLookFor, _nProjectHandle, _owningObjectGuid))
								{
									string stExitsAdditionalLocalizedEnumValue = styelElemImageDummy.GetAdditionalLocalizedEnumValue(stNodeValue);
									string[] newResult = new string[stlLocalizedEnumValues.Length + 1];
									stlLocalizedEnumValues.CopyTo(newResult, 0);
									newResult[newResult.Length-1] = stExitsAdditionalLocalizedEnumValue;
									stlLocalizedEnumValues = newResult;

									newResult = new string[stlOriginalEnumValues.Length + 1];
									stlOriginalEnumValues.CopyTo(newResult, 0);
									newResult[newResult.Length-1] = stNodeValue;
									stlOriginalEnumValues = newResult;
								
								}
							}
						}
						// True means the style defined the entry, even when the lists were not
						// extended; NewNodeValue is left as the incoming value.
						return true;
					}
				}
			}
			return false;
		}



		private void CheckForEnumNode(ITypeNode node, IPropertyViewItem item, bool bTargetVisuLight)
		{
			IBasicTypeNode basic = node as IBasicTypeNode;
			IBasicTypeNode3 basic3 = node as IBasicTypeNode3;
			if (basic != null)
			{
				object nodeValue = basic.Value;
				
				EnumPropertyWrapper enumWrapper = null;
				// Enum sources are tried in order: the node's EnumInfo, then style types named by
				// the parent's "StyleTypes" attribute, and for nodes that do not implement
				// IBasicTypeNode3, the plain EnumValues array.
				if (basic3 != null)
				{
					if  (basic3.EnumInfo != null)
							enumWrapper = new EnumPropertyWrapper(_nProjectHandle,_owningObjectGuid, basic3.EnumInfo, bTargetVisuLight, _caller, _descriptionTree);
					else
					if (node.Parent != null && node.Parent.Attributes.HasAttribute("StyleTypes"))
					{
						string[] stlOriginalEnumValues;
						string[] stlLocalizedEnumValues;
						// A parent with exactly three children whose node lacks its own
						// "StyleTypes" is skipped and keeps its plain editor.
						bool bStyleTypeFound = true;
						
						// Check for validity of EnumEntries:
						if (node.Parent.ChildCount == 3 
							&& !node.Attributes.HasAttribute("StyleTypes"))
						{
							// old classification, don't want to mess up here.....
							bStyleTypeFound = false;
						}

							
						// Lookup Styles
						if (bStyleTypeFound
							&& FindStyleTypes(node.Parent.Attributes.GetAttributeValue("StyleTypes"), basic3.Value, out stlOriginalEnumValues, out stlLocalizedEnumValues, out nodeValue))
						{
							enumWrapper = new EnumPropertyWrapper(stlOriginalEnumValues, stlLocalizedEnumValues);
						}
						
					}
				}
				else
				{
					if (basic != null && basic.EnumValues.Length > 0)
						enumWrapper = new EnumPropertyWrapper(basic.EnumValues);
				}

				if (enumWrapper != null)
				{
					item.Type = PropertyViewType.ComboBox;
					item.ObjectWrapper = enumWrapper;
					
					// The node's value becomes the wrapper's selected object; with a null value
					// the wrapper keeps its own default.
					if (nodeValue != null)
						item.ObjectWrapper.StandardObject = nodeValue;
				}
			}
		}


		#region TypeTreeVisitor Member

		public void visit(IBasicTypeNode node)
		{
			bool bHideCompleteSubTree = false;
			// Basic nodes never push onto the stack; their extra rows are appended directly below
			// the row just created.
			if (NodeIsVisible(node, out bHideCompleteSubTree))
			{
				string stName = LocalizedProperties.Singleton.GetName(node);
				ITypeNode parent = node.Parent;
                if (parent != null)
                {
                    // A display name from the grandparent can replace the node's localized name,
                    // for structures whose members should show their container's name.
                    string sDisplayNameOverride = GetDisplayNameOverride(parent);
                    if (!string.IsNullOrEmpty(sDisplayNameOverride))
                        stName = sDisplayNameOverride;
                }
				
				IPropertyViewNode parentNode = (IPropertyViewNode)m_ParentStack.Peek();
				
				IPropertyViewNode childNode = parentNode.GetChild(stName);
				IPropertyViewNode node2Push = CreatePropertyNode(node, parentNode, childNode, stName);

				// In diff mode the item's Tag points back to the type node, replacing any tag set
				// earlier.
				if (_forDiff && node2Push != null)
					node2Push.Item.Tag = node;
				
				//************* Additional Variable/Conversion Value Nodes Start	*************************************
				if (node.Value is IVariableWithConversion)
				{
					
					// A conversion row is added only when both the variable and the conversion
					// texts are non-empty.
					IVariableWithConversion rValue = node.Value as IVariableWithConversion;
					if (!string.IsNullOrEmpty(rValue.Variable) &&
						!string.IsNullOrEmpty(rValue.Conversion))
					{
						// Build child of node, add it with different name to node.....
						ITypeNode newVarConvNode = node.FlatCopy;
						IPropertyViewNode newnode = CreateAdditionalNodeForVariableConversion(newVarConvNode, node2Push,
							Strings.Conversion, rValue, node.CRCIdNumber);
					}
				}
				//************* Additional Variable/Conversion Value Nodes End	*************************************
				
				//************* Additional Transparency Nodes Start	*************************************
				// Normally => handled by IVisualElemPropertyDescriptionGeneratorExtension e.g. for structured type nodes.
				// Might be of use when type node structure changes in XML definition
				if(CompilerVersions.GE_V35_6)//V3.5.6.0 => start
				{
                    // Transparency rows are made here only for nodes that allow no expressions,
                    // since an expression value has no fixed alpha to show.
                    if (node.Attributes.HasAttribute("ShowTransparencyNode") &&
                        !node.Attributes.HasAttribute("ExpressionAllowed"))
                    {
    
                        int iAlpha;
                        uint uiColor;
                        bool bEnabled;
                        if (ShowTransparencyNode(node, out iAlpha, out uiColor, out bEnabled))
						{
							//.NET specific handling => property not copeid via flat copy! Certainly the pecularities of .NET serialization...
							ITypeNode newNode =  node.FlatCopy;
							newNode.Parent = node;

							CreateAdditionalNodeForTransparency(newNode, node2Push, Strings.Transparency, iAlpha, node.CRCIdNumber, uiColor, bEnabled);
						}
					}
				}//V3.5.6.0 => end
				//************* Additional Transparency Nodes End		*************************************
			}
		}

		private string GetDisplayNameOverride(ITypeNode parent)
		{
			// First tries the grandparent's localized "DisplayNameId"; failing that, a parent
			// marked "VisuFbAnalyzeNumVar" takes the grandparent's "DisplayName". Null when
			// neither applies.
			ITypeNode grandParent = parent.Parent;
			string sDisplayNameOverride = null;
			// Get Display Name of structure containing this element
			ITypeNode3 tn3Parent = grandParent as ITypeNode3;
			// Check grandparent for Display Name id
			if (tn3Parent != null && tn3Parent.LibraryId != null &&
				grandParent.Attributes.HasAttribute("DisplayNameId"))
				sDisplayNameOverride = LocalizedProperties.Singleton.GetLocalizedName(tn3Parent.LibraryId,
				                                                                      grandParent.Attributes.GetAttributeValue("DisplayNameId"));
			if (string.IsNullOrEmpty(sDisplayNameOverride))	// avoids empty names for recursive structures - should use GetName instead in the long run...
			{
				if (grandParent != null)
				{
					if (parent.Attributes.HasAttribute("VisuFbAnalyzeNumVar") &&
					    grandParent.Attributes.HasAttribute("DisplayName"))
						sDisplayNameOverride = grandParent.Attributes.GetAttributeValue("DisplayName");
				}
			}
			return sDisplayNameOverride;
		}

		public void visit(IPointerTypeNode node)
		{
			bool bHideCompleteSubTree = false;
			IPropertyViewNode childNode = null;
			// The row and the descent are decided separately: a hidden pointer can still have its
			// children shown, and then they attach to the current stack top.
			if (NodeIsVisible(node, out bHideCompleteSubTree))
			{
				string stName = LocalizedProperties.Singleton.GetName(node);
				IPropertyViewNode parentNode = (IPropertyViewNode)m_ParentStack.Peek();

                childNode = CreatePropertyNode(node, parentNode, childNode, stName);
			}

			if (!bHideCompleteSubTree && NodeHasVisibleChilds(node))
			{
				ITypeNode addNode = null;
				// The extra child is looked up before descending but added after the regular
				// children, while this pointer's row is still on the stack, so it appears last
				// below it.
				bool bDidAdd = NodeHasAdditionalChild(_descriptionTree, node, out addNode);

				if (childNode != null)
					m_ParentStack.Push(childNode);

				// The recursion helper is pushed and popped around the children so that hiding
				// rules and description overrides apply only inside this subtree.
				_recursiveInfo.PushIfNeeded(node);
				
				foreach (ITypeNode child in node)
				{
					child.Accept(this);
				}

				if (bDidAdd)
				{
					AddAdditionalChildWithCommonChecks(addNode);
				}

				_recursiveInfo.PopIfNeeded(node);
				
				if (childNode != null)
					m_ParentStack.Pop();
			}
			
		}

		public void visit(IArrayTypeNode node)
		{
			bool bHideCompleteSubTree = false;
			IPropertyViewNode childNode = null;
			if (NodeIsVisible(node, out bHideCompleteSubTree))
			{
				string stName = LocalizedProperties.Singleton.GetName(node);
				IPropertyViewNode parentNode = (IPropertyViewNode)m_ParentStack.Peek();
				
				childNode = CreatePropertyNode(node, parentNode, childNode, stName);
			}
			
			// Same pattern as for pointers but without extra children; children of a hidden array
			// attach to the nearest visible ancestor.
			if (!bHideCompleteSubTree && NodeHasVisibleChilds(node))
			{
				if (childNode != null)
					m_ParentStack.Push(childNode);

				_recursiveInfo.PushIfNeeded(node);
				
				foreach (ITypeNode child in node)
				{
					child.Accept(this);
				}
				
				_recursiveInfo.PopIfNeeded(node);
				
				if (childNode != null)
					m_ParentStack.Pop();
			}
		}

		private string GetDisplayNameNodeOverride(ITypeNode node)
		{
			// The node's localized "DisplayNameId" wins over its plain "DisplayName"; null when
			// neither is present.
			ITypeNode3 tn3 = node as ITypeNode3;
			// Check node for Display Name id
			if (tn3 != null && tn3.LibraryId != null &&
				node.Attributes.HasAttribute("DisplayNameId"))
				return LocalizedProperties.Singleton.GetLocalizedName(tn3.LibraryId,
				                                                                      node.Attributes.GetAttributeValue("DisplayNameId"));
			else if (node.Attributes.HasAttribute("DisplayName"))
				return node.Attributes.GetAttributeValue("DisplayName");
			else
				return null;
		}

		public void visit(IStructuredTypeNode node)
		{
			bool bHideCompleteSubTree = false;
			IPropertyViewNode childNode = null;
			if (NodeIsVisible(node, out bHideCompleteSubTree))
			{
				string stName = LocalizedProperties.Singleton.GetName(node);

				string sDisplayNameOverride = GetDisplayNameNodeOverride(node);
				if (!string.IsNullOrEmpty(sDisplayNameOverride))
					stName = sDisplayNameOverride;
				
				// Structures with an empty name create no row; their visible children are then
				// placed directly under the current parent.
				bool bHasNonEmptyName = stName != null && stName.Length > 0;
				
				if (bHasNonEmptyName)
				{
					IPropertyViewNode parentNode = (IPropertyViewNode)m_ParentStack.Peek();
                    childNode = CreatePropertyNode(node, parentNode, childNode, stName);

                    if (childNode != null && _forDiff)
						childNode.Item.Tag = node;
				}
				
			}
			if (!bHideCompleteSubTree && NodeHasVisibleChilds(node))
			{
				if (childNode != null)
					m_ParentStack.Push(childNode);

				_recursiveInfo.PushIfNeeded(node);

				foreach (ITypeNode child in node)
				{
					child.Accept(this);
					// Tag only childs of struct
					if (child is IDynamicArrayNode && node.ChildCount == 2 && childNode != null && _forDiff)
						childNode.Item.Tag = child;

				}

				// An extra child named by "AddChildByName" or "AddChildByAttribute" is added after
				// all regular children, inside this structure's row when one was created.
				ITypeNode addNode = null;
				if (NodeHasAdditionalChild(_descriptionTree, node, out addNode))
					AddAdditionalChildWithCommonChecks(addNode);

				_recursiveInfo.PopIfNeeded(node);
				if (childNode != null)
					m_ParentStack.Pop();
			}
		}

		public void visit(IDynamicArrayNode node)
		{
			bool bHideCompleteSubTree = false;
			// A visible dynamic array always gets its own row and pushes it, without the recursion
			// helper; a hidden one still shows its children under the current parent unless the
			// whole subtree is hidden.
			if (NodeIsVisible(node, out bHideCompleteSubTree))
			{
				string stName = LocalizedProperties.Singleton.GetName(node);
				
				IPropertyViewNode parentNode = (IPropertyViewNode)m_ParentStack.Peek();

				IPropertyViewNode childNode = parentNode.GetChild(stName);
				childNode = CreatePropertyNode(node, parentNode, childNode, stName);
				m_ParentStack.Push(childNode);
				foreach (ITypeNode child in node)
				{
					child.Accept(this);
				}
				m_ParentStack.Pop();
			}
			else if (!bHideCompleteSubTree)
			{
				_recursiveInfo.PushIfNeeded(node);
				
				foreach (ITypeNode child in node)
				{
					child.Accept(this);
				}
				
				_recursiveInfo.PopIfNeeded(node);
			}
		}

		public void visit(IVisualizationNode node)
		{
			bool bHideCompleteSubTree = false;
			if (NodeIsVisible(node, out bHideCompleteSubTree))
			{
				// Visualization rows are named after the referenced visualization; an empty
				// reference creates no row, and the children attach to the current parent.
				string stName = node.ReferencedVisualization;
				
				bool bHasNonEmptyName = stName != null && stName.Length > 0;
				IPropertyViewNode childNode = null;
				
				if (bHasNonEmptyName)
				{
					IPropertyViewNode parentNode = (IPropertyViewNode)m_ParentStack.Peek();
					childNode = CreatePropertyNode(node, parentNode, childNode, stName);
					m_ParentStack.Push(childNode);
				}
				
				foreach (ITypeNode child in node)
				{
					child.Accept(this);
				}
				
				if (bHasNonEmptyName)
				{
					m_ParentStack.Pop();
				}
			}
		}
		#endregion

		
		private object GetDefaultBoolValue(ITypeNode node)
		{
			object oValue = null;
			// Returns a boxed bool only for "ConfigurationType" "BOOL" with a parseable
			// "ConfigurationDefault"; for example "TRUE" gives true, while "yes" throws inside
			// bool.Parse, the exception is swallowed, and null is returned.
			if (node.Attributes.HasAttribute("ConfigurationType"))
			{
				if (node != null && node.Attributes.HasAttribute("ConfigurationType"))
				{
					if ("BOOL".Equals(node.Attributes.GetAttributeValue("ConfigurationType")))
					{
						string stCheckForDefault = node.Attributes.GetAttributeValue("ConfigurationDefault");
						if (stCheckForDefault != null && stCheckForDefault.Length > 0)
						{
							try
							{
								oValue = bool.Parse(stCheckForDefault.ToLowerInvariant());
							}
							catch
							{
							}
						}
					}
				}
			}
			return oValue;
		}
		
		private bool NodeIsEditable(ITypeNode node)
		{
			// Missing attribute means not editable; the value is compared to "True" ignoring case.
			return ((node.Attributes.HasAttribute("Editable")) &&
			        (string.Compare((string)node.Attributes.GetAttributeValue("Editable"), "True", StringComparison.OrdinalIgnoreCase) == 0));
		}

		private bool NodeHasEditableChilds(ITypeNode node)
		{
			return ((node.Attributes.HasAttribute("EditableChildren")) &&
			        (string.Compare((string)node.Attributes.GetAttributeValue("EditableChildren"), "True", StringComparison.OrdinalIgnoreCase) == 0));
		}

		private bool IsStaticAngleNodeAndNotSupported(ITypeNode node)
		{
			// Static angle rows are hidden unless an active "RotateInteriorBy" constraint exists;
			// without any constraints they are always hidden.
			if (node.Attributes.HasAttribute("StaticElementAngle") || node.Attributes.HasAttribute("StaticPolygonAngle"))
			{
				if (_targetConstraints != null)
				{
					foreach (IVisualElemTargetConstraint cConstraint in _targetConstraints) 
						if (cConstraint.Active && cConstraint.Name.Equals("RotateInteriorBy"))
							return false;
					return true;
				}
				else
					return true;
			}
			return false;
		}

		private bool NodeIsVisible(ITypeNode node, out bool bHideCompleteSubTree)
		{
			bHideCompleteSubTree = false;
			bool bGradientRequirementsOk = true;
			// A node is visible only with "Visible" equal to "True", and it must also pass the
			// recursion helper, the gradient check, the angle check and the VisibleIf condition. A
			// node without "Visible" is hidden.
			bool bNodeIsVisible = ((node.Attributes.HasAttribute("Visible")) &&
			        (string.Compare((string)node.Attributes.GetAttributeValue("Visible"), "True", StringComparison.OrdinalIgnoreCase) == 0));

			// Do not allow nodes which are hidden by the recursive generation info
			// automatically hidden...
			if (!_recursiveInfo.Empty && _recursiveInfo.IsHidden(node.Name, out bHideCompleteSubTree))
				return false;

			if (node.Attributes.HasAttribute("CheckSupportGradientFill"))
			{
				bGradientRequirementsOk = CheckShowGradientNode(node);
			}
			
			if (IsStaticAngleNodeAndNotSupported(node))
				return false;
			
			// Look, how conditional visiblity works:
			bool bVisibleIf = true;
			// Conditional visibility is not evaluated in diff mode, so diff trees include
			// conditional rows; the evaluator can also ask to hide the whole subtree.
			if (node.Attributes.HasAttribute("VisibleIf") && !_forDiff)
			{
				VisibilityConditionEvaluator condEval = new VisibilityConditionEvaluator(node.Attributes.GetAttributeValue("VisibleIf"), node, _descriptionTree, _bTargetVisuLight, _nProjectHandle, _owningObjectGuid);
				bVisibleIf = condEval.IsVisible(out bHideCompleteSubTree);
			}
			
			return (bNodeIsVisible && bVisibleIf && bGradientRequirementsOk);
		}

		private bool AdditionalNodeIsVisible(ITypeNode node)
		{
			// Extra children are not subject to the "Visible" attribute or VisibleIf; only the
			// paint-command and angle checks apply.
			bool bRealPaintCommandsOk = true;

			if (node.Attributes.HasAttribute("CheckSupportRealPaintCommands"))
			{
				bRealPaintCommandsOk = CheckShowRealPaintCommandsNode(node);
			}
			
			if (IsStaticAngleNodeAndNotSupported(node))
				return false;
			
			return bRealPaintCommandsOk;
		}
		
		private bool NodeHasVisibleChilds(ITypeNode node)
		{
			// Children are visited only when "VisibleChildren" is "True", ignoring case; otherwise
			// the subtree is skipped even if the node itself is shown.
			return ((node.Attributes.HasAttribute("VisibleChildren")) &&
			        (string.Compare((string)node.Attributes.GetAttributeValue("VisibleChildren"), "True", StringComparison.OrdinalIgnoreCase) == 0));
		}
		
		private static bool NodeHasAdditionalChild(ITypeNodeTree descriptionTree, ITypeNode node, out ITypeNode additionalChildNode)
		{
			additionalChildNode = null;
			
			// When both attributes are present, "AddChildByName" is applied last and its result,
			// even null, replaces the attribute-based match.
			if (node.Attributes.HasAttribute("AddChildByAttribute"))
				additionalChildNode = Utilities.FindFirstTypeNodeByAttribute(descriptionTree, node.Attributes.GetAttributeValue("AddChildByAttribute"));
			
			if (node.Attributes.HasAttribute("AddChildByName"))
			{
				string stAdditionalChild = node.Attributes.GetAttributeValue("AddChildByName");
				additionalChildNode = Utilities.FindTypeNodeByName(descriptionTree, stAdditionalChild);
			}
			
			return (additionalChildNode != null);
		}
		
		private void AddAdditionalChildWithCommonChecks(ITypeNode NodeToAdd)
		{
			// Creates the extra row under the current stack top; it is not pushed, so its own
			// children are not visited.
			if (AdditionalNodeIsVisible(NodeToAdd))
			{
				string stName = LocalizedProperties.Singleton.GetName(NodeToAdd);
				
				IPropertyViewNode parentNode = (IPropertyViewNode)m_ParentStack.Peek();

				IPropertyViewNode childNode = parentNode.GetChild(stName);
				IPropertyViewNode node2push = CreatePropertyNode(NodeToAdd, parentNode, childNode, stName);
			}
		}


		private bool CheckShowGradientNode(ITypeNode node)
		{
			// A node whose own value is true is always shown; otherwise the pipe-separated
			// attribute names constraints, and any active constraint with one of those names makes
			// it visible. The value is cast to bool, so it must be a bool when present.
			if (node is IBasicTypeNode)
				if (((IBasicTypeNode)node).Value != null)
					if ((bool)((IBasicTypeNode)node).Value)
						return true;
			
			string stWhat = node.Attributes.GetAttributeValue("CheckSupportGradientFill");
			if (string.IsNullOrEmpty(stWhat))
				return false;
						
			string[] tokens = stWhat.Split(new char[]{'|'});
			if (_targetConstraints != null)
			{
				foreach (string token in tokens)
				{
					foreach (IVisualElemTargetConstraint cElemConstraint in _targetConstraints) 
						if (cElemConstraint.Active && token.Equals(cElemConstraint.Name))
							return true;
				}
			}

			return false;
		}

		private bool CheckShowRealPaintCommandsNode(ITypeNode node)
		{
			// A true node value or an active matching constraint with a true Tag shows the row;
			// otherwise the current display variants of the owning application decide.
			if (node is IBasicTypeNode)
				if (((IBasicTypeNode)node).Value != null)
					if ((bool)((IBasicTypeNode)node).Value)
						return true;

			string stWhat = node.Attributes.GetAttributeValue("CheckSupportRealPaintCommands");
			if (!string.IsNullOrEmpty(stWhat))
			{
				string[] tokens = stWhat.Split(new char[]{'|'});
				if (_targetConstraints != null)
				{
					foreach (string token in tokens)
					{
						foreach (IVisualElemTargetConstraint cElemConstraint in _targetConstraints)
						{
							//had to check for bool Tag, otherwise it would counter the global settings
							if (cElemConstraint.Active && token.Equals(cElemConstraint.Name) && (bool)cElemConstraint.Tag)
							{
								return true;
							}

						}
					}
				}
			}

			// There are paint commands which are locally overriden
			IVisualInformationService2 visuInfoDim = APEnvironment.CreateVisualInformationService();
			Guid guidApp = Guid.Empty;
			// Top-level objects use the single application of the project, nested ones the
			// application they belong to; an empty guid or a missing object leaves guidApp empty
			// and the row hidden.
			if (_owningObjectGuid != Guid.Empty)
			{
				if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle,_owningObjectGuid))
				{
					IMetaObjectStub ownStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _owningObjectGuid);
					if (ownStub.ParentObjectGuid == Guid.Empty)
					{
						guidApp = Utilities.GetSingleApplicationGuid(_nProjectHandle);
					}
					else
					{
						guidApp = Utilities.GetApplicationGuid(_nProjectHandle, _owningObjectGuid);
					}
				}
			}
			
			if (guidApp != Guid.Empty)
			{
				// Overrides always show the row; advanced target visualization shows it only when
				// delta view is not fully set in the variants.
				EDisplayVariant displayVariants = visuInfoDim.GetCurrentDisplayVariants(_nProjectHandle, guidApp);					
				// && (flags == EDisplayVariant.Default)	- changed in release 10.02.2005 - not sufficient: normal called but delta view dialog is opened => paint commands hidden
				if ((EDisplayVariant.Overrides & displayVariants) != 0)
				{
					return true;
				}
				else
					// && (flags == EDisplayVariant.Default)	- changed in release 10.02.2005 - not sufficient: normal called but delta view dialog is opened => paint commands hidden
				if (((EDisplayVariant.AdvancedTargetVisualization & displayVariants) != 0) && 
					!( (EDisplayVariant.DeltaView & displayVariants) == EDisplayVariant.DeltaView)) 
				{ 
					return true; 
				}
			}

			// No constraint, value or display variant supports real paint commands, so the row is
			// hidden.
			return false;
		}

	}
}
