/*
 * Holds the GUIDs that identify the generated alarm class function block instance and its methods,
 * and exposes them read-only to code generation. Each GUID gets a new value from its field
 * initialiser when the object is built. Each is then persisted under the key named in its
 * DefaultSerialization attribute. Every field is marked DuplicationMethod.New for duplication.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	[TypeGuid("{88C58489-27F3-4716-8D69-2E873ECB2A7C}")]
	[StorageVersion("3.4.3.0")]
	sealed class AlarmClassLanguageModelData : GenericObject2
	{
		#region constructor
		/// <summary>
		/// constructor
		/// </summary>
		public AlarmClassLanguageModelData()
			: base()
		{
		}
		#endregion

		#region internal properties

		/// <summary>
		/// These getters are the only access; only the initialisers and the serialisation
		/// attributes supply the values.
		/// </summary>
		internal Guid FbInstanceGuid			// for AlarmClass FB instance
		{
			get { return _fbInstanceGuid; }
		}

		internal Guid MethodSetAlarmNotifiablesGuid		// MethodGuids
		{
			get { return _methodSetAlarmNotifiablesGuid; }
		}

		internal Guid MethodSetDisplayOptionsGuid
		{
			get { return _methodSetDisplayOptionsGuid; }
		}

		internal Guid MethodFB_InitGuid
		{
			get { return _methodFB_InitGuid; }
		}

		internal Guid MethodFB_ReinitGuid
		{
			get { return _methodFB_ReinitGuid; }
		}

		#endregion

		#region DefaultSerialization

		[DefaultSerialization("FbInstanceGuid"), StorageVersion("3.4.3.0"),
		DefaultDuplication(DuplicationMethod.New)]
		Guid _fbInstanceGuid = Guid.NewGuid();		// for E_ALARM_CLASS 3S_AlarmUnit2

		[DefaultSerialization("SetAlarmNotifiablesGuid"), StorageVersion("3.4.3.0"),
		DefaultDuplication(DuplicationMethod.New)]
		Guid _methodSetAlarmNotifiablesGuid = Guid.NewGuid();	// MethodGuid SetAlarmNotifiables

		[DefaultSerialization("SetDisplayOptionsGuid"), StorageVersion("3.4.3.0"),
		DefaultDuplication(DuplicationMethod.New)]
		Guid _methodSetDisplayOptionsGuid = Guid.NewGuid();		// MethodGuid SetDisplayOptions

		[DefaultSerialization("FB_InitGuid"), StorageVersion("3.4.3.0"),
		DefaultDuplication(DuplicationMethod.New)]
		Guid _methodFB_InitGuid = Guid.NewGuid();	// MethodGuid FB_Init (in case variable declarations can not be used)

		[DefaultSerialization("FB_ReinitGuid"), StorageVersion("3.5.6.0"),
		StorageIgnorable, DefaultDuplication(DuplicationMethod.New)]
		Guid _methodFB_ReinitGuid = Guid.NewGuid();			// MethodGuid FB_Reinit
		#endregion
	}
}
