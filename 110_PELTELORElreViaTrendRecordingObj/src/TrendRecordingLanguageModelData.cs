/*
 * Keeps four persistent GUIDs for the generated trend recording code. Each GUID is created at
 * construction, stored under its serialization key, and marked to get a new value on duplication,
 * so a duplicate does not keep its source's identities.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// Persistent GUIDs that identify the generated blocks and methods of a trend recording across
	/// builds. A new instance (UpdateGuids) gives the next generation new POU identities.
	/// </summary>
	[TypeGuid("{e2dfcc8c-337f-4809-9cfb-e45336543e49}")]
	[StorageVersion("3.5.5.0")]
	internal sealed class TrendRecordingLanguageModelData : GenericObject2
	{
		/// <summary>
		/// The field initializer runs on every construction, so an object gets random values even
		/// before any stored values are loaded into it.
		/// </summary>
		[DefaultSerialization("FbInstanceGuid")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		Guid _fbInstanceGuid = Guid.NewGuid();

		[DefaultSerialization("MethodFB_InitGuid")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		Guid _methodFB_InitGuid = Guid.NewGuid();

		[DefaultSerialization("FbGetInitializeVersionInstanceGuid")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		Guid _fbGetInitializeVersionInstanceGuid = Guid.NewGuid();

		[DefaultSerialization("FbInhibitOnlineChangeInstanceGuid")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.New)]
		Guid _fbInhibitOnlineChangeInstanceGuid = Guid.NewGuid();

		public TrendRecordingLanguageModelData()
		{
		}

		internal Guid FbInstanceGuid { get { return _fbInstanceGuid; } }

		internal Guid MethodFB_InitGuid { get { return _methodFB_InitGuid; } }

		internal Guid FbGetInitializeVersionInstanceGuid { get { return _fbGetInitializeVersionInstanceGuid; } }

		internal Guid FbInhibitOnlineChangeInstanceGuid { get { return _fbInhibitOnlineChangeInstanceGuid; } }
	}
}
