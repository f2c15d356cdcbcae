namespace Protocols.Diagnostic
{
	/// <summary>
	/// Tells whether the diagnostic variable lists are installed in a project.
	/// </summary>
	public interface IDiagnosticVariableSettings
	{
		bool IsSupported { get; }

		bool IsMatch(int projectHandle);
	}
}
