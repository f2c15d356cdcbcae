/*
 * Library manager entry for a library file that is loaded through a project converter. It persists
 * the file path and the converter factory guid. The path is returned the same way for any
 * resolution context, Name is that path, and TryLoad hands the path and the guid to the library
 * loader. Equality and hashing both use the path, ignoring case, so entries that differ only in
 * letter case count as equal.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManObject
{
	[TypeGuid("{2C77E159-3DAD-4af4-9F01-4BE543ACB298}")]
	[StorageVersion("3.3.0.0")]
	public class ConvertedLibManItem : AbstractLibManItem, IConvertedLibManItem
	{
		// Fields
		// ======

		[DefaultSerialization("Path")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Default)]
		private string _stPath;

		[DefaultSerialization("Converter")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Default)]
		private Guid _projectConverterFactoryGuid;

		// Methods
		// =======

		public ConvertedLibManItem()
		{ }

		public ConvertedLibManItem(long nId, string stPath, Guid projectConverterFactoryGuid)
			: base(nId)
		{
			// A null path is rejected because GetPath, Equals, GetHashCode and ToString all rely
			// on it.
			if(null == stPath)
				throw new ArgumentNullException("stPath");

			_stPath = stPath;

			_projectConverterFactoryGuid = projectConverterFactoryGuid;

			// The namespace of new library manager objects defaults to the file name without extension.
			_stNamespace = Common.MakeValidIdentifier(Path.GetFileNameWithoutExtension(stPath));
		}

		public Guid ProjectConverterFactoryGuid
		{
			get { return _projectConverterFactoryGuid; }
		}

		// Override from AbstractLibManItem
		// ================================
		#region ILibManItem Members

		public override string GetPath(ILibraryResolutionContext ctx)
		{
			return _stPath;
		}

		string IConvertedLibManItem.Path
		{
			get { return _stPath; }
		}

		public override string Name
		{
			get { return GetPath(null); }
		}

		public override Exception TryLoad(ILibraryResolutionContext ctx)
		{
			string stPath = GetPath(ctx);
			return APEnvironment.LibraryLoader.TryLoadLibrary(stPath, ProjectConverterFactoryGuid);
		}
		#endregion

		public override bool Equals(object obj)
		{
			ConvertedLibManItem other = obj as ConvertedLibManItem;
			if(null == other)
				return false;
			// Only the path is compared, ignoring case. The converter guid and the base settings
			// play no part in equality.
			return string.Compare(GetPath(null), other.GetPath(null), StringComparison.OrdinalIgnoreCase) == 0;
		}

		public override int GetHashCode()
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode(_stPath);
		}

		public override string ToString()
		{
			// Shows just the file name without directory or extension.
			return Path.GetFileNameWithoutExtension(_stPath);
		}

		#region Implementation of ICloneable
		public override object Clone(ILibraryResolutionContext ctx)
		{
			// The base settings come from CloneFromBase. The path and converter guid are copied
			// afterwards, and the clone has no owner.
			ConvertedLibManItem item = new ConvertedLibManItem();
			item.CloneFromBase(this, ctx);
			item._stPath = _stPath;
			item._projectConverterFactoryGuid = _projectConverterFactoryGuid;
			return item;
		}
		#endregion
	}
}
