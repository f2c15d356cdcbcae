/*
 * Gives a builder at most one Unit node, cloned from the string reference with no parent and then
 * placed through the builder's InsertChild so it follows the builder's slot order. A second call
 * throws ApplicationException.
 */
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class SetUnitHelper : HelperBase, IBuilderSetUnit
	{
		public SetUnitHelper( BuilderBase builder ) : base( builder ) 
		{
			this._xmlUnit = null;
        }

		#region fields

		private NodeBuilder _xmlUnit;

		#endregion

		#region methods
		#endregion

		#region properties
		#endregion

		#region IBuilderUnit Members

		public void SetUnit(IBuilderStringRef unit)
		{
            if (this._xmlUnit == null)
            {
                this._xmlUnit = this._builder.AddStringRef(null, "Unit", unit);
                this._builder.InsertChild(this._xmlUnit);
            }
            else
            {
                throw new ApplicationException("Only one Unit is allowed");
            }
		}

		#endregion
	}
}
