/*
 * Gives a builder at most one FilterFlags node, holding stFilterList as its text and inserted
 * through the builder's InsertChild. When the builder uses slots, FilterFlags must be one of its
 * slot names. A second call throws ApplicationException.
 */
using System;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class SetFilterHelper : HelperBase, IBuilderSetFilter
	{
		public SetFilterHelper( BuilderBase builder ) : base( builder ) 
		{
			this._xmlFilter = null;
        }

		#region fields

		private NodeBuilder _xmlFilter;

		#endregion

		#region methods
		#endregion

		#region properties
		#endregion

		#region IBuilderFilter Members

        public void SetFilter(string stFilterList)
        {
            if (this._xmlFilter == null)
            {
                this._xmlFilter = new NodeBuilder("FilterFlags", stFilterList);
                this._builder.InsertChild(this._xmlFilter);
            }
            else
            {
                throw new ApplicationException("Only one Filter is allowed");
            }
        }

        #endregion
    }
}
