/*
 * Builds one Enum member node holding an identifier, a Value taken from a ValueTypeBuilder, a
 * VisibleName reference and an optional description.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	class EnumBuilder : BuilderBase, IBuilderEnum
	{
		private SetDescriptionHelper _setDescriptionHelper;

		public EnumBuilder(BuilderContext context, string stIdentifier, IBuilderValueType valueType, IBuilderStringRef visibleName) : base(context)
		{
			if(!_context.IsIdentifierSyntaxOk(stIdentifier, false, false, false))
				throw new System.ApplicationException("stIdentifier is not a correct IEC Identifier");
			
			_xmlElement = new NodeBuilder("Enum");
			_xmlElement.AddStringAttribute("identifier", stIdentifier);
			ValueTypeBuilder vtb = (ValueTypeBuilder)valueType;
			// The value node is copied under the name Value, and the source builder is then
			// locked, so later changes to it throw instead of diverging from the copy.
			NodeBuilder xmlValue = vtb.Value.CloneNode("Value");
			vtb.SetLock();
			_xmlElement.AppendChild(xmlValue);

			// The VisibleName reference is appended straight under the Enum node, after the Value.
			AddStringRef(_xmlElement, "VisibleName", visibleName);
			_setDescriptionHelper = new SetDescriptionHelper(this);
		}

		#region IBuilderEnum Members

		public void SetDescription(IBuilderStringRef description)
		{
			_setDescriptionHelper.SetDescription(description);
		}
		#endregion
	}
}
