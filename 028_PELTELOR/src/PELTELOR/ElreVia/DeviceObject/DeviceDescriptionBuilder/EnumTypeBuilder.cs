/*
 * Adds an EnumType node to the shared Types section and registers its name so other type builders
 * reject it. AddEnum then appends member nodes in call order, keeping each member identifier
 * unique within this one type.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using PELTELOR.ElreVia.DeviceRepository;


namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	class EnumTypeBuilder : BuilderBase, IBuilderEnumType
	{
		private LSortedList<string, object>		_memberNames;

		public EnumTypeBuilder(BuilderContext context, string stName, string stBaseType) : base(context)
		{
			// A missing or empty base type becomes "std:INT".
			if(stBaseType == null || stBaseType == "")
				stBaseType = "std:INT";
			// A null or empty name is rejected here, before the identifier check.
			if(stName == null || stName == "")
				throw new ArgumentNullException("stName");

			if(!_context.IsIdentifierSyntaxOk(stName, false, false, false))
				throw new System.ApplicationException("stName is not a correct IEC Identifier");
			if(_context.TypeNames.ContainsKey(stName))
				throw new System.ApplicationException("stName has to be unique according stTypeNamespace");

			stBaseType = _context.MakeTypeName(stBaseType);
			if(!_context.IsTypeSyntaxOk(stBaseType))
				throw new System.ApplicationException("stBaseType is not a correct Type");

			_xmlElement = new NodeBuilder("EnumType");
			_xmlElement.AddStringAttribute("name", stName);
			_xmlElement.AddStringAttribute("basetype", stBaseType);
			_context.Types.AppendChild(_xmlElement);
			_context.TypeNames.Add(stName, null);

			// Member names are tracked per enum type, so two different enum types may both hold a
			// member with the same name.
			_memberNames = new LSortedList<string, object>();
		}

		public IBuilderEnum AddEnum(string stIdentifier, IBuilderValueType valueType, IBuilderStringRef visibleName)
		{
			if(!_context.IsIdentifierSyntaxOk(stIdentifier, false, false, false))
				throw new System.ApplicationException("stIdentifier is not a correct IEC Identifier");
			// A repeated member identifier throws before any node is built, so the type is left
			// unchanged.
			if(_memberNames.ContainsKey(stIdentifier))
				throw new System.ApplicationException("stIdentifier has to be unique according te EnumType");

			EnumBuilder Enum = new EnumBuilder(_context, stIdentifier, valueType, visibleName);
			_xmlElement.AppendChild(Enum.Value);
			_memberNames.Add(stIdentifier, null);
			return Enum;
		}
	}
}
