/*
 * Represents one referenced library, storing its path, a namespace and an optional project
 * converter type GUID, and loads the library project on demand. Reading LibraryHandle calls
 * LoadLibrary while the handle still holds the sentinel. LoadLibrary reuses a project that is
 * already open, found by handle or by path. Otherwise it imports the project through the stored
 * converter or opens it read-only, and then derives the namespace from the file name. Parent and
 * relationship checks are handed to Common and need MetaObject to be set first.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    using System;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    [TypeGuid("{06586AFE-36BD-478a-8979-424796C9FF91}")]
    [StorageVersion("3.3.0.0")]
    public class LibraryObject : GenericObject2, ILibraryObject
    {
        /// <summary>
        /// Equals int.MinValue and marks a handle that is not loaded yet or whose load ended in an
        /// exception.
        /// </summary>
        private static readonly int INVALIDLIBHANDLE = -2147483648;

        /// <summary>
        /// Set only through MetaObject; AcceptsParentObject and CheckRelationships dereference it.
        /// </summary>
        private IMetaObject _metaObject;
        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("LibraryPath")]
        [StorageVersion("3.3.0.0")]
        private string _stLibraryPath = String.Empty;
        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("Namespace")]
        [StorageVersion("3.3.0.0")]
        private string _stNamespace = String.Empty;
        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("ProjectConverterGuid")]
        [StorageVersion("3.3.0.0")]
        private Guid _guidProjectConverter = Guid.Empty;
        private int _libraryHandle = INVALIDLIBHANDLE;

        public LibraryObject()
        {
        }

        /// <summary>
        /// Only the path is taken; the other two assignments repeat the field initializers, so
        /// nothing is loaded until LibraryHandle is read or LoadLibrary is called.
        /// </summary>
        public LibraryObject(string stPath)
        {
            _stLibraryPath = stPath;
            _guidProjectConverter = Guid.Empty;
            _libraryHandle = INVALIDLIBHANDLE;
        }

        #region IObject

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

        public Guid Namespace
        {
            get
            {
                return Guid.Empty;
            }
        }

        public bool CheckName(string stName)
        {
            return true;
        }

        public bool CanRename
        {
            get { return true; }
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }

        public string GetContentString(ref long nStartPosition, ref long nEndPosition)
        {
            return null;
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// A null MetaObject makes this throw, because its ProjectHandle is passed to Common;
        /// CheckRelationships below has the same requirement.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObject(_metaObject.ProjectHandle, parentObject);
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return Common.AcceptsChildObject(childObjectType);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return Common.CheckRelationships(_metaObject.ProjectHandle, parentObject, childObjects);
        }

        #endregion

        /// <summary>
        /// Reflects over the class on each access; index 0 works because the class declares a
        /// TypeGuidAttribute.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                return ((TypeGuidAttribute)typeof(LibraryObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
        
        public override void AfterDeserialize()
        {
        }

        [DefaultDuplication(DuplicationMethod.Copy)]
        public int LibraryHandle
        {
            // While the field holds the sentinel, this read calls LoadLibrary. A load that ends in
            // the catch branch leaves the sentinel in place, so the next read tries again. The
            // setter bypasses loading, and setting the sentinel forces a new load on the next
            // read.
            get
            {
                if (_libraryHandle == INVALIDLIBHANDLE)
                {
                    LoadLibrary();
                }

                return _libraryHandle;
            }
            set
            {
                _libraryHandle = value;
            }
        }

        public string LibraryPath
        {
            get
            {
                return _stLibraryPath;
            }
            set
            {
                _stLibraryPath = value;
            }
        }

        public string LibraryNamespace
        {
            get
            {
                return _stNamespace;
            }
            set
            {
                _stNamespace = value;
            }
        }

        #region ILibraryObject Members

        public ILibraryObject[] DependentLibraries
        {
            get { return new LibraryObject[0]; }
        }

        #endregion

        private Guid ProjectConverterGuid
        {
            get
            {
                return _guidProjectConverter;
            }
            set
            {
                _guidProjectConverter = value;
            }
        }

        /// <summary>
        /// Only the converter's type GUID is stored and serialized. The getter returns null for
        /// Guid.Empty and otherwise calls APEnvironment.CreateProjectConverter on every read, so
        /// LoadLibrary's null test asks for a converter just to choose its branch.
        /// </summary>
        public IProjectConverter ProjectConverter
        {
            get
            {
                if (_guidProjectConverter == Guid.Empty)
                {
                    return null;
                }

                return APEnvironment.CreateProjectConverter(_guidProjectConverter);
            }
            set
            {
                _guidProjectConverter = TypeGuidAttribute.FromObject(value).Guid;
            }
        }

        /// <summary>
        /// Builds an identifier-like name from the file name without its extension. ASCII letters
        /// are kept; digits are kept only once something, even an underscore, has been kept; each
        /// run of directly consecutive underscores becomes one underscore; every other character is
        /// dropped. Example: "My Lib__v2.0.library" gives "MyLib_v20", and "3D_Tools" gives
        /// "D_Tools" because the leading digit comes before anything was kept.
        /// </summary>
        private string MakeValidNamespace(string stPath)
        {
            string stNS = System.IO.Path.GetFileNameWithoutExtension(stPath);
            stNS.TrimStart(null);
            stNS.TrimEnd(null);

            string stTmp = string.Empty;
            bool bWasUnderscore = false;

            for (int i = 0; i < stNS.Length; i++)
            {
                char c = stNS[i];
                if (c == '_')
                {
                    if (bWasUnderscore == false)
                    {
                        bWasUnderscore = true;
                        stTmp += c;
                    }
                }
                else
                {
                    bWasUnderscore = false;
                    if ((c >= 'A' && c <= 'Z') ||
                        (c >= 'a' && c <= 'z'))
                    {
                        stTmp += c;
                    }

                    if (stTmp != string.Empty && (c >= '0' && c <= '9'))
                    {
                        stTmp += c;
                    }
                }
            }

            return stTmp;
        }

        /// <summary>
        /// Returns true only when a project is found or opened and the derived namespace is not
        /// empty. The handle is stored even when the namespace check fails: "123.library" keeps its
        /// handle but returns false, because all three digits come before any letter.
        /// </summary>
        public bool LoadLibrary()
        {
            IProject project = null;

            // A handle left from an earlier load is tried first, then the path, so a project that
            // is already open is reused before anything is opened.
            if (_libraryHandle != INVALIDLIBHANDLE)
            {
                project = APEnvironment.Engine.Projects.GetProjectByHandle(_libraryHandle);
            }

            if (project == null)
            {
                project = APEnvironment.Engine.Projects.GetProjectByPath(LibraryPath);
            }

            if (project == null)
            {
                // Only opening or importing is guarded; any exception here resets the handle and
                // namespace and reports failure.
                try
                {
                    if (ProjectConverter != null)
                    {
                        // LibraryPath is saved before ImportProject and written back after it, so
                        // it holds the same value after the import as before.
                        string stPath = LibraryPath;
                        project = APEnvironment.Engine.Projects.ImportProject(LibraryPath, LibraryPath, _guidProjectConverter, new Guid[0]);
                        LibraryPath = stPath;
                    }
                    else
                    {
                        project = APEnvironment.Engine.Projects.OpenProject(LibraryPath, new Guid[] { ProjectAttributes.Library, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly });
                    }
                }
                catch
                {
                    _libraryHandle = INVALIDLIBHANDLE;
                    _stNamespace = String.Empty;

                    return false;
                }
            }

            _libraryHandle = project.Handle;

            // The namespace is always derived again from the path, overwriting any value set
            // through LibraryNamespace.
            _stNamespace = MakeValidNamespace(LibraryPath);

            if (_stNamespace == String.Empty)
            {
                return false;
            }

            return true;
        }
    }
}
