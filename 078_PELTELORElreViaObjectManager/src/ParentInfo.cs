using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Where an object sits: its parent object, and for each structured view the folder it sits in.
	/// </summary>
	class ParentInfo
	{
		private readonly LDictionary<Guid, Guid> _folders = new LDictionary<Guid, Guid>();

		public ParentInfo(Guid parentObjectGuid)
		{
			ObjectGuid = parentObjectGuid;
		}

		/// <summary>The parent object (Guid.Empty at the top level).</summary>
		public Guid ObjectGuid { get; private set; }

		public void SetFolderObjectGuid(Guid structuredViewGuid, Guid folderObjectGuid)
		{
			_folders[structuredViewGuid] = folderObjectGuid;
		}

		/// <summary>The folder in that view, or Guid.Empty.</summary>
		public Guid GetFolderObjectGuid(Guid structuredViewGuid)
		{
			Guid folderObjectGuid;
			_folders.TryGetValue(structuredViewGuid, out folderObjectGuid);
			return folderObjectGuid;
		}

		public Guid[] StructuredViewsWithFolder
		{
			get { return new LList<Guid>(_folders.Keys).ToArray(); }
		}
	}
}
