/*
 * Adds a BitfieldType node with a name and base type to the shared Types section of the device
 * description, after checking both through the context. It records the name so later type builders
 * reject a duplicate. Components are added through an AddComponentHelper bound to this builder.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	class BitfieldTypeBuilder : BuilderBase, IBuilderBitfieldType
	{
		private AddComponentHelper	_addComponentHelper;

		public BitfieldTypeBuilder(BuilderContext context, string stName, string stBaseType) : base(context)
		{
			if(!_context.IsIdentifierSyntaxOk(stName, false, false, false))
				throw new System.ApplicationException("stName is not a correct IEC Identifier");

			if(_context.TypeNames.ContainsKey(stName))
				throw new System.ApplicationException("stName has to be unique according stTypeNamespace");

			// A bare base type such as "WORD" becomes "localTypes:WORD" under the default
			// namespace and is then checked as a local identifier, while "std:WORD" is kept as
			// given.
			stBaseType = _context.MakeTypeName(stBaseType);
			if(!_context.IsTypeSyntaxOk(stBaseType))
				throw new System.ApplicationException("stBaseType is not a correct Type");

			_xmlElement = new NodeBuilder("BitfieldType");
			_xmlElement.AddStringAttribute("name", stName);
			_xmlElement.AddStringAttribute("basetype", stBaseType);
			_context.Types.AppendChild(_xmlElement);
			_context.TypeNames.Add(stName, null);

			_addComponentHelper = new AddComponentHelper(this);
		}

		public IBuilderComponent AddComponent(string stIdentifier, string stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName)
		{
			return _addComponentHelper.AddComponent(stIdentifier, stType, defaultValue, visibleName);
		}
	}
}
