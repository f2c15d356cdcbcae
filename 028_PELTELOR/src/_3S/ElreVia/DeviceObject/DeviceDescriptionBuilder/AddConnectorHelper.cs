/*
 * Adds connector nodes to a builder through the builder's InsertChild, so each one lands in the
 * owner's slot order. AddConnector forwards to AddConnector2, so both interfaces share one path
 * and get back the same ConnectorBuilder.
 */
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class AddConnectorHelper : HelperBase, IBuilderAddConnector2, IBuilderAddConnector
	{
        public AddConnectorHelper(BuilderBase builder)
            : base(builder)
        {
        }

		#region methods IBuilderAddConnector

        public IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderAdapter adapter)
		{
            return this.AddConnector2(nModuleType,stInterface, adapter);			
		}

		#endregion
	
		#region IBuilderAddConnector2 Members

		public IBuilderConnector2 AddConnector2(int nModuleType, string stInterface, IBuilderAdapter adapter)
		{
            ConnectorBuilder builder = new ConnectorBuilder(this._context, nModuleType, stInterface, adapter);
            NodeBuilder xmlElement = builder.Value;
            this._builder.InsertChild(xmlElement);   
			return builder;
		}

		#endregion
	}
}
