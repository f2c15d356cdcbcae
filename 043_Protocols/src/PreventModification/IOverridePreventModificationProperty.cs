using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.PreventModification
{
	/// <summary>
	/// Changes the prevented changes that an object's property names, for the objects it matches.
	/// </summary>
	public interface IOverridePreventModificationProperty
	{
		bool IsMatch(IMetaObjectStub mos);

		ModificationOption Override(ModificationOption options);
	}
}
