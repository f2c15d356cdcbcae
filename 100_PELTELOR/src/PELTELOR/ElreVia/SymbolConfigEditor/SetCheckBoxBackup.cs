using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>The access of one variable before and after a change, for undo and redo.</summary>
	internal class SetCheckBoxBackup
	{
		internal SymbolConfigVariableTreeTableNode Node;
		internal SymbolAccess OldAccess;
		internal SymbolAccess NewAccess;
	}
}
