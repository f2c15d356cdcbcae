/*
 * Builds one Component element for a struct or bitfield type. It checks the identifier and type,
 * embeds a default value and adds a VisibleName string reference, then hands description, unit,
 * filter flags and custom types to helpers that share this builder. The access setters write an
 * onlineaccess or offlineaccess attribute at most once each.
 */
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	class ComponentBuilder : BuilderBase, IBuilderComponent2
	{
		/// <summary>
		/// Names of the child elements this builder can hold, handed to the base constructor along
		/// with the context.
		/// </summary>
		private static string[]			s_childNames = {"VisibleName", "Unit", "Description", "FilterFlags", "Custom"};

		private SetFilterHelper			_setFilterHelper;
		private SetUnitHelper			_setUnitHelper;
		private SetDescriptionHelper	_setDescriptionHelper;
		private CustomTypeHelper		_customTypeHelper;

		public ComponentBuilder(BuilderContext context, string stIdentifier, string stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName) : base(context, s_childNames)
		{
			if (!_context.IsIdentifierSyntaxOk(stIdentifier, false, false, false))
				throw new System.ApplicationException("stIdentifier is not a correct IEC Identifier");

			// The type is normalized before the check and written normalized into the type
			// attribute, so "INT" appears as "localTypes:INT".
			stType = _context.MakeTypeName(stType);
			if(!_context.IsTypeSyntaxOk(stType))
				throw new System.ApplicationException("stBaseType is not a correct Type");

			// With no default given, an empty Default node is built for the component's type.
			if (defaultValue == null)
				defaultValue = new ValueTypeBuilder(_context, stType);
			
			//Build Component
			_xmlElement = new NodeBuilder("Component");
			_xmlElement.AddStringAttribute("identifier", stIdentifier);
			_xmlElement.AddStringAttribute("type", stType);

			// The cast accepts only a ValueTypeBuilder. Its current node is appended without
			// cloning and then locked, so later SetDefaultValue or AddElementValue calls on it
			// throw instead of changing the component.
			ValueTypeBuilder vtb = (ValueTypeBuilder)defaultValue;
			_xmlElement.AppendChild(vtb.Value);
			vtb.SetLock();

			// VisibleName
			NodeBuilder xmlName = AddStringRef(null, "VisibleName", visibleName);
			// VisibleName goes through InsertChild rather than being appended after the default
			// value.
			InsertChild(xmlName);

			_setFilterHelper = new SetFilterHelper(this);
			_setUnitHelper = new SetUnitHelper(this);
			_setDescriptionHelper = new SetDescriptionHelper(this);
			_customTypeHelper = new CustomTypeHelper(this);
		}

		#region IBuilderComponent2 Members
		public void SetDescription(IBuilderStringRef description)
		{
			_setDescriptionHelper.SetDescription(description);
		}

		public void SetUnit(IBuilderStringRef unit)
		{
			_setUnitHelper.SetUnit(unit);
		}

		public void SetFilter(string stFilterList)
		{
			_setFilterHelper.SetFilter(stFilterList);
		}

		public void AddCustomType(System.Xml.XmlElement xmlCustomType)
		{
			_customTypeHelper.AddCustomType(xmlCustomType);
		}
		public void AddCustomType(string stCustomType)
		{
			_customTypeHelper.AddCustomType(stCustomType);
		}
		#endregion
		
		#region IBuilderComponent Members

		public void SetAttributeOnlineAccess(AccessRight onlineAccess)
		{
			if(_xmlElement.GetAttribute("onlineaccess") == null)
			{
				// The "readwrite" default remains for any enum value outside the four listed
				// cases.
				string stAccessRight = "readwrite";
				switch (onlineAccess)
				{
					case AccessRight.Readwrite : stAccessRight = "readwrite"; break;
					case AccessRight.Read : stAccessRight = "read"; break;
					case AccessRight.Write : stAccessRight = "write"; break;
					case AccessRight.None : stAccessRight = "none"; break;
				}
				_xmlElement.AddStringAttribute("onlineaccess", stAccessRight);
			}
			else
				throw new System.ApplicationException("Only one onlineaccess Attribute per Parameter is allowed");
		}
		public void SetAttributeOfflineAccess(AccessRight offlineAccess)
		{
			if(_xmlElement.GetAttribute("offlineaccess") == null)
			{
				// Follows the same rules as the online setter: "readwrite" for unlisted values,
				// and an exception on a second call.
				string stAccessRight = "readwrite";
				switch (offlineAccess)
				{
					case AccessRight.Readwrite : stAccessRight = "readwrite"; break;
					case AccessRight.Read : stAccessRight = "read"; break;
					case AccessRight.Write : stAccessRight = "write"; break;
					case AccessRight.None : stAccessRight = "none"; break;
				}
				_xmlElement.AddStringAttribute("offlineaccess", stAccessRight);
			}
			else
				throw new System.ApplicationException("Only one offlineaccess Attribute per Parameter is allowed");
		}
		#endregion
	}
}
