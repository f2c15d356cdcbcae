using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// Hands a declaration change on to the automatic refactoring when the user enabled it for that
	/// kind of change. The refactoring service offers no automatic variable refactoring, so each
	/// request stays unchecked and the declaration is edited directly.
	/// </summary>
	internal static class Refactoring
	{
		/// <summary>The option: adding or moving a variable goes through the refactoring.</summary>
		public static bool AutoAddRemoveVariableEnabled { get; set; }

		/// <summary>The option: renaming a variable goes through the refactoring.</summary>
		public static bool AutoRenameVariableEnabled { get; set; }

		public static AutomaticRefactoringQueryResult TryAdd(IAutoDeclareObject target, VarDeclaration declaration)
		{
			return AutomaticRefactoringQueryResult.WasNotChecked;
		}

		public static AutomaticRefactoringQueryResult TryRename(IAutoDeclareObject target, string stOldName, string stNewName)
		{
			return AutomaticRefactoringQueryResult.WasNotChecked;
		}

		public static AutomaticRefactoringQueryResult TryMove(Guid sourceObjectGuid, string stOldName, IAutoDeclareObject target, VarDeclaration declaration)
		{
			return AutomaticRefactoringQueryResult.WasNotChecked;
		}
	}
}
