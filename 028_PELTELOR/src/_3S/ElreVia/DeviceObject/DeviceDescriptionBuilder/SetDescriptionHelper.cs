/*
 * Adds at most one Description node to a builder. The string reference is cloned under the tag
 * Description with no parent, then placed through the builder's InsertChild. A second call throws
 * ApplicationException.
 */
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class SetDescriptionHelper : HelperBase,	IBuilderSetDescription
	{
		public SetDescriptionHelper( BuilderBase builder ) : base( builder ) 
		{
			this._xmlDescription = null;
		}

		#region fields

		private NodeBuilder _xmlDescription;

		#endregion

		#region methods
		#endregion

		#region properties
		#endregion

		#region IDescribable Members

		public void SetDescription(IBuilderStringRef description)
		{
			if ( this._xmlDescription == null )
			{
				this._xmlDescription = this._builder.AddStringRef( null, "Description", description );
				this._builder.InsertChild( this._xmlDescription );
			}
			else
			{
				throw new ApplicationException("Only one Description per Parameter is allowed");
			}
		}

		#endregion
	}
}
