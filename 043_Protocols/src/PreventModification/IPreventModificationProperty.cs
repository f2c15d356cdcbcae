using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.PreventModification
{
	/// <summary>
	/// Property of an object that names the changes prevented on it.
	/// </summary>
	public interface IPreventModificationProperty : IObjectProperty
	{
		ModificationOption ModificationOption { get; }
	}
}
