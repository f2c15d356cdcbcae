/*
 * Collects custom type content under one Custom node per helper, created by the first call of
 * either overload and placed through the builder's InsertChild. The XmlElement overload wraps the
 * given element in a node of the same name. The string overload adds nothing for null or empty
 * input, but it still creates the Custom node.
 */
using System.Xml;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class CustomTypeHelper : HelperBase, IBuilderAddCustomType
	{
		public CustomTypeHelper( BuilderBase builder ) : base( builder ) 
		{
		    this._xmlCustom = null;
        }

		#region fields

        private NodeBuilder _xmlCustom;

		#endregion

		#region methods

        public void AddCustomType(XmlElement xmlCustomType)
        {
            if (this._xmlCustom == null)
            {
                this._xmlCustom = new NodeBuilder("Custom");
                this._builder.InsertChild(this._xmlCustom);
            }
   
            NodeBuilder xmlElement = new NodeBuilder(xmlCustomType.Name,xmlCustomType);
            this._xmlCustom.AppendChild(xmlElement);
        }

        public void AddCustomType(string stCustomType)
        {
            if (this._xmlCustom == null)
            {
                this._xmlCustom = new NodeBuilder("Custom");
                this._builder.InsertChild(this._xmlCustom);
            }

            if (stCustomType != null && stCustomType != string.Empty)
            {
                this._xmlCustom.AppendChild(stCustomType);
            }
        }
		#endregion

		#region properties
		#endregion
	}
}
