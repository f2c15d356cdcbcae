/*
 * Keeps an action association's qualifier as a mandatory attribute of the element. For the input
 * assistant it offers qualifier choices for the qualifier attribute and action choices for the
 * name. For any other attribute it falls back to the base class.
 */
using System;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// An action associated with a step: the action's name and its qualifier.
	/// </summary>
	[Serializable]
	public class SFCActionAssociation : SFCElement, ISFCActionAssociation
	{
		public ISFCAttribute Qualifier
		{
			get { return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_QUALIFIER); }
		}

		public override string VariableName
		{
			get { return Common.GetIdentifier(Name); }
		}

		public override void Accept(ISFCElementVisitor sfcvisitor)
		{
			// Double dispatch: the visitor's action-association method runs with this element.
			sfcvisitor.VisitActionAssociation(this);
		}

		public override IInputAssistantCategory[] GetInputAssistantCategories(Guid guidAttribute)
		{
			if (guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_QUALIFIER)
				return INPUT_ASSISTANT_CATEGORIES_QUALIFIERS;
			if (guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_NAME)
				return INPUT_ASSISTANT_CATEGORIES_ACTIONS;
			return base.GetInputAssistantCategories(guidAttribute);
		}
	}
}
