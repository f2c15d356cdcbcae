using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.Diagnostic
{
	/// <summary>
	/// Keeps the diagnostic variable sources and writes their variables to the diagnostic variable
	/// lists of the primary project.
	/// </summary>
	public interface IStoreDiagnosticVariable
	{
		bool IsSeparateDiagnosticVariables { get; }

		void Add(IDiagnosticVariable diagnosticVariable);

		void NeedUpdate();

		void Update();

		string[] GetDiagnosticVariablesGvlNames();

		bool IsGvlDiagnosticVariable(IMetaObjectStub mos);

		void SetIsSeparateDiagnosticVariablesToProject(bool value);
	}
}
