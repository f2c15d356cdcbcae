/*
 * Persistent tag that records the Guid of the object it belongs to, under the stored name
 * OwnerGuid.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    ///GUID: 47CD0D52-F43C-4BB2-96DF-1C4FA267BE97
    /// </summary>
    [TypeGuid("{47CD0D52-F43C-4BB2-96DF-1C4FA267BE97}")]
    [StorageVersion("3.5.2.0")]
    public class UserManagementTag : IUserManagementTag
    {
        /// <summary>
        /// The storage attributes sit on the private field, so the field, not the OwnerGuid
        /// property, is what gets saved and copied deeply.
        /// </summary>
        [DefaultSerialization("OwnerGuid")]
        [StorageVersion("3.5.2.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private Guid _ownerGuid;

        /// <summary>
        /// Leaves the owner as Guid.Empty until it is set.
        /// </summary>
        public UserManagementTag() { }

        public UserManagementTag(Guid Owner)
        {
            _ownerGuid = Owner;
        }           

        public Guid OwnerGuid
        {
            get { return _ownerGuid; }
            set { _ownerGuid = value; }
        }       
    }
}
