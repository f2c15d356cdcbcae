/*
 * Registers six string attributes for the CFC editor through IAttributeProvider. Four of them are
 * parameter-scoped and describe a parameter's category, unit, minimum and maximum. The other two
 * are method-scoped and give the presentation order of input and output pins. The attribute
 * objects are static and shared across instances, while each provider fills its own list in the
 * constructor.
 */
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCEditor
{
	[TypeGuid("{68EF1932-F622-4FFD-B910-C933459E3B76}")]
	class CFCEditorAttributeProvider : IAttributeProvider
	{
		#region Public

		public CFCEditorAttributeProvider()
		{
			_attributes.Add(ATTRIBUTE_PARAMETER_CATEGORY);
			_attributes.Add(ATTRIBUTE_PARAMETER_UNIT);
			_attributes.Add(ATTRIBUTE_PARAMETER_MIN);
			_attributes.Add(ATTRIBUTE_PARAMETER_MAX);

			_attributes.Add(ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS);
			_attributes.Add(ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS);
		}

		#endregion

		#region IAttributeProvider

		/// <summary>
		/// Returns the internal list itself, in the order it was filled in the constructor.
		/// </summary>
		public IEnumerable<IAttribute> ProvidedAttributes
		{
			get { return _attributes; }
		}

		#endregion

		#region Variables
		private LList<IAttribute> _attributes = new LList<IAttribute>();
		#endregion

		#region Attributes
		/// <summary>
		/// The first constructor argument is the attribute key as written in source. The scope
		/// argument limits where the attribute applies.
		/// </summary>
		public static readonly CheckedStringAttribute ATTRIBUTE_PARAMETER_CATEGORY = new CheckedStringAttribute("parameterCategory", Strings.ParameterCategoryDescription, null, PELTELOR.ElreVia.Core.LanguageModel.AttributeScope.Parameter);
		public static readonly CheckedStringAttribute ATTRIBUTE_PARAMETER_UNIT = new CheckedStringAttribute("parameterUnit", Strings.ParameterUnitDescription, null, PELTELOR.ElreVia.Core.LanguageModel.AttributeScope.Parameter);
		public static readonly CheckedStringAttribute ATTRIBUTE_PARAMETER_MIN = new CheckedStringAttribute("parameterMinValue", Strings.ParameterMinDescription, null, PELTELOR.ElreVia.Core.LanguageModel.AttributeScope.Parameter);
		public static readonly CheckedStringAttribute ATTRIBUTE_PARAMETER_MAX = new CheckedStringAttribute("parameterMaxValue", Strings.ParameterMaxDescription, null, PELTELOR.ElreVia.Core.LanguageModel.AttributeScope.Parameter);
		
		/// <summary>
		/// These two are scoped to methods, not parameters, so they attach to the block declaration
		/// as a whole.
		/// </summary>
		public static readonly CheckedStringAttribute ATTRIBUTE_PIN_PRESENTATION_ORDER_INPUTS = new CheckedStringAttribute("pin_presentation_order_inputs", Strings.AttributePinPresentationOrderInputs_Description, null, PELTELOR.ElreVia.Core.LanguageModel.AttributeScope.Method);
		public static readonly CheckedStringAttribute ATTRIBUTE_PIN_PRESENTATION_ORDER_OUTPUTS = new CheckedStringAttribute("pin_presentation_order_outputs", Strings.AttributePinPresentationOrderOutputs_Description, null, PELTELOR.ElreVia.Core.LanguageModel.AttributeScope.Method);
		

		#endregion
	}
}
