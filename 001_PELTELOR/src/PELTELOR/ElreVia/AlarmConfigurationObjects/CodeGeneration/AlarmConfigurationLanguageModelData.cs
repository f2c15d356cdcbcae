/*
 * Holds the GUIDs that identify the elements generated for an alarm configuration's language
 * model: a function block instance, its FB_Init, FB_Exit and FB_Reinit methods, GetStorage and
 * HasStorage methods, a GVL, and the AlarmgroupID, AlarmgroupInternalID and AlarmclassInternalID
 * enums. Each field receives Guid.NewGuid() when an instance is constructed and is exposed only
 * through a read-only property. Each field also carries a serialization key and the storage
 * version it belongs to. Fields with a storage version of 3.5.1 or later are additionally marked
 * StorageIgnorable.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	[TypeGuid("{9629E84E-106C-4356-9207-C214A88A8615}")]
	[StorageVersion("3.4.3.0")]
    internal sealed class AlarmConfigurationLanguageModelData : GenericObject2
    {
        [DefaultSerialization("FbInstanceGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _fbInstanceGuid = Guid.NewGuid();
		internal Guid FbInstanceGuid
		{
			get
			{
				return _fbInstanceGuid;
			}
		}

        [DefaultSerialization("FB_InitGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodFB_InitGuid = Guid.NewGuid();
		internal Guid MethodFB_InitGuid
		{
			get
			{
				return _methodFB_InitGuid;
			}
		}

        /// <summary>
        /// Serialized under the key FB_ExitGuid and read through MethodFB_ExitGuid further down.
        /// </summary>
        [DefaultSerialization("FB_ExitGuid")]
        [StorageVersion("3.5.6.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodFB_ExitGuid = Guid.NewGuid();
		/// <summary>
		/// Returns the FB_Reinit field declared after this property, not the FB_Exit field above
		/// it.
		/// </summary>
		internal Guid MethodFB_ReinitGuid
		{
			get
			{
				return _methodFB_ReinitGuid;
			}
		}

        [DefaultSerialization("FB_ReinitGuid")]
        [StorageVersion("3.5.6.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodFB_ReinitGuid = Guid.NewGuid();
		internal Guid MethodFB_ExitGuid
		{
			get
			{
				return _methodFB_ExitGuid;
			}
		}

		[DefaultSerialization("GetStorageGuid")]
		[StorageVersion("3.4.4.0")]
		[DefaultDuplication(DuplicationMethod.ObjectCreation)]
		private Guid _methodGetStorageGuid = Guid.NewGuid();
		internal Guid MethodGetStorageGuid
		{
            get
            {
                return _methodGetStorageGuid;
            }
		}

        [DefaultSerialization("HasStorageGuid")]
        [StorageVersion("3.5.1.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _methodHasStorageGuid = Guid.NewGuid();
		internal Guid MethodHasStorageGuid
		{
            get
            {
                return _methodHasStorageGuid;
            }
        }

        [DefaultSerialization("GVLGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _gvlGuid = Guid.NewGuid();
		internal Guid GVLGuid
		{
			get
			{
				return _gvlGuid;
			}
		}

		[DefaultSerialization("AlarmgroupIDEnumGuid")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.ObjectCreation)]
		private Guid _alarmgroupIDEnumGuid = Guid.NewGuid();
		internal Guid AlarmgroupIDEnumGuid
		{
			get
			{
				return _alarmgroupIDEnumGuid;
			}
		}

        [DefaultSerialization("AlarmgroupInternalIDEnumGuid")]
        [StorageVersion("3.5.3.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _alarmgroupInternalIDEnumGuid = Guid.NewGuid();
        internal Guid AlarmgroupInternalIDEnumGuid
        {
            get
            {
                return _alarmgroupInternalIDEnumGuid;
            }
        }

        [DefaultSerialization("AlarmclassInternalIDEnumGuid")]
        [StorageVersion("3.5.3.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.ObjectCreation)]
        private Guid _alarmclassInternalIDEnumGuid = Guid.NewGuid();
        internal Guid AlarmclassInternalIDEnumGuid
        {
            get
            {
                return _alarmclassInternalIDEnumGuid;
            }
        }
    }
}
