using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// The property of a meta-object that tells, for each structured view, the folder the object
	/// sits in there.
	/// </summary>
	[TypeGuid("{829a18f2-c514-4f6e-9634-1df173429203}")]
	[StorageVersion("3.3.0.0")]
	class SVFoldersProperty : GenericObject, ISVFoldersProperty
	{
		public static readonly Guid TypeGuid = new Guid("{829a18f2-c514-4f6e-9634-1df173429203}");

		[DefaultSerialization("Folders")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Dictionary<Guid, Guid> _folders = new Dictionary<Guid, Guid>();

		/// <summary>The folder in that view, or Guid.Empty.</summary>
		public Guid GetParentObject(Guid structuredViewGuid)
		{
			Guid folderGuid;
			_folders.TryGetValue(structuredViewGuid, out folderGuid);
			return folderGuid;
		}

		/// <summary>
		/// Sets the folder in that view (Guid.Empty takes the object out of its folder). Returns
		/// whether the property still holds a folder, i.e. is worth keeping.
		/// </summary>
		public bool SetParentObject(Guid structuredViewGuid, Guid folderGuid)
		{
			if (Guid.Empty == folderGuid)
				_folders.Remove(structuredViewGuid);
			else
				_folders[structuredViewGuid] = folderGuid;
			return _folders.Count > 0;
		}
	}
}
