/*
 * Builds, once in its constructor, the list of attribute names the visual-element subsystem
 * declares, and exposes it through IAttributeProvider.ProvidedAttributes. The names come from two
 * sources. The first is reflection over constant holder classes, which wraps the text value of
 * each qualifying static string field in a GenericAttribute. The second is a fixed list of literal
 * names added after the scans. The reflection helper takes an optional field-name prefix that
 * limits which fields it uses. Nothing adds to the list after construction, so the provided set
 * stays fixed for the provider's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.VisualElem
{
    [TypeGuid("{DBEA85BB-C041-42C0-A347-281AC4C24197}")]
	class VisualElemAttributeProvider : IAttributeProvider
	{


        /// <summary>
        /// Only the constructor and AddAttributes fill this list, in the order the scans and
        /// literals run. ProvidedAttributes hands it out as is.
        /// </summary>
        LList<IAttribute> _attributes = new LList<IAttribute>();

        public VisualElemAttributeProvider()
        {
            // Only public static fields are read here, so the internal constant
            // Attributes.UseDefaultToggleTapVariable is not picked up; the literal list below adds
            // that name. GetFields on the outer type also does not return fields of nested classes
            // such as NodeIdentificationAttributes.
            this.AddAttributes(typeof(PELTELOR.ElreVia.VisualElem.Attributes), BindingFlags.Public);
            this.AddAttributes(typeof(VisuElemMemberAttributes), BindingFlags.Public);
            this.AddAttributes(typeof(VisuElemMemberAttributes.FontAttributes), BindingFlags.Public);
            // For TreeBuilder, only non-public static string fields whose names begin with
            // ATTRIBUTE_ are used. Each attribute is named by the field's value, not by the
            // field's name.
            this.AddAttributes(typeof(PELTELOR.ElreVia.VisualElem.Table.TreeBuilder), BindingFlags.NonPublic, "ATTRIBUTE_");
            _attributes.Add(new GenericAttribute("ArrayIndex"));
            _attributes.Add(new GenericAttribute("ColumnAlignment"));
            _attributes.Add(new GenericAttribute("ColumnConfiguration"));
            _attributes.Add(new GenericAttribute("ColumnTextVar"));
            _attributes.Add(new GenericAttribute("ColumnType"));
            _attributes.Add(new GenericAttribute("RowCount"));
            _attributes.Add(new GenericAttribute("RowHeaderCells"));
            _attributes.Add(new GenericAttribute("RowHeaderColumn"));
            _attributes.Add(new GenericAttribute("RowHeaderLabels"));
            _attributes.Add(new GenericAttribute("TemplateSelectionNode"));
            _attributes.Add(new GenericAttribute("FirstCell"));
            _attributes.Add(new GenericAttribute("FirstRowIndex"));
            _attributes.Add(new GenericAttribute("SecondCell"));
            _attributes.Add(new GenericAttribute("ParentElement"));
            _attributes.Add(new GenericAttribute("AttachedInstanceType"));
            _attributes.Add(new GenericAttribute("AttachedInstanceVariable"));
            _attributes.Add(new GenericAttribute("ElementOrientation"));
            _attributes.Add(new GenericAttribute("VisibleIf"));
            _attributes.Add(new GenericAttribute("RebuildPropertiesOnChanges"));
            _attributes.Add(new GenericAttribute("ProvideDeleteButton"));
            _attributes.Add(new GenericAttribute("DragDropHandler"));
            _attributes.Add(new GenericAttribute("ProvideDeleteButton"));
            _attributes.Add(new GenericAttribute("Resolution"));
            _attributes.Add(new GenericAttribute("StaticElementHeight"));
            _attributes.Add(new GenericAttribute("StaticElementWidth"));
            _attributes.Add(new GenericAttribute("TwoDimensionalArray"));
            _attributes.Add(new GenericAttribute("OptionalComplexElementInitProvider"));
            _attributes.Add(new GenericAttribute("StaticElementAngle"));
            _attributes.Add(new GenericAttribute("StaticPolygonAngle"));
            _attributes.Add(new GenericAttribute("ExplicitOnlineHelpUrl"));
            _attributes.Add(new GenericAttribute("DefaultArraySize"));
            _attributes.Add(new GenericAttribute("Internal"));
            _attributes.Add(new GenericAttribute("NrClientEntries"));
            _attributes.Add(new GenericAttribute("NumberOfLmGuids"));
            _attributes.Add(new GenericAttribute("InitialValueProvider"));
            _attributes.Add(new GenericAttribute("CompactTimestamps"));
            _attributes.Add(new GenericAttribute("ShowCursor"));
            _attributes.Add(new GenericAttribute("VisuFbAnalyzeBoolVar"));
            _attributes.Add(new GenericAttribute("VisuFbAnalyzeParameter"));
            _attributes.Add(new GenericAttribute("StaticColors"));
            _attributes.Add(new GenericAttribute("StoreTypeNode"));
            _attributes.Add(new GenericAttribute("StyleOrOwnValue"));
            _attributes.Add(new GenericAttribute("UseInvalidTypeNodeIDrecursively"));
            // Adds initfromstyle1 to initfromstyle31 and visustyle_recommended1 to
            // visustyle_recommended31, interleaved, for 62 names in all. The upper bound is
            // exclusive, so no name ends in 32.
            for (int i = 1; i < 32; i++)
            {
                _attributes.Add(new GenericAttribute(String.Format("initfromstyle{0}", i)));
                _attributes.Add(new GenericAttribute(String.Format("visustyle_recommended{0}", i)));
            }
            // Only two required-style names are added, unlike the 31 numbered recommended ones
            // above.
            _attributes.Add(new GenericAttribute("visustyle_required1"));
            _attributes.Add(new GenericAttribute("visustyle_required2"));
            _attributes.Add(new GenericAttribute("DragDropTarget"));
            _attributes.Add(new GenericAttribute("DragDropTargetFormatString"));
            _attributes.Add(new GenericAttribute("AdditionalPlaceholder"));
            _attributes.Add(new GenericAttribute("ChecksumIdChildpVarNumber"));
            _attributes.Add(new GenericAttribute("ElementBehaviour"));
            _attributes.Add(new GenericAttribute("MinimumOfflinePaintBufferSize"));
            _attributes.Add(new GenericAttribute("Polygon"));
            _attributes.Add(new GenericAttribute("preventassignmentcheck"));
            _attributes.Add(new GenericAttribute("ScaleTypeScrollable"));
            _attributes.Add(new GenericAttribute("SelectedNode"));
            _attributes.Add(new GenericAttribute("StringSize"));
            _attributes.Add(new GenericAttribute("SubElementMember"));
            _attributes.Add(new GenericAttribute("UsesIEmbeddedVisualElement"));
            _attributes.Add(new GenericAttribute("VariableForConversion"));
            _attributes.Add(new GenericAttribute("VariableUsingConversion"));
            _attributes.Add(new GenericAttribute("additionalcheck1"));
            _attributes.Add(new GenericAttribute("EffectiveDynamicArrayCount"));
            _attributes.Add(new GenericAttribute("ElementStyleImage"));
            _attributes.Add(new GenericAttribute("HistogramType"));
            _attributes.Add(new GenericAttribute("ImageIdSuffixNode"));
            _attributes.Add(new GenericAttribute("VAR_IN_OUT_AS_POINTER"));
            _attributes.Add(new GenericAttribute("ValidArrayType"));
            _attributes.Add(new GenericAttribute("UpdateDataArray"));
            _attributes.Add(new GenericAttribute("UseOnlyVarAccess"));
            _attributes.Add(new GenericAttribute("PossibleOnlyVarAccess"));
            _attributes.Add(new GenericAttribute("NotUsableInIntegratedVisu"));
            _attributes.Add(new GenericAttribute("FontCheckForValue"));
            _attributes.Add(new GenericAttribute("UsedStyleFont"));
            _attributes.Add(new GenericAttribute("ClippingGroupBox"));
            _attributes.Add(new GenericAttribute("RefStandardInputDialogs"));
            _attributes.Add(new GenericAttribute("CheckSupportRealPaintCommands"));
            _attributes.Add(new GenericAttribute("AddChildByName"));
            _attributes.Add(new GenericAttribute("RealCoordinatesPaintFb"));
            _attributes.Add(new GenericAttribute("RealCoordinatesTapAwareFb"));
            _attributes.Add(new GenericAttribute("PossibleRealCoordinates"));
            _attributes.Add(new GenericAttribute("UseRealCoordinatesPaintFb"));
            _attributes.Add(new GenericAttribute("Textlistname"));
            _attributes.Add(new GenericAttribute("MoveComplete"));
            _attributes.Add(new GenericAttribute("ScaleOptic"));
            _attributes.Add(new GenericAttribute("AnalogClockType"));
            _attributes.Add(new GenericAttribute("TimeOfRuntimeSetting"));
            _attributes.Add(new GenericAttribute("CalendarType"));
            _attributes.Add(new GenericAttribute("CalendarScaleMode"));
            _attributes.Add(new GenericAttribute("DateTimePickerType"));
            _attributes.Add(new GenericAttribute("CalendarPlacingPosition"));
            _attributes.Add(new GenericAttribute("ImageId"));
            _attributes.Add(new GenericAttribute("RequiredFeature"));
            _attributes.Add(new GenericAttribute("UseDefaultToggleTapVariable"));
            _attributes.Add(new GenericAttribute("NoDefaultToggleTapVariable"));
            _attributes.Add(new GenericAttribute("VisuFbAnalyzeStringVar"));
            _attributes.Add(new GenericAttribute("ChecksumIdChildpVariable"));
        }
        /// <summary>
        /// Calls the overload with no prefix, which accepts every static string field of the given
        /// visibility.
        /// </summary>
        private void AddAttributes(Type type, BindingFlags eConstantVisibility)
        {
            this.AddAttributes(type, eConstantVisibility, null);
        }

        private void AddAttributes(Type type, BindingFlags eConstantVisibility, string stOptionalConstantPrefix)
        {
            // Static is always combined with the caller's visibility flag. With
            // BindingFlags.Public this yields public constants and static fields, and with
            // NonPublic it yields private and internal ones. Instance fields are never read.
            FieldInfo[] fields = type.GetFields( eConstantVisibility | BindingFlags.Static );
            foreach( FieldInfo field in fields )
            {
                // Fields of any other type are skipped, so non-string constants in a holder class
                // never become attributes.
                if( field.FieldType == typeof( string ) )
                {
                    string stFieldName = field.Name;
                    bool useField = false;
                    if( stOptionalConstantPrefix == null )
                    {
                        useField = true;
                    }
                    else
                    {
                        // With a prefix, a field is taken only when its name begins with that
                        // prefix. The prefix does not need stripping, because the attribute is
                        // built from the field's value.
                        useField = stFieldName.StartsWith( stOptionalConstantPrefix );
                    }
                    if( useField )
                    {
                        // Passing null as the target works because only static fields are
                        // enumerated. For a const field, this returns its literal value.
                        string stValue = field.GetValue( null ) as string;
                        // Debug.Assert runs only in debug builds, so in other builds the value is
                        // passed on without this check.
                        System.Diagnostics.Debug.Assert( stValue != null, string.Format( "Failed to get string value from {0}.{1}", type.Name, stFieldName ) );
                        _attributes.Add( new GenericAttribute( stValue ) );
                    }
                }
            }
        }

        #region interface IAttributeProvider ////////////////////////////////////////////////////
        /// <summary>
        /// Returns the list the constructor built; callers see it only as an
        /// IEnumerable&lt;IAttribute&gt; to enumerate.
        /// </summary>
        public IEnumerable<IAttribute> ProvidedAttributes
        {
            get { return _attributes; }
        }
        #endregion


    }
}
