using System;
using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.PreventModification
{
	/// <summary>
	/// Prevents changes of project objects: by object type, by rule, or by the object's property.
	/// </summary>
	public interface IPreventObjectModification
	{
		void Add(Type type, ModificationOption modificationOption = ModificationOption.Modify | ModificationOption.Rename | ModificationOption.Remove, Predicate<IMetaObjectStub> predicate = null);

		void Add(Func<IMetaObjectStub, ModificationOption> preventModification);

		void SuspendAll();

		void ResumeAll();

		void Suspend(Guid objectGuid);

		void Resume(Guid objectGuid);

		void ResetAllProtections();

		ModificationOption GetModificationOption(int projectHandle, Guid objectGuid);

		IPreventModificationProperty CreateModificationProperty(ModificationOption options);
	}
}
