namespace Protocols.PreventModification
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Property of an object that names the changes prevented on it; it is stored with the object.
    /// </summary>
    [TypeGuid("{3704a9bc-a10a-45e7-af51-50cc41010610}")]
    [StorageVersion("3.5.0.0")]
    public class PreventModificationProperty : GenericObject2, IPreventModificationProperty
    {
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("ModificationOption")]
        [StorageVersion("3.5.0.0")]
        private ModificationOption _modificationOption;

        public PreventModificationProperty()
        {
        }

        public PreventModificationProperty(ModificationOption options)
        {
            _modificationOption = options;
        }

        public ModificationOption ModificationOption
        {
            get { return _modificationOption; }
        }
    }
}
