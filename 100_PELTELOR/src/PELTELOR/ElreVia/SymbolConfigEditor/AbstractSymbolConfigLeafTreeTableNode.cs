namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>A row without children below a POU: a variable of the POU's signature.</summary>
	internal abstract class AbstractSymbolConfigLeafTreeTableNode : AbstractSymbolConfigTreeTableNode
	{
		protected AbstractSymbolConfigLeafTreeTableNode(SymbolConfigPouTreeTableNode parent, string stName)
			: base(parent.Model, parent, stName)
		{
		}
	}
}
