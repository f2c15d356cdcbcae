/*
 * Library manager entry for a library file referenced directly by its path. Only the path is
 * persisted. The path is the same for every resolution context, Name returns it, and TryLoad
 * passes it alone to the library loader, without a converter. Equality and hashing use the path
 * ignoring case, so two entries for the same file in different letter case match.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	[TypeGuid("{FF910511-81E3-46ee-95DB-83E79AADB1D0}")]
	[StorageVersion("3.3.0.0")]
	public class UnmanagedLibManItem : AbstractLibManItem, IUnmanagedLibManItem
	{
		// Fields
		// ======

		[DefaultSerialization("Path")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Default)]
		private string _stPath;

		// Methods
		// =======

		public UnmanagedLibManItem()
		{ }

		public UnmanagedLibManItem(long nId, string stPath)
			: base(nId)
		{
			// A null path is rejected because the path is the entry's identity for naming,
			// equality and hashing.
			if(null == stPath)
				throw new ArgumentNullException("stPath");

			_stPath = stPath;

			// The namespace of new library manager objects defaults to the file name without extension.
			_stNamespace = Common.MakeValidIdentifier(Path.GetFileNameWithoutExtension(stPath));
		}

		// Override from ILibManItem
		// ==========================
		#region ILibManItem Members

		public override string GetPath(ILibraryResolutionContext ctx)
		{
			return _stPath;
		}

		string IUnmanagedLibManItem.Path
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
			// The loader receives only the path, unlike converted items, which also pass a
			// converter guid.
			return APEnvironment.LibraryLoader.TryLoadLibrary(stPath);
		}
		#endregion

		public override bool Equals(object obj)
		{
			UnmanagedLibManItem item = obj as UnmanagedLibManItem;
			if(null == item)
				return false;
			// Case-insensitive path comparison; GetHashCode uses the case-insensitive string
			// hash of the same path.
			return string.Compare(GetPath(null), item.GetPath(null), StringComparison.OrdinalIgnoreCase) == 0;
		}

		public override int GetHashCode()
		{
			return StringComparer.OrdinalIgnoreCase.GetHashCode (_stPath);
		}

		public override string ToString()
		{
			// Only the file name without directory or extension is shown.
			return Path.GetFileNameWithoutExtension(_stPath);
		}

		#region Implementation of ICloneable
		public override object Clone(ILibraryResolutionContext ctx)
		{
			UnmanagedLibManItem item = new UnmanagedLibManItem();
			// The base settings are copied first, then the path. The clone has no owner.
			item.CloneFromBase(this, ctx);
			item._stPath = _stPath;
			return item;
		}
		#endregion
	}
}
