using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Builds the XML for a value, either one Default text or a list of named Element children, and
	/// becomes read-only once locked by the node that takes it. ElementValue creates those children
	/// and sets their access attributes.
	/// </summary>
	class ValueTypeBuilder : LockAbleBuilderBase, IBuilderValueType2
	{
		private string	_stType;
		/// <summary>
		/// The two flags make a default text and element children mutually exclusive: once either
		/// is set, the other kind of call throws.
		/// </summary>
		private bool	_bDefault = false;
		private bool	_bElement = false;

		public ValueTypeBuilder(BuilderContext context, string stType) : base(context)
		{
			// A valuetype must be set also there is no value, because the <element> can be inserted
			if(!_context.IsTypeSyntaxOk(stType))
				throw new System.ApplicationException("stType is not a correct Type");

			// The type is kept only in this field after the check; the nodes built below do not
			// record it.
			_stType = stType;
			// The value starts as an empty Default node, so owners always have a node to append
			// even when no value is set.
			_xmlElement = new NodeBuilder("Default");
		}

		#region IBuilderValueType Members

		public void SetDefaultValue(string stValue)
		{
			if(_bElement)
				throw new System.ApplicationException("This IBuilderValueType is already set by AddElementValue");
			if(_bLock)
				throw new System.ApplicationException("This IBuilderValueType is not allowed to change");
			// Null or empty values are ignored, and so is a second call: SetDefaultValue("5")
			// followed by SetDefaultValue("6") keeps "5".
			if(stValue != null && stValue != "" && _bDefault == false)
			{
				// The node is replaced rather than changed, so an owner that took the earlier node
				// keeps that one; owners lock the builder right after taking it.
				_xmlElement = new NodeBuilder("Default", stValue);
				_bDefault = true;
			}
		}

		/// <summary>
		/// Both public overloads forward to the explicit IBuilderValueType2 versions and drop the
		/// returned element.
		/// </summary>
		public void AddElementValue(string stName, string stValue)
		{
			((IBuilderValueType2)this).AddElementValue(stName, stValue);
		}
		public void AddElementValue(string stName, IBuilderValueType valueType)
		{
			((IBuilderValueType2)this).AddElementValue(stName, valueType);
		}
		#endregion

		#region IBuilderValueType2 Members
		IBuilderElementValue IBuilderValueType2.AddElementValue(string stName, string stValue)
		{
			if(_bDefault)
				throw new System.ApplicationException("This IBuilderValueType is already set by SetDefaultValue");
			if(_bLock)
				throw new System.ApplicationException("This IBuilderValueType is not allowed to change");

			ElementValue element = ElementValue.CreateElementValue(this, stName, stValue);
			if(element != null)
				_bElement = true;
			return element;
		}
		
		IBuilderElementValue IBuilderValueType2.AddElementValue(string stName, IBuilderValueType valueType)
		{
			if(_bDefault)
				throw new System.ApplicationException("This IBuilderValueType is already set by SetDefaultValue");
			if(_bLock)
				throw new System.ApplicationException("This IBuilderValueType is not allowed to change");

			ElementValue element = ElementValue.CreateElementValue(this, stName, valueType);
			if(element != null)
				_bElement = true;
			return element;
		}
		#endregion
	}

	#region class ElementValue
	/// <summary>
	/// Wraps one Element child appended to a value's node and lets the caller set its access
	/// attributes.
	/// </summary>
	class ElementValue : IBuilderElementValue             
	{
		private NodeBuilder _xmlElement;

		/// <summary>
		/// The name is checked first; an empty name or null valueType appends nothing and returns
		/// null.
		/// </summary>
		public static ElementValue CreateElementValue(ValueTypeBuilder valueBuilder, string stName, IBuilderValueType valueType)
		{
			ElementValue element = new ElementValue();
			if(!valueBuilder.Context.IsIdentifierSyntaxOk(stName, false, false, false))
				throw new System.ApplicationException("stName is not a correct IEC Identifier");
			
			if(stName != null && stName != "" && valueType != null)
			{
				// Insert Value
				ValueTypeBuilder vtb = (ValueTypeBuilder)valueType;
				// The source value's node is copied under the name Element, and the source is then
				// locked so later changes to it throw.
				element._xmlElement = vtb.Value.CloneNode("Element");
				vtb.SetLock();
				element._xmlElement.AddStringAttribute("name", stName);
				// The element is appended to the owner's current node, so a later Default
				// replacement would not carry it; the mutual-exclusion flags prevent that.
				valueBuilder.Value.AppendChild(element._xmlElement);
			}
			
			return element._xmlElement != null ? element : null;
		}

		public static ElementValue CreateElementValue(ValueTypeBuilder valueBuilder, string stName, string stValue)
		{
			ElementValue element = new ElementValue();
			if(!valueBuilder.Context.IsIdentifierSyntaxOk(stName, false, false, false))
				throw new System.ApplicationException("stName is not a correct IEC Identifier");

			// An empty value appends nothing, and no element is returned.
			if(stName != null && stName != "" && stValue != null && stValue != "")
			{
				// Insert Value
				element._xmlElement = new NodeBuilder("Element", stValue);
				element._xmlElement.AddStringAttribute("name", stName);
				valueBuilder.Value.AppendChild(element._xmlElement);
			}

			// Null tells the caller that nothing was appended, which leaves the owner's _bElement
			// flag unset.
			return element._xmlElement != null ? element : null;
		}
		#region IBuilderElementValue Members

		public void SetAttributeOnlineAccess(AccessRight onlineAccess)
		{
			if(_xmlElement.GetAttribute("onlineaccess") == null)
			{
				// The "readwrite" default remains for unlisted enum values, and the attribute can
				// be set only once per element.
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
	#endregion
}
