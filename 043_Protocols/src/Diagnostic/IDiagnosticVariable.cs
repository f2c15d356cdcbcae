using System.Collections.Generic;
using PELTELOR.ElreVia.VarDeclObject;

namespace Protocols.Diagnostic
{
	/// <summary>
	/// A source of diagnostic variables for the diagnostic variable lists of the project.
	/// </summary>
	public interface IDiagnosticVariable
	{
		IEnumerable<IVarDeclaration> GetSystemVariables();

		IEnumerable<IVarDeclaration> GetModuleVariables();
	}
}
