/*
 * Adds named components under a builder's element and rejects an identifier already used through
 * this helper. Each component node is appended straight to the element captured when the helper
 * was made. It is not routed through the builder's slot-ordered InsertChild.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class AddComponentHelper : HelperBase, IBuilderAddComponent
	{
		public AddComponentHelper( BuilderBase builder ) : base( builder ) 
		{
            this._memberNames = new LSortedList<string, object>();
		}

		#region fields
        LSortedList<string, object> _memberNames;

        #endregion

		#region methods IBuilderAddComponent Members

        public IBuilderComponent AddComponent(string stIdentifier, string stType, IBuilderValueType defaultValue, IBuilderStringRef visibleName)
		{
            // Identifiers are tracked per helper instance, with the list used only as a set whose
            // values stay null.
            if (this._memberNames.ContainsKey(stIdentifier) == true)
            {
                throw new ApplicationException("stIdentifier has to be unique according theother components");
            }

            ComponentBuilder builder = new ComponentBuilder(this._context, stIdentifier, stType, defaultValue, visibleName);
			this._xmlElement.AppendChild( builder.Value );
            this._memberNames.Add(stIdentifier, null);
			return builder;
		}

		#endregion
	}

}
