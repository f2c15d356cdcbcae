/*
 * Presents a managed library as an ILibManItem by loading it as a temporary library. Load resolves
 * the library's file path, through the repository when it implements IManagedLibraryRepository2
 * and otherwise through the global manager. It then calls LoadTemporaryLibrary and keeps the
 * returned id and file reference. The id doubles as the loaded flag and as Name: Load does nothing
 * while it is set, and Release does nothing while it is null. Load after Release loads again. Id
 * is -1, the namespace is empty, there are no dependencies, and the item is never a system
 * library.
 */
using System;


using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManEditor
{
	#region -- SynthesizedLibManItem --

	[TypeGuid("{06B8D98E-0E7A-43A0-ACC0-E6122D0405F4}")]
	[StorageVersion("3.5.5.0")]
	public class SynthesizedLibManItem : GenericObject2, ILibManItem
	{
		#region -- Construction ----------------------------------------------

		private SynthesizedLibManItem()
		{ }

		/// <summary>
		/// Rejects a null library or repository with ArgumentNullException. Nothing is loaded until
		/// Load is called.
		/// </summary>
		internal SynthesizedLibManItem(IManagedLibrary library, IManagedLibraryRepository repository)
		{
			if (library == null)
				throw new ArgumentNullException("library");
			if (repository == null)
				throw new ArgumentNullException("repository");

			_library = library;
			_repository = repository;
		}

		#endregion

		#region ILibManItem implementation

		public long Id
		{
			get { return -1; }
		}

		/// <summary>
		/// Null until Load succeeds. Release does not clear it.
		/// </summary>
		public PELTELOR.ElreVia.Core.External.IFileReference FileReference
		{
			get { return _fr; }
		}

		/// <summary>
		/// The temporary library id, so this is null before Load and after Release.
		/// </summary>
		public string Name
		{
			get { return _stLibraryId; }
		}

		public string Namespace
		{
			get { return string.Empty; }
			// Writes are ignored, so reads always return an empty string.
			set { }
		}

		public bool SystemLibrary
		{
			get { return false; }
		}

		public ILibManItem[] GetDependencies()
		{
			// no references
			return new ILibManItem[0];
		}

		#endregion

		#region -- Public methods --------------------------------------------

		static readonly Guid GUID_ENCRYPTEDBINARYARCHIVEREADER = new Guid("{2FF55CF0-B016-4686-BC31-3E2CF74CFE71}");
		static readonly Guid GUID_NEWENCRYPTEDBINARYARCHIVEREADER = new Guid("{970A32A2-504F-4ace-ADF0-9B92985B7CF7}");

		public void Load()
		{
			if (_stLibraryId != null)
				return; // already loaded

			string file;
			if (_repository is IManagedLibraryRepository2)
				file = ((IManagedLibraryRepository2)_repository).GetFilePath(_library);
			else
				file =  APEnvironment.ManagedLibraryMgr.GetFilePath(_library);

			// The out argument fills _fr, which FileReference then returns.
			_stLibraryId = APEnvironment.LibraryLoader.LoadTemporaryLibrary(_library, file, out _fr);
		}

		public void Release()
		{
			if (_stLibraryId == null)
				return;

			// The id is cleared only after the unload call returns, so an exception there leaves
			// the item still marked as loaded.
			APEnvironment.LibraryLoader.UnloadTemporaryLibrary(_stLibraryId);
			_stLibraryId = null;
		}

		public IManagedLibrary ManagedLibrary
		{
			get { return _library; }
		}

		#endregion

		#region -- Private fields --------------------------------------------
		
		[DefaultDuplication(DuplicationMethod.Reference)]
		private IManagedLibrary _library;
		[DefaultDuplication(DuplicationMethod.Reference)]
		private IManagedLibraryRepository _repository;
		/// <summary>
		/// Null means no temporary library is currently loaded for this item.
		/// </summary>
		private string _stLibraryId = null;
		private IFileReference _fr = null;

		#endregion

		#region -- IGenericObject2 Member --
		public event EventHandler Changed;
		public event EventHandler ContentChanged;

		protected virtual void OnChanged(EventArgs e) 
		{
			if (Changed != null)
				Changed(this, e);
		}

		protected virtual void OnContentChanged(EventArgs e)
		{
			if (ContentChanged != null)
				ContentChanged(this, e);
		}
		#endregion //IGenericObject2

	}

	#endregion
}
