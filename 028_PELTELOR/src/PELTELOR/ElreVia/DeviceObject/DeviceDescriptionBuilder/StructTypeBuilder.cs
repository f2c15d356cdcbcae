/*
 * Adds a StructType node to the shared Types section under a checked, unique name. Components are
 * then appended through an AddComponentHelper bound to this builder.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	class StructTypeBuilder : BuilderBase, IBuilderStructType
	{
		private AddComponentHelper	_addComponentHelper;

		public StructTypeBuilder(BuilderContext context, string stName) : base(context)
		{
			if(!_context.IsIdentifierSyntaxOk(stName, false, false, false))
				throw new System.ApplicationException("stName is not a correct IEC Identifier");

			// The name shares one set with bitfield and enum types, so a struct cannot reuse any
			// of their names.
			if(_context.TypeNames.ContainsKey(stName))
				throw new System.ApplicationException("stName has to be unique according stTypeNamespace");

			_xmlElement = new NodeBuilder("StructType");
			_xmlElement.AddStringAttribute("name", stName);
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
