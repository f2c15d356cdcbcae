/*
 * Groups the string values that visual-element attributes can carry into nested abstract holders:
 * assign destinations, editor types, boolean text and element types. Every member is a public
 * const string, so callers compare attribute text against these values and never need an instance.
 * The abstract classes with protected constructors can only be derived from, not created.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem
{
	public abstract class AttributeValues
	{
        #region AssignDestination
		/// <summary>
		/// Update is the value that AttributeSetConverter substitutes when it rewrites an Animation
		/// attribute into an Assigndestination attribute.
		/// </summary>
		public abstract class AssignDestination
		{
			public const string Init   = "Init";
			public const string Update = "Update";
			
			protected AssignDestination(){}
		}
		#endregion

        #region EditorType
	    public abstract class EditorType
	    {
            public const string Font = "Font";
	        public const string Color = "Color";
            public const string Visualization = "Visualization";
            public const string Input = "Input";
			public const string DynamicTextList			= "DynamicTextList";
			public const string Image					= "Image";
			public const string ImageWithDefaultValue	= "ImageWithDefaultValue";
			public const string MultiLineString			= "MultiLineString";
			public const string Trace					= "Trace";
			public const string Trace2					= "Trace2";
			public const string TraceAppearance			= "TraceAppearance";
			public const string Time					= "Time";
			public const string AttachedElementInstance = "AttachedElementInstance";
			public const string DataArray				= "DataArray";
			public const string MultiSelectionDialog	= "MultiSelectionDialog;";
			public const string ActiveX					= "ActiveX";
			public const string GradientColor			= "GradientColor";
			public const string Application				= "Application";
			public const string Application2			= "Application2";
			public const string DataSource				= "DataSource";
			public const string TrendRecording			= "TrendRecording";
			public const string TrendRecording2			= "TrendRecording2";
			public const string IntValueRange			= "IntValueRange";
			public const string DynamicImageList        = "DynamicImageList";
			public const string StyleOrOwnValue			= "StyleOrOwnValue";
			/// <summary>
			/// The stored text is "Transparency", not the field name, so code that matches
			/// attribute text must use this value.
			/// </summary>
			public const string TransparencyEditor		= "Transparency";
			public const string DateTimeFormat			= "DateTimeFormat";

			protected EditorType(){}
	    }
		#endregion

        #region Boolean
		public abstract class Boolean
		{
			/// <summary>
			/// DefaultValueAttributes stores True as the default for the editable and visible
			/// attributes, and it also returns True for names it does not know.
			/// </summary>
			public const string True  = "True";
			public const string False = "False";
			
			protected Boolean(){}
		}
		#endregion

        #region ElementType
		public abstract class ElementType
		{
			// imported from "VisualElemProvider.IDFactory"
			public const string RectangleType = "RectangleType";
			public const string FrameType	  = "FrameType";
			public const string PieType		  = "PieType";
			protected ElementType(){}
		}
		#endregion

		protected AttributeValues(){}
	}
}
