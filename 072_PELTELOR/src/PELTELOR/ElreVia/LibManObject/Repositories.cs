using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// A <see cref="IManagedLibraryRepository"/> already registered in the system
	/// (e.g. in an installation file).
	/// </summary>
	[TypeGuid("{4CD6EEFA-27A3-4e3a-876B-0CA6806ED65D}")]
    [StorageVersion(3,3,0,0)]
	public class SystemManagedLibraryRepository : AbstractFileBasedManagedLibraryRepository
    {
        /// <summary>
        /// Stays null until RootFolder is first read; the getter then resolves it once and caches
        /// the result for the life of the object.
        /// </summary>
        private string _stRootFolder;          // lazily initialized
        private string _name = "System";
		
		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		public SystemManagedLibraryRepository ()
		{
		}
		
		/// <summary>
		/// More specific constructor.
		/// </summary>
		/// <param name="rootFolder"></param>
		/// <param name="name"></param>
		public SystemManagedLibraryRepository (string rootFolder, string name)
		{
			// A non-null rootFolder here skips the ini file, default folder and OEM lookup
			// entirely, since the getter only resolves while the field is null.
			_stRootFolder = rootFolder;
            _name = name;
		}
		
		/// <summary>
		/// The folder where the managed libraries are stored.
		/// </summary>
		public override string RootFolder
		{
			// Resolution order: the "Managed Libraries" entry in Settings/RepositoryLocations.ini,
			// else a "Managed Libraries" folder under the component root. An OEM customization
			// value, when present, overrides both.
			get
			{
				if (_stRootFolder == null)
				{
					// Any failure while reading the ini file is swallowed, so a malformed or
					// unreadable file falls back to the default folder instead of throwing.
					try
					{
						const string RECOMMENDED_REPOSITORY_LOCATIONS_INI = "RepositoryLocations.ini";
						string stRepositoryLocationsFile = Path.Combine(Path.Combine(ComponentManager.Singleton.RootFolder, "Settings"), RECOMMENDED_REPOSITORY_LOCATIONS_INI);
						if (AuthFile.Exists(stRepositoryLocationsFile))
						{
                            IniFiles.IniFile iniFile = new IniFiles.IniFile();
                            iniFile.Load(stRepositoryLocationsFile);
                            // The section named after the current profile wins; the "Default"
                            // section is read only when the profile has no section of its own.
                            IniFiles.IniSection iniSection = iniFile.ReadSection(APEnvironment.ProfileName);
                            if (iniSection == null)
                                iniSection = iniFile.ReadSection("Default");

                            if (iniSection != null)
                            {
                                IniFiles.IniSectionEntry iniSectionEntry = iniSection.GetSectionEntry("Managed Libraries");
                                if (iniSectionEntry != null)
                                {
                                    _stRootFolder = iniSectionEntry.GetValue();
                                }
                            }
						}
					}
					catch {}
					
					if (_stRootFolder == null)
					{
						_stRootFolder = Path.Combine(ComponentManager.Singleton.RootFolder, "Managed Libraries");
					}

                    // Applied after the ini and default steps, so the OEM value replaces whatever
                    // they produced. It is only consulted on the first resolution because the
                    // result is cached.
                    if (APEnvironment.Engine.OEMCustomization.HasValue("SystemManagedLibraryRepository", "RootFolder"))
                    {
						_stRootFolder = APEnvironment.Engine.OEMCustomization.GetStringValue("SystemManagedLibraryRepository", "RootFolder");
                    }
				}
				
				return _stRootFolder;
			}
			
			set
			{
				// Always throws, since this repository cannot be edited; its root can only be
				// supplied through the constructor.
				throw new InvalidOperationException("This repository's root folder is not editable.");
			}
		}

        /// <summary>
        /// The name of this repository.
        /// </summary>
        public override string Name
        {
			get
			{
				return _name;
			}
			
			set
			{
				// Always throws; the name is fixed at construction, or left as "System" by the
				// deserialization constructor.
				throw new InvalidOperationException("This repository is not editable.");
			}
		}
		
        /// <summary>
        /// Returns <b>false</b>.
        /// </summary>
        public override bool Editable
        {
			get
			{
				return false;
			}
		}
	}
	

	/// <summary>
	/// A <see cref="IManagedLibraryRepository"/> changeable by the user.
	/// </summary>
	[TypeGuid("{B8D40B08-7D22-4669-AFD2-1D431A18AAFC}")]
    [StorageVersion(3,3,0,0)]
	public class UserDefinedManagedLibraryRepository : AbstractFileBasedManagedLibraryRepository
    {
		/// <summary>
		/// The folder where the managed libraries are stored.
		/// </summary>
		[DefaultSerialization ("RootFolder")]
        [StorageVersion(3,3,0,0)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stRootFolder;
		
		/// <summary>
		/// The name of this repository.
		/// </summary>
		[DefaultSerialization ("Name")]
        [StorageVersion(3,3,0,0)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stName;
		
		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		public UserDefinedManagedLibraryRepository ()
		{
		}
		
		/// <summary>
		/// Creates a new <see cref="IManagedLibraryRepository"/>.
		/// </summary>
		/// <param name="stRootFolder">The root folder for the repository.</param>
		/// <param name="stName">The name of the repository.</param>
		public UserDefinedManagedLibraryRepository (string stRootFolder, string stName)
		{
			// Both values are required here, but the deserialization constructor leaves them null
			// until the serializer fills them in.
			if (stRootFolder == null)
			{
				throw new ArgumentNullException ("stRootFolder");
			}
			
			if (stName == null)
			{
				throw new ArgumentNullException ("stName");
			}
			
			_stRootFolder = stRootFolder;
			_stName = stName;
		}
		
		/// <summary>
		/// The folder where the managed libraries are stored.
		/// </summary>
		public override string RootFolder
		{
			get
			{
				return _stRootFolder;
			}
			
			set
			{
				// Editable is always true in this class, so this check only matters to a subclass
				// that overrides Editable.
				if (! Editable)
				{
					throw new InvalidOperationException ("This repository is not editable.");
				}
				
				if (value == null)
				{
					throw new ArgumentNullException ();
				}

				_stRootFolder = value;

			}
		}

        /// <summary>
        /// The name of this repository.
        /// </summary>
        public override string Name
        {
			get
			{
				return _stName;
			}
			
			set
			{
				// Unlike RootFolder, the name setter does not check Editable.
				if (value == null)
				{
					throw new ArgumentNullException ();
				}
				_stName = value;
			}
		}
		
        /// <summary>
        /// Returns <b>true</b>.
        /// </summary>
        public override bool Editable
        {
			get
			{
				return true;
			}
		}
	}

    /// <summary>
    /// This object replaces any object missing on the system.
    /// </summary>
	[TypeGuid ("{E6A830B2-1151-4cd6-A57F-050F707B24A7}")]
    [StorageVersion(3,3,0,0)]
	public class EmptyObject : GenericObject2, IEmptyObject
	{
		/// <summary>
		/// Only type Guids are stored, so the replaced object's type can be identified again when
		/// this placeholder is saved and loaded.
		/// </summary>
		[DefaultSerialization ("OriginalObjectTypeGuid")]
        [StorageVersion(3,3,0,0)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Guid _originalObjectTypeGuid;
		
		[DefaultSerialization ("OriginalEmbeddedObjectTypeGuid")]
        [StorageVersion(3,3,0,0)]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private Guid[] _originalEmbeddedObjectTypeGuids;
		
		private IMetaObject _metaObject;
		
		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		public EmptyObject ()
		{
		}
		
		/// <summary>
		/// Creates a new <see cref="EmptyObject"/>.
		/// </summary>
		/// <param name="originalObjectType">The Type of the original object.</param>
		/// <param name="originalEmbeddedObjectTypes">An array of Types of the original
		/// object's original embedded objects.</param>
		public EmptyObject (Type originalObjectType, Type[] originalEmbeddedObjectTypes)
		{
			if (originalObjectType == null)
			{
				throw new ArgumentNullException ("originalObjectType");
			}

			// The type must carry a TypeGuidAttribute; without one, indexing [0] on the empty
			// array throws IndexOutOfRangeException.
			_originalObjectTypeGuid = ((TypeGuidAttribute) (originalObjectType.GetCustomAttributes (typeof (TypeGuidAttribute), false)) [0]).Guid;
			
			// A null input is kept as null rather than turned into an empty array, so readers must
			// handle both cases.
			if (originalEmbeddedObjectTypes == null)
			{
				_originalEmbeddedObjectTypeGuids = null;
			}
			else
			{
				_originalEmbeddedObjectTypeGuids = new Guid [originalEmbeddedObjectTypes.Length];
				for (int i = 0; i < originalEmbeddedObjectTypes.Length; i++)
				{
					// Each embedded type must also carry a TypeGuidAttribute. A null element
					// throws, and the array stays partly filled.
					_originalEmbeddedObjectTypeGuids [i] = ((TypeGuidAttribute) (originalEmbeddedObjectTypes [i].GetCustomAttributes (typeof (TypeGuidAttribute), false)) [0]).Guid;
				}
			}
		}
		
		/// <summary>
		/// Returns the Guid of the original object's type.
		/// </summary>
		public Guid OriginalObjectTypeGuid
		{
			get
			{
				return _originalObjectTypeGuid;
			}
		}
		
		/// <summary>
		/// Returns an array of Guids of the original object's embedded objects.
		/// </summary>
		public Guid[] OriginalEmbeddedObjectTypeGuids
		{
			get
			{
				return _originalEmbeddedObjectTypeGuids;
			}
		}
		
		/// <summary>
		/// Gets or sets the <see cref="IMetaObject"/> object that represents this <see cref="IObject"/>.
		/// </summary>
        public IMetaObject MetaObject
        {
			get
			{
				return _metaObject;
			}
			
			set
			{
				_metaObject = value;
			}
		}

        /// <summary>
        /// Gets a <see cref="Guid"/> for use as namespace when generating subordinate unique identifiers using
        /// the <see cref="UniqueIdGenerator"/>.
        /// </summary>
        public Guid Namespace
        {
			get
			{
				// A placeholder has no identity of its own to derive ids from.
				return Guid.Empty;
			}
		}
		
        /// <summary>
        /// Returns <b>false</b>.
        /// </summary>
        public bool CheckName(string stName)
        {
            return false;
        }
		
        /// <summary>
        /// Returns <b>false</b>.
        /// </summary>
		public bool CanRename
		{
			get
			{
				return false;
			}
		}
		
        /// <summary>
		/// Called when the object has been renamed.
        /// </summary>
		public void HandleRenamed ()
		{
		}

        /// <summary>
        /// Returns <b>null</b>.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            return null;
        }
		
        /// <summary>
        /// Returns <b>null</b>.
        /// </summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        /// <summary>
        /// Returns <b>null</b>.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                return null;
            }
        }
		
        /// <summary>
        /// Returns <b>null</b>.
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get
            {
                return null;
            }
        }
		
        /// <summary>
        /// Always returns <b>true</b>.
        /// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			// The placeholder accepts any parent or child, so it never blocks loading the tree
			// that holds it.
			return true;
		}
		
        /// <summary>
        /// Always returns <b>true</b>.
        /// </summary>
		public bool AcceptsChildObject(Type childObjectType)
		{
			return true;
		}
		
        /// <summary>
        /// Always returns <b>-1</b>.
        /// </summary>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return -1;
		}
		
        /// <summary>
        /// Returns the name of the <see cref="MetaObject"/>, or <b>null</b> if there is none.
        /// </summary>
        /// <returns>The online help file keyword appropriate for the object.</returns>
		public string GetOnlineHelpKeyword ()
		{
			if (_metaObject == null)
			{
				return null;
			}
			
			return _metaObject.Name;
		}
		
        /// <summary>
        /// Always returns <b>null</b>.
        /// </summary>
		public string GetOnlineHelpUrl ()
		{
			return null;
		}
	}
	
	/// <summary>
	/// Compares display names ignoring surrounding whitespace and letter case. For example, " Util
	/// " and "util" are equal and hash the same.
	/// </summary>
	class DisplayNameComparer : IEqualityComparer<String>
	{
		internal static readonly DisplayNameComparer Singleton = new DisplayNameComparer();
		
		#region IEqualityComparer Members

		public bool Equals(string x, string y)
		{
			// Throws NullReferenceException on a null argument; callers must not pass null keys.
			return (string.Equals(x.Trim(), y.Trim(), StringComparison.OrdinalIgnoreCase));
		}

		public int GetHashCode(string obj)
		{
			// The hash uses the same trimming and invariant lowercasing as Equals, so strings that
			// compare equal also hash equal.
			return obj.Trim().ToLowerInvariant().GetHashCode();
		}

		#endregion
	}
}
