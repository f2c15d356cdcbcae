namespace Protocols.Verifiers
{
	/// <summary>
	/// A variable that a protocol device reads from the application.
	/// </summary>
	public class OriginVariable
	{
	}
}
